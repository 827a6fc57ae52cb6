using System;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>J1 to J3: the app's start on a phone, as its user sees it.</summary>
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
            using var phone = PhoneHarness.Start(data => ServeAppJson(data, json => json["end_of_service_date"] = DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd")));

            Assert.Contains("page: EndOfServicePage", phone.Screen);
            Assert.DoesNotContain("WelcomePage1", phone.Screen);
        }

        [Fact]
        public void J3_NewerBuildOnTheServerPromptsTheUpdate()
        {
            using var phone = PhoneHarness.Start(data => ServeAppJson(data, json => json["android"]["target_version"] = "999999"));

            Assert.Contains("AlreViaを最新バージョンに更新しますか？", phone.Send("wait 1"));
            Assert.Contains("https://play.google.com/store/apps/details?id=jp.example.alrevia", phone.Send("tap \"更新する\""));
        }

        /// <summary>The server's published app.json, changed by <paramref name="change"/>, laid over it.</summary>
        static void ServeAppJson(string serverData, Action<JsonNode> change)
        {
            var appJson = JsonNode.Parse(File.ReadAllText(Path.Combine(PhoneHarness.RepositoryRoot(), "stubs", "Server", "www", "json", "app.json")));
            change(appJson);
            var file = Path.Combine(serverData, "www", "json", "app.json");
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, appJson.ToJsonString());
        }
    }
}
