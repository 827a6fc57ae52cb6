using System.IO;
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

        static void EndServiceYesterday(string serverData)
        {
        }
    }
}
