/*
 * Checks the Map tab for a user registered for 千代田区: agreeing to the map policy, switching the
 * crime, mail, suspicious-person and fraud layers, and searching a city. It also checks the store,
 * police and route overlays and sharing a position. Most tests start through OpenMapAt, which
 * registers, agrees to the policy and searches the given city, then hands the running phone to the
 * test, which disposes of it. Tap and Number find a numbered screen element by text on its own
 * line. Close dismisses a popup and waits out the half-second tap guard.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// J19–J21, J23, J25: the Map tab with its crime, suspicious-person and fraud layers,
    /// the convenience-store, police and route overlays, and sharing a position, as a user registered for
    /// 千代田区 sees them.
    /// </summary>
    public class MapJobTests
    {
        [Fact]
        public void J25_MapTabShowsCrimeSuspiciousPersonAndFraudLayersAfterThePolicy()
        {
            using var phone = PhoneHarness.StartRegistered();

            // The first visit to tab 5 shows the policy. Agreeing opens the map and stores
            // MAP_POLICY as true in the device's shared preferences file.
            Assert.Contains("page: MapPolicyPage", phone.Send("tab 5"));
            Assert.Contains("page: MapPage", phone.Send("tap \"同意する\""));
            Assert.Contains("<boolean name=\"MAP_POLICY\" value=\"true\" />", File.ReadAllText(Path.Combine(phone.DeviceData, "shared_prefs", "titanium.xml")));
            Assert.Contains("label: 犯罪情報", phone.Screen);

            Assert.Contains("page: MapSearchPage", phone.Send("tap \"search\""));
            // Typing 港 into field 1 of the search page leaves one matching row.
            Assert.Contains("list: 1 rows", phone.Send("type 1 港"));
            var crime = phone.Send("tap \"港区\"");
            Assert.Contains("芝公園四丁目で万引きが6件発生しました。", crime);
            // Tapping the first polygon opens the area's dialog. Either of the two areas with
            // incidents may be the one hit.
            var area = Tap(phone, "polygon:");
            Assert.Contains("page: MapCriminalDialogPage", area);
            Assert.Matches(@"label: (芝公園四丁目|六本木六丁目)の発生情報", area);
            Close(phone);

            // The map is searched back to 千代田区 before the mail layer is chosen.
            phone.Send("tap \"search\"");
            phone.Send("tap \"千代田区\"");
            phone.Send("tap \"メール\"");
            var mail = Tap(phone, "polygon:");
            Assert.Contains("page: MapMailDialogPage", mail);
            Assert.Contains("千代田区丸の内一丁目における強盗事件の発生(強盗)", mail);
            // The share button in the mail dialog hands the mail's text to the share sheet.
            Assert.Contains("share:", phone.Send("tap \"共有\""));
            Assert.Contains("通行人が刃物のようなものを示され現金を奪われる強盗事件が発生しました", phone.Screen);
            Close(phone);

            phone.Send("tap \"前兆事案情報\"");
            // The wait lets the layer load before the screen is checked for its statistics pin.
            var suspicious = phone.Send("wait 1");
            Assert.Matches(@"label: 前兆事案情報\s+統計情報", suspicious);
            Assert.Contains("pin: 前兆事案(統計情報)", suspicious);

            phone.Send("tap \"アポ電情報\"");
            // After switching to the fraud layer, its mail appears and the suspicious-person pin
            // is gone.
            var fraud = phone.Send("wait 1");
            Assert.Contains("千代田区神田神保町一丁目における特殊詐欺の電話(アポ電)の発生", fraud);
            Assert.DoesNotContain("pin: 前兆事案(統計情報)", fraud);
        }

        [Fact]
        public void J19_ConvenienceStoresNearTheMapCentreShowAsPins()
        {
            using var phone = OpenMapAt("千代田区");

            // Each pin line carries the name, coordinates rounded to three or four places, and the
            // branch.
            var screen = phone.Send("tap \"コンビニ\"");

            Assert.Contains("pin: ファミリーマート (35.692, 139.757) 千代田駅前店", screen);
            Assert.Contains("pin: ローソン (35.697, 139.752) 千代田二丁目店", screen);
        }

        [Fact]
        public void J20_PoliceStationPinOpensItsDialogAndCallsIt()
        {
            using var phone = OpenMapAt("千代田区");

            // The police layer pins the station with its address. Tapping the pin opens its
            // dialog.
            Assert.Contains("pin: 丸の内警察署 (35.676, 139.7625) 千代田区有楽町一丁目9番2号", phone.Send("tap \"警察署\""));
            var dialog = phone.Send("tap \"丸の内警察署\"");

            Assert.Contains("page: PoliceStationDialog", dialog);
            Assert.Contains("label: 千代田区有楽町一丁目9番2号", dialog);
            // The wait keeps the dial tap from falling inside the half-second tap guard.
            phone.Send("wait 0.5");
            // The dialog shows the number with hyphens, but the dial intent carries it without
            // them.
            Assert.Contains("handed to another app: dialer: Intent { act=android.intent.action.DIAL dat=tel:0332130110 }", phone.Send("tap \"03-3213-0110\""));
        }

        [Fact]
        public void J21_RouteToTheNearestPoliceStation()
        {
            using var phone = OpenMapAt("新宿区");
            // The GPS position is set before the route is asked for, so the nearest station is
            // found from it.
            phone.Send("gps 35.6895 139.6917");

            phone.Send("tap \"ルート\"");
            var route = phone.Send("wait 1");
            Assert.Contains("pin: 新宿警察署", route);
            Assert.Contains("polyline:", route);

            phone.Send("tap \"新宿警察署\"");
            // Choosing ここに行く opens a navigation page. The wait lets its route line and its notice
            // dialog appear.
            phone.Send("tap \"ここに行く\"");
            var page = phone.Send("wait 1");
            Assert.Contains("page: RouteNavigationPage \"新宿警察署までのルート\"", page);
            Assert.Contains("polyline:", page);
            Assert.Contains("目的地 まで", page);
            Assert.Contains("dialog: AlreVia — 表示されるルートは目安です。", page);
        }

        [Fact]
        public void J23_ShareMyPositionHandsALinkToTheMapPage()
        {
            using var phone = OpenMapAt("千代田区");
            // This position is the one the shared link must carry.
            phone.Send("gps 35.6812 139.7671");

            Assert.Contains("page: ShareMapPage", phone.Send("tap \"ic_navigationbar_share_wh\""));
            // The message is typed into the page's editor, whose number is read off the screen.
            phone.Send($"type {Number(phone.Screen, "editor:")} 駅前で不審者");
            var shared = phone.Send("tap \"この位置を送信する\"");

            // The expected link puts lng before lat and escapes the message. The same link is then
            // fetched from the server to check that the page exists.
            var link = phone.Server + "/html/map/index.html?lng=139.7671&lat=35.6812&m=" + System.Uri.EscapeDataString("駅前で不審者");
            Assert.Contains("share:", shared);
            Assert.Contains("TEXT=駅前で不審者", shared);
            Assert.Contains(link, shared);
            Assert.Contains("位置情報の共有", phone.Get(link.Substring(phone.Server.Length)));
        }

        /// <summary>A new user registers for 千代田区, agrees to the map policy and moves the map to the city searched.</summary>
        static PhoneHarness OpenMapAt(string city)
        {
            // On success the caller owns the returned phone and disposes of it with using.
            var phone = PhoneHarness.StartRegistered();
            try
            {
                phone.Send("tab 5");
                phone.Send("tap \"同意する\"");
                phone.Send("tap \"search\"");
                Assert.Contains("page: MapPage", phone.Send($"tap \"{city}\""));
                return phone;
            }
            catch
            {
                // If a step fails before the return, the phone is disposed here, because the
                // caller never receives it.
                phone.Dispose();
                throw;
            }
        }

        /// <summary>Closes the popup on top with its close button ([2]), then lets the app's half-second tap guard pass.</summary>
        static void Close(PhoneHarness phone)
        {
            // Element 2 is taken to be the close button of the popup on top.
            phone.Send("tap 2");
            phone.Send("wait 0.5");
        }

        /// <summary>Taps the first numbered thing on the screen whose line has <paramref name="text"/>.</summary>
        static string Tap(PhoneHarness phone, string text)
        {
            return phone.Send("tap " + Number(phone.Screen, text));
        }

        static int Number(string screen, string text)
        {
            // Finds the first bracketed number that has the text later on the same line, since
            // [^\n]* does not cross into the next line.
            var line = Regex.Match(screen, @"\[(\d+)\] [^\n]*" + Regex.Escape(text));
            Assert.True(line.Success, $"nothing on the screen says \"{text}\":\n{screen}");
            return int.Parse(line.Groups[1].Value);
        }

    }
}
