using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>J1 and J2 (shared/jobs.md): the app's start on a phone, as its user sees it.</summary>
    public class PhoneJobTests
    {
        [Fact]
        public void J1_FreshDeviceStartsOnTheWelcomePage()
        {
            using var phone = PhoneHarness.Start();

            Assert.Contains("page: WelcomePage1", phone.Screen);
            Assert.DoesNotContain("EndOfServicePage", phone.Screen);
        }

        [Fact]
        public void J2_PastEndOfServiceDateShowsTheEndOfServicePage()
        {
            using var phone = PhoneHarness.Start(EndServiceYesterday);

            Assert.Contains("page: EndOfServicePage", phone.Screen);
            Assert.DoesNotContain("WelcomePage1", phone.Screen);
        }

        /// <summary>The server's published app.json, with the end-of-service date set to yesterday, laid over it.</summary>
        static void EndServiceYesterday(string serverData)
        {
            var appJson = JsonNode.Parse(File.ReadAllText(Path.Combine(PhoneHarness.RepositoryRoot(), "stubs", "Server", "www", "json", "app.json")));
            appJson["end_of_service_date"] = DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd");
            var file = Path.Combine(serverData, "www", "json", "app.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, appJson.ToJsonString());
        }
    }
}
