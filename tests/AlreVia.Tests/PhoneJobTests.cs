/*
 * Checks which start-up screen a fresh phone shows: the welcome page by default, the
 * end-of-service page when the served app.json carries a past end date, and an update prompt
 * leading to the store listing when it names a newer Android target version. Each test starts its
 * own PhoneHarness and, where needed, rewrites app.json in the server data before the app starts.
 */
using System;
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
            // The end date is set to yesterday in yyyy-MM-dd form, so any run of this test finds
            // the service already ended.
            using var phone = PhoneHarness.Start(data => PhoneHarness.ServeChanged(data, "json/app.json", json => json["end_of_service_date"] = DateTime.Now.Date.AddDays(-1).ToString("yyyy-MM-dd")));

            Assert.Contains("page: EndOfServicePage", phone.Screen);
            Assert.DoesNotContain("WelcomePage1", phone.Screen);
        }

        [Fact]
        public void J3_NewerBuildOnTheServerPromptsTheUpdate()
        {
            // A very large target version makes the server's build read as newer than the
            // installed one.
            using var phone = PhoneHarness.Start(data => PhoneHarness.ServeChanged(data, "json/app.json", json => json["android"]["target_version"] = "999999"));

            Assert.Contains("AlreViaを最新バージョンに更新しますか？", phone.Send("wait 1"));
            Assert.Contains("https://play.google.com/store/apps/details?id=jp.example.alrevia", phone.Send("tap \"更新する\""));
        }
    }
}
