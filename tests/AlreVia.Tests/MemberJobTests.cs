/*
 * Drives the phone through the ココ通知 member jobs and checks each result in three places: the
 * screens the phone prints, the server's state.json and its /fcm/queue, and the device's
 * preferences and SQLite files. Most tests register the phone's user with Register, then create a
 * second user, 花子, by posting straight to the server in AddUserWhoAddsMe, so the phone has a
 * member without a second phone. J29 instead starts a second phone on the same server to scan the
 * first phone's code, and its using block disposes that phone before the outer harness, which owns
 * the server.
 */
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// J26–J29 and J31: ココ通知, members sharing where they are. The other member is a second phone
    /// against the same server, or a user of the service made through the server's own API, whose device token the
    /// server queues Firebase messages for (/fcm/queue).
    /// </summary>
    public class MemberJobTests
    {
        /// <summary>
        /// 花子's device token; the tests read /fcm/queue with it to see what the server queued for
        /// 花子.
        /// </summary>
        const string HanakoToken = "hanako-device-token";

        [Fact]
        public void J26_MemberListLoadsFromTheEncryptedAnswer()
        {
            using var phone = PhoneHarness.Start();
            var me = Register(phone);
            // After this the server holds 花子 with my id in her members, which is what the member
            // list tests rely on.
            AddUserWhoAddsMe(phone, me);

            // Tab 4 is the ココ通知 tab, whose page is FenriniaPage.
            var sendView = phone.Send("tab 4");
            Assert.Contains("page: FenriniaPage", sendView);
            Assert.Contains("2．コメントをえらぶ", sendView);
            Assert.Contains("label: 花子", phone.Send("tap \"メンバー設定\""));
            // The raw body of /register/member for me must not contain 花子 in plain text, while the
            // phone's member settings do show the name.
            Assert.DoesNotContain("花子", phone.Get("/register/member?user_id=" + me));
        }

        [Fact]
        public void J27_SendCocoNotificationToAMember()
        {
            using var phone = PhoneHarness.Start();
            var me = Register(phone);
            AddUserWhoAddsMe(phone, me);

            // The position is set before sending, so the send carries 35.6812, which is then found
            // as my Latitude on the server.
            phone.Send("gps 35.6812 139.7671");
            phone.Send("tab 4");
            Assert.Contains("label: 花子", phone.Send("tap \"いまここ\""));
            // Selects every listed member, here only 花子.
            phone.Send("tap \"全選択\"");
            // Send first asks for confirmation; the OK after it sends, and wait 2 lets the request
            // finish before the result dialog is read.
            Assert.Contains("選択したメンバーに位置情報を通知します。", phone.Send("tap \"送信する\""));
            phone.Send("tap \"OK\"");
            Assert.Contains("送信しました。", phone.Send("wait 2"));
            phone.Send("tap \"OK\"");

            // Exactly one message is queued for 花子's token; its data carries member_push, me as
            // send_id and the chosen comment.
            var queued = JsonNode.Parse(phone.Get("/fcm/queue?token=" + HanakoToken)).AsArray();
            var data = Assert.Single(queued)["data"];
            Assert.Equal("member_push", (string)data["type"]);
            Assert.Equal(me, (string)data["send_id"]);
            Assert.Contains("「いまここ」", (string)data["message"]);
            // Precision 4 compares the stored latitude rounded to four decimal places.
            Assert.Equal(35.6812, (double)User(phone, me)["Latitude"], 4);
            // The send is also kept in the phone's own notice history.
            Assert.Contains("「いまここ」を発信しました。", phone.Send("tap \"通知履歴\""));
        }

        [Fact]
        public void J28_ReceivedCocoNotificationOpensFromTheShadeAndIsAnswered()
        {
            using var phone = PhoneHarness.Start();
            var me = Register(phone);
            var hanako = AddUserWhoAddsMe(phone, me);

            // Posts as 花子 a ココ通知 to me, with send_type 2 and her position; the phone shows it as
            // ついたよ.
            PostJson(phone, "/register/member", new JsonObject
            {
                ["user_id"] = hanako, ["nick_name"] = "花子", ["avatar"] = 5, ["send_type"] = 2,
                ["latitude"] = 35.6812, ["longitude"] = 139.7671, ["members"] = new JsonArray(me),
            });
            // wait 2 gives the push time to reach the phone's notification shade.
            phone.Send("wait 2");
            Assert.Contains("「ついたよ」を発信しました。", phone.Send("notifications"));

            // Opening the first notification shows 花子's position and the ついたよ comment on the
            // member map.
            var map = phone.Send("open 1");
            Assert.Contains("page: MembarMapPage", map);
            Assert.Contains("(35.6812, 139.7671)", map);
            Assert.Contains("label: ついたよ", map);

            // Answered from the ココ通知 history, which lists the answer as soon as it is back.
            phone.Send("tap 1");
            phone.Send("tab 4");
            phone.Send("tap \"通知履歴\"");
            // Selecting the ついたよ row in the history opens the same member map again.
            Assert.Contains("page: MembarMapPage", phone.Send("select 9 ついたよ"));
            phone.Send("gps 35.6895 139.6917");
            phone.Send("tap \"返信する\"");
            phone.Send("wait 0.5"); // the app takes one tap each half second
            // Choosing the OKです reply shows 花子 already ticked as a recipient.
            Assert.Matches(@"label: 花子\s+\[\d+\] checkbox: \[x\]", phone.Send("tap \"OKです\""));
            phone.Send("tap \"送信する\"");
            phone.Send("tap \"OK\"");
            Assert.Contains("送信しました。", phone.Send("wait 2"));
            phone.Send("tap \"OK\"");

            // The reply reaches 花子's queue, and the device's member database has 花子 in its
            // MemberCall table.
            Assert.Contains("「OKです」", phone.Get("/fcm/queue?token=" + HanakoToken));
            using (var db = new SQLite.SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "fenrinia_member.db3")))
            {
                Assert.Equal(hanako, db.ExecuteScalar<string>("select UserId from MemberCall"));
            }
            phone.Send("back");
            // Two backs return to the history, which lists the received ついたよ and the sent OKです;
            // this user set no nickname and appears as 名無し.
            var history = phone.Send("back");
            Assert.Matches(@"label: 受信\s+label: [^\n]+\s+label: 花子さんが「ついたよ」を発信しました。", history);
            Assert.Matches(@"label: 送信\s+label: [^\n]+\s+label: 名無しさんが「OKです」を発信しました。", history);
        }

        [Fact]
        public void J29_MemberAddedByScanningTheirCode()
        {
            using var phone = PhoneHarness.Start();
            var me = Register(phone);
            phone.Send("tab 4");
            // My code is read from the qrcode line of the member setup screen; \w+ stops at the
            // first non-word character.
            var myCode = Regex.Match(phone.Send("tap \"送信するメンバーを設定しましょう\""), @"qrcode: (\w+)").Groups[1].Value;

            string other;
            // The second phone shares this harness's server and its server data, with a device
            // folder of its own.
            using (var second = phone.AddPhone())
            {
                other = Register(second);
                second.Send("tab 4");
                second.Send("tap \"送信するメンバーを設定しましょう\"");
                Assert.Contains("camera: scanning", second.Send("tap \"QRコードリーダーを起動\""));
                Assert.Contains("page: MemberAddPage", second.Send("scan " + myCode));
                Assert.Contains("メンバー情報を更新しますか？", second.Send("tap \"メンバー追加\""));
                Assert.Contains("メンバー情報を更新しました。", second.Send("tap \"OK\""));
                second.Send("tap \"OK\"");
                // The scanning phone keeps my id in its MEMBERS preference.
                Assert.Contains(me, Pref(second, "MEMBERS"));
                Assert.Contains("2．コメントをえらぶ", second.Send("back"));
            }
            // On the server the link is two-way: each user's Members holds the other's id.
            Assert.Contains(me, User(phone, other)["Members"].ToJsonString());
            Assert.Contains(other, User(phone, me)["Members"].ToJsonString());

            // The invitation mail's link, through the server's join page, to the app: one's own invitation is refused.
            var mail = phone.Send("tap \"メールで招待\"");
            var join = Regex.Match(mail, @"/register/member\?request_type=join&key=\w+").Value;
            var deepLink = Regex.Match(phone.Get(join), @"peltaria\.alrevia://join/\w+").Value;
            Assert.Contains("自分自身はメンバーに登録できません。", phone.Send("link " + deepLink));
        }

        [Fact]
        public void J31_ProfileEditSavesNicknameAndAvatar()
        {
            using var phone = PhoneHarness.Start();
            var me = Register(phone);
            phone.Send("tab 4");
            Assert.Contains("page: ProfileEditPage", phone.Send("tap \"プロフィールを設定しましょう\""));
            // tap 1 on the profile page opens the avatar picker.
            Assert.Contains("page: SelectAvatarPage", phone.Send("tap 1"));
            phone.Send("tap \"avatar_7.png\"");
            phone.Send("tap 2");
            Assert.Contains("entry: \"花子\"", phone.Send("type 2 花子 @"));
            Assert.Contains("プロフィールを更新しますか？", phone.Send("tap \"保存する\""));
            Assert.Contains("プロフィールを更新しました。", phone.Send("tap \"OK\""));
            var intro = phone.Send("tap \"OK\"");

            Assert.Contains("page: FenriniaPage", intro);
            Assert.Contains("avatar_7.png", intro);
            Assert.Contains("label: 花子 さん", intro);
            // The profile reaches both the server's state.json and the app's preferences, where
            // AVATAR is kept as the string 7.
            var user = User(phone, me);
            Assert.Equal("花子", (string)user["NickName"]);
            Assert.Equal(7, (int)user["Avatar"]);
            Assert.Equal("花子", Pref(phone, "NICK_NAME"));
            Assert.Equal("7", Pref(phone, "AVATAR"));
        }

        /// <summary>A new user registers through the welcome pages (J3b) and reaches the main tabs; their user id.</summary>
        static string Register(PhoneHarness phone)
        {
            // The user id is read back from the USER_ID preference the app stored during
            // registration.
            phone.Register();
            return Pref(phone, "USER_ID");
        }

        /// <summary>
        /// Another user of the service, 花子 with avatar 5, whose device has <see cref="HanakoToken"/>, adds the phone's
        /// user as a member through the server's API (the server links both ways); 花子's user id.
        /// </summary>
        static string AddUserWhoAddsMe(PhoneHarness phone, string me)
        {
            // Registering a device with an empty user_id makes the server answer with a new
            // user_id, read on the next line.
            var settings = JsonNode.Parse(PostJson(phone, "/register/device", new JsonObject
            {
                ["user_id"] = "", ["lang"] = "ja", ["os"] = 2, ["device_token"] = HanakoToken, ["push_enable"] = 1, ["push_city_codes"] = new JsonArray(),
            }));
            var hanako = (string)settings["user_id"];
            // The profile post lists me in 花子's members.
            PostJson(phone, "/register/profile", new JsonObject
            {
                ["user_id"] = hanako, ["nick_name"] = "花子", ["avatar"] = 5, ["members"] = new JsonArray(me),
            });
            return hanako;
        }

        /// <summary>
        /// Blocks on the request and throws on a non-2xx status through EnsureSuccessStatusCode.
        /// </summary>
        static string PostJson(PhoneHarness phone, string path, JsonObject body)
        {
            using var http = new HttpClient();
            var response = http.PostAsync(phone.Server + path, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).GetAwaiter().GetResult();
            response.EnsureSuccessStatusCode();
            return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }

        /// <summary>A user as the server keeps it (its state.json).</summary>
        static JsonNode User(PhoneHarness phone, string id) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(phone.ServerData, "state.json")))["Users"][id];

        /// <summary>A value the app keeps in its SharedPreferences ("titanium").</summary>
        static string Pref(PhoneHarness phone, string name) =>
            XDocument.Load(Path.Combine(phone.DeviceData, "shared_prefs", "titanium.xml")).Root.Elements()
                .Where(e => (string)e.Attribute("name") == name).Select(e => (string)e.Attribute("value") ?? e.Value).FirstOrDefault();
    }
}
