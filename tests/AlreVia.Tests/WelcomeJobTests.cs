/*
 * Registers a new user through the three welcome pages and checks the results on the device and on
 * the server. The choices made on the pages, a city, a prefecture, a birth year and a sex, must
 * appear in the server's single user record.
 */
using System.IO;
using System.Text.Json.Nodes;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>J3b: a new user registers through the welcome pages and reaches the main tabs.</summary>
    public class WelcomeJobTests
    {
        [Fact]
        public void J3b_NewUserRegistersThroughTheWelcomePages()
        {
            using var phone = PhoneHarness.Start();

            Assert.Contains("page: WelcomePage2", phone.Send("tap \"次へ\""));
            Assert.Contains("千代田区", phone.Screen);
            // The third city in the list is switched on, and the server stores it as push city
            // 101.
            phone.Send("toggle 3");
            Assert.Contains("page: WelcomePage3", phone.Send("tap \"次へ\""));
            phone.Send("pick 1 東京都");
            phone.Send("pick 2 1990年");
            phone.Send("pick 3 女性");
            phone.Send("tap \"はじめる\"");
            // The two-second wait leaves time for registration before the home page is read.
            var home = phone.Send("wait 2");

            Assert.Contains("page: HomePage", home);
            // Registering downloads the area file for the chosen prefecture into the device's
            // documents.
            Assert.True(File.Exists(Path.Combine(phone.DeviceData, "Documents", "area", "tokyo.geojson")));

            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(phone.ServerData, "state.json")))["Users"].AsObject();
            var user = Assert.Single(users).Value;
            Assert.Equal(101, (int)user["Settings"]["push_city_codes"][0]);
            Assert.Equal(2, (int)user["Sex"]);
            Assert.Equal(1990, (int)user["Born"]);
            // The picked prefecture is stored as 13.
            Assert.Equal(13, (int)user["Residence"]);
        }
    }
}
