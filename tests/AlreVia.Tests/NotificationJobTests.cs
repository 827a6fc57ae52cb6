/*
 * Runs a registered user's notification jobs, each on a fresh phone: tab switching, device token
 * registration, pushes posted through the server's /actionadmin endpoints or sent by another user,
 * area notifications set off by a gps position, the push history and the incident map. Each test
 * checks the printed screens together with the server's state.json and the device's fcm_token,
 * titanium.xml and push_fenrinia_history.db3. User takes the first user in state.json, and
 * CocoFromAnotherUser adds a second user to the server, so the phone's own id has to be read with
 * User before that call, as J6 and J7 do.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using AlreVia.Items;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// J4 to J10: the main tabs, push registration, pushes and area notifications
    /// opened from the shade, the push history and the incident map, as a registered user sees them.
    /// </summary>
    public class NotificationJobTests
    {
        [Fact]
        public void J4_TabsSwitchAndBackOnAnotherTabReturnsHome()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            Assert.Contains("page: BuzzerPage", phone.Send("tab 3"));
            Assert.Contains("3 ブザー*", phone.Screen);
            // Back from any other tab returns to home, marked by * on tab 1.
            Assert.Contains("page: HomePage", phone.Send("back"));
            Assert.Contains("1 ホーム*", phone.Screen);

            Assert.Contains("page: FenriniaPage", phone.Send("tab 4"));
            Assert.Contains("page: HomePage", phone.Send("back"));
            Assert.Contains("1 ホーム*", phone.Screen);
            Assert.Contains("page: RepelPage", phone.Send("tab 2"));
        }

        [Fact]
        public void J5_DeviceTokenReachesTheServer()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            // The token the phone was given must match the server's copy and also appear in the
            // app's preferences.
            var token = File.ReadAllText(Path.Combine(phone.DeviceData, "fcm_token")).Trim();
            Assert.Equal(token, (string)User(phone)["Settings"]["device_token"]);
            Assert.Contains(token, File.ReadAllText(Path.Combine(phone.DeviceData, "shared_prefs", "titanium.xml")));
        }

        [Fact]
        public void J6_PushesReceivedWhileClosedAndJoinLinkOpenTheirPages()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();
            var me = (string)User(phone)["Settings"]["user_id"];
            // Toggles option 3 under アプリ起動時設定, then backs out until the phone reports its home
            // screen, so the pushes below arrive while the app is closed.
            phone.Send("tap 1");
            phone.Send("tap \"アプリ起動時設定\"");
            phone.Send("toggle 3");
            phone.Send("back");
            phone.Send("back");
            Assert.Contains("(home screen", phone.Send("back"));

            // While the app is closed: a ココ通知 from another user, then an incident push.
            CocoFromAnotherUser(phone, me, 5, 2, 35.6812, 139.7671);
            // Incident 1001's map page later shows the 丸の内一丁目 robbery title.
            phone.Post("/actionadmin/push/incident?id=1001");
            // Both pushes arrive while the app is closed; notification 1 is the ココ通知.
            Assert.Contains("notifications: 2", phone.Send("wait 2"));
            var coco = phone.Send("open 1");
            Assert.Contains("page: MembarMapPage", coco);
            Assert.Contains("(35.6812, 139.7671)", coco);
            Assert.Contains("avatar_5.png", coco);
            Assert.Contains("label: ついたよ", coco);
            // Going back marks tab 4 with (!) because of the received notice.
            Assert.Contains("4 ココ通知 (!)", phone.Send("back"));
            phone.Send("tab 4");
            Assert.Contains("はなこさんが「ついたよ」を発信しました。", phone.Send("tap \"通知履歴\""));
            phone.Send("tab 1");
            // tap 2 on the home tab opens the push history, which holds the one incident push.
            Assert.Contains("list: 1 rows", phone.Send("tap 2"));

            // The app closed again, with the buzzer as its start tab: the incident push opens its map.
            phone.Send("back");
            phone.Send("back");
            // The remaining notification, the incident push, opens its map with the area polygon.
            var map = phone.Send("open 1");
            Assert.Contains("page: PushMapPage \"千代田区丸の内一丁目における強盗事件の発生(強盗)\"", map);
            Assert.Contains("polygon:", map);

            // The key is Security.EnCrypt over fields joined by @, the last being the current time
            // plus one hour as yyyyMMddHHmmss; the link opens MemberAddPage, which shows たろう a
            // second later.
            var key = Security.EnCrypt($"abcdefgh@100099@たろう@3@{DateTime.Now.AddHours(1):yyyyMMddHHmmss}");
            var join = phone.Send("link peltaria.alrevia://join/" + key);
            Assert.Contains("page: MemberAddPage", join);
            Assert.Contains("たろう", phone.Send("wait 1"));
        }

        [Fact]
        public void J7_ReceivedCocoNoticeIsKeptAndMarksTheTab()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();
            var me = (string)User(phone)["Settings"]["user_id"];

            // Another user sends a ココ通知 to this one.
            CocoFromAnotherUser(phone, me, 2, 1, 35.68, 139.76);

            // One notification arrives; opening it and going back leaves tab 4 marked.
            Assert.Contains("notifications: 1", phone.Send("wait 2"));
            Assert.Contains("page: MembarMapPage", phone.Send("open 1"));
            Assert.Contains("はなこ", phone.Screen);
            Assert.Contains("4 ココ通知 (!)", phone.Send("back"));

            // The notice is kept as one SendMessage row whose IsDisplayed is still false after the
            // map was opened.
            using var db = new SQLite.SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "push_fenrinia_history.db3"));
            var row = Assert.Single(db.Table<SendMessage>().ToList());
            Assert.Equal(("member_push", 1, "はなこ", false), (row.MessageType, row.SendType, row.NickName, row.IsDisplayed));
        }

        [Fact]
        public void J8_EnteringAnAreaNotifiesAndOpensItsMap()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            // Moving to 35.658, 139.7016 enters an area, and the gps command's screen already
            // reports one notification.
            Assert.Contains("notifications: 1", phone.Send("gps 35.658 139.7016"));
            Assert.Contains("渋谷駅周辺でひったくりが多発しています", phone.Send("notifications"));
            Assert.Contains("alrevia_geofence_channel", phone.Screen);

            var page = phone.Send("open 1");
            Assert.Contains("page: GeofenceRecivePage", page);
            Assert.Contains("pin: 渋谷駅周辺 ひったくり警戒 (35.658, 139.7016)", page);
            // The map draws the area as a 500 m circle around the pin.
            Assert.Contains("circle: (35.658, 139.7016) r 500 m", page);
            Assert.Contains("【エリア通知】渋谷駅周辺でひったくりが多発しています。", page);
        }

        [Fact]
        public void J9_PushHistoryListsPushesOpensNewsAndDeletes()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            phone.Post("/actionadmin/push/incident?id=1001");
            phone.Post("/actionadmin/push/news?id=3&message=" + Uri.EscapeDataString("年末年始の防犯対策"));
            // wait 2 lets both the incident and the news push arrive.
            phone.Send("wait 2");

            var history = phone.Send("tap 2");
            Assert.Contains("page: PushHistoryPage", history);
            Assert.Contains("list: 2 rows", history);
            // Newest first: the news, posted second, comes before the incident.
            Assert.True(history.IndexOf("年末年始の防犯対策") < history.IndexOf("丸の内一丁目における強盗事件"), "newest first");

            // Selecting the お知らせ row opens the server's notice page for id 3 in the browser.
            Assert.Contains("browser: " + phone.Server + "/action/alrevia/notice/3", phone.Send("select 2 お知らせ"));

            phone.Send("tap \"履歴削除\"");
            // Confirming the delete empties both the list and the database table.
            Assert.Contains("list: 0 rows", phone.Send("tap \"OK\""));
            using var db = new SQLite.SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "push_fenrinia_history.db3"));
            Assert.Empty(db.Table<SendMessage>().ToList());
        }

        [Fact]
        public void J10_IncidentMapShowsTheAreaAndSharesTheText()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            // The incident is reached from the home tab by its title; its map draws a five-point
            // polygon.
            var page = phone.Send("tap \"丸の内一丁目における強盗事件\"");
            Assert.Contains("page: PushMapPage \"千代田区丸の内一丁目における強盗事件の発生(強盗)\"", page);
            Assert.Contains("polygon: 5 points", page);

            var shared = phone.Send("tap \"共有\"");
            Assert.Contains("share:", shared);
            Assert.Contains("通行人が刃物のようなものを示され現金を奪われる強盗事件が発生しました", shared);

            // Opened from the push history, the page shares the text it loaded.
            phone.Send("back");
            // Posting the same incident as a push puts it into the push history.
            phone.Post("/actionadmin/push/incident?id=1001");
            phone.Send("wait 2");
            phone.Send("tap 2");
            Assert.Contains("page: PushMapPage", phone.Send("select 2 強盗"));
            // The share intent's TEXT extra holds the text the page loaded.
            Assert.Contains("extra.TEXT=丸の内一丁目の路上で", phone.Send("tap \"共有\""));
        }


        /// <summary>The phone's user as the server keeps it.</summary>
        static JsonNode User(PhoneHarness phone)
        {
            // Returns the first user, which is the phone's own only while no other user has been
            // added.
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(phone.ServerData, "state.json")))["Users"].AsObject();
            return users.First().Value;
        }

        /// <summary>A new user of the service, はなこ, sends a ココ通知 (send type, avatar, position) to the phone's user.</summary>
        static void CocoFromAnotherUser(PhoneHarness phone, string me, int avatar, int sendType, double latitude, double longitude)
        {
            // An empty user_id and an empty device_token register a new user; its user_id becomes
            // the sender.
            var other = PostJson(phone, "/register/device", "{\"user_id\":\"\",\"lang\":\"ja\",\"os\":2,\"device_token\":\"\",\"push_enable\":1,\"push_city_codes\":[]}");
            var sender = (string)JsonNode.Parse(other)["user_id"];
            // FormattableString.Invariant writes the coordinates with a dot whatever the culture,
            // so the JSON stays valid.
            PostJson(phone, "/register/member", FormattableString.Invariant($"{{\"user_id\":\"{sender}\",\"nick_name\":\"はなこ\",\"avatar\":{avatar},\"send_type\":{sendType},\"latitude\":{latitude},\"longitude\":{longitude},\"members\":[\"{me}\"]}}"));
        }

        static string PostJson(PhoneHarness phone, string path, string json)
        {
            using var http = new HttpClient();
            // Returns the body without checking the status.
            return http.PostAsync(phone.Server + path, new StringContent(json, Encoding.UTF8, "application/json")).GetAwaiter().GetResult()
                .Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }
    }
}
