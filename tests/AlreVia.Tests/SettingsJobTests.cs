/*
 * Runs the settings and alarm jobs end to end on a registered phone, driving the app with text
 * commands through PhoneHarness.Send and checking the returned screen text. Results are checked in
 * three places: the server's state.json under ServerData, the app's shared-preferences XML under
 * DeviceData, and the mails the harness collects at /outbox. The buzzer and repel tests first
 * store a mail contact through AddMailAddress, because their mail checks need a recipient. The
 * helpers at the end read these stores; User expects exactly one registered user.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// J30 to J39: the security buzzer and the anti-groping alarm, and the settings reached
    /// from the home menu, as a registered user runs them.
    /// </summary>
    public class SettingsJobTests
    {
        [Fact]
        public void J38_BuzzerSoundsFlashesAndMailsTheContacts()
        {
            // AddMailAddress leaves the app inside the buzzer settings, so back then tap 1 returns
            // to the home page, the same pair J32 and J32a use before reading home content.
            using var phone = PhoneHarness.Start();
            phone.Register();
            AddMailAddress(phone, "鈴木 一郎", "ichiro@example.jp");
            phone.Send("back");
            phone.Send("tap 1");

            // The third tab holds the buzzer; its first item switches it on and, on a second tap,
            // off.
            phone.Send("tab 3");
            var on = phone.Send("tap 1");
            Assert.Contains("作動中", on);
            Assert.Contains("playing: Sounds/buzzer.mp3 (looping)", on);
            // The torch flashes, so one screen may catch it off; six samples 0.1 s apart pass if
            // any of them shows it on.
            Assert.Contains(Enumerable.Range(0, 6).Select(_ => phone.Send("wait 0.1")), s => s.Contains("torch: on"));
            // Exactly one mail goes out, to the single contact stored above.
            var mail = Assert.Single(Outbox(phone));
            Assert.Equal("ichiro@example.jp", (string)mail["To"]);
            Assert.Contains("防犯ブザー", (string)mail["Subject"]);

            var off = phone.Send("tap 1");
            Assert.Contains("停止中", off);
            Assert.DoesNotContain("playing:", off);
            // Half a second after stopping, the torch must no longer be on, so the flashing has
            // stopped along with the sound.
            Assert.DoesNotContain("torch: on", phone.Send("wait 0.5"));
        }

        [Fact]
        public void J39_RepelAlarmPlaysTheVoiceAndMailsTheContacts()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();
            AddMailAddress(phone, "鈴木 一郎", "ichiro@example.jp");
            phone.Send("back");
            phone.Send("tap 1");

            // On the second tab the second item starts the alarm; molester_woman.mp3 is the voice
            // while no other voice has been chosen (J34 picks the male one).
            phone.Send("tab 2");
            var playing = phone.Send("tap 2");
            Assert.Contains("page: RepelPlayPage", playing);
            Assert.Contains("playing: Sounds/molester_woman.mp3 (looping)", playing);
            var mail = Assert.Single(Outbox(phone));
            Assert.Equal("ichiro@example.jp", (string)mail["To"]);
            Assert.Contains("ちかん撃退アラーム", (string)mail["Subject"]);

            // The first item on the play page stops the sound and returns to RepelPage.
            var stopped = phone.Send("tap 1");
            Assert.Contains("page: RepelPage", stopped);
            Assert.DoesNotContain("playing:", stopped);

            // The second item (no sound) is disabled: it takes no tap.
            Assert.Contains("[2] ClickableView (disabled)", phone.Send("select 1 2"));
            // The refused tap must start no sound and send no mail: the outbox still holds only
            // the mail from the first alarm.
            Assert.Contains("[2] is disabled", phone.Send("tap 2"));
            Assert.DoesNotContain("playing:", phone.Screen);
            Assert.Single(Outbox(phone));
        }

        [Fact]
        public void J30_PushSettingsAreKeptOnTheServer()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            phone.Send("tap 1");
            // Every push category starts switched on; the screen lists each switch with its state.
            Assert.Contains("switch: 侵入窃盗 = on", phone.Send("tap \"プッシュ通知設定\""));
            phone.Send("toggle \"侵入窃盗\"");
            phone.Send("toggle \"プッシュ通知を受信する\"");

            // The server stores each switch as 1 or 0. Only the two toggled switches read 0;
            // snatcher, left alone, stays 1.
            var settings = User(phone)["Settings"];
            Assert.Equal(0, (int)settings["robber"]);
            Assert.Equal(0, (int)settings["push_enable"]);
            Assert.Equal(1, (int)settings["snatcher"]);

            phone.Send("back");
            // Reopening the page reads the switches back as off, so the page shows the stored
            // state rather than defaults.
            var again = phone.Send("tap \"プッシュ通知設定\"");
            Assert.Contains("switch: 侵入窃盗 = off", again);
            Assert.Contains("switch: プッシュ通知を受信する = off", again);
        }

        [Fact]
        public void J32a_MyAreaAddsACityToTheServerAndTheHomeMails()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            phone.Send("tap 1");
            phone.Send("tap \"マイエリア設定\"");
            phone.Send("tap \"エリア2を選択\"");
            var area = phone.Send("tap \"新宿区\"");
            Assert.Contains("label: 新宿区", area);

            // The city picked here is appended after the one set at registration, giving 101 then
            // 104.
            Assert.Equal(new[] { 101, 104 }, User(phone)["Settings"]["push_city_codes"].AsArray().Select(c => (int)c).ToArray());
            phone.Send("back");
            // The home page now lists an incident in the added ward, so its content follows the
            // push cities.
            Assert.Contains("新宿区西新宿二丁目における侵入窃盗事件の発生", phone.Send("tap 1"));
        }

        [Fact]
        public void J32_MyLocationFoundByAddressShowsOnTheHomeMap()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            phone.Send("tap 1");
            phone.Send("tap \"マイ地点設定\"");
            // The first item on the my-location page opens the search page, where the fourth entry
            // takes the address.
            Assert.Contains("page: SettingMyLocationPage", phone.Send("tap 1"));
            phone.Send("type 4 新宿区");
            Assert.Contains("page: SettingMyLocationSavePage", phone.Send("tap \"次へ\""));
            phone.Send("type 2 会社");
            phone.Send("tap \"決定\"");
            var list = phone.Send("tap \"OK\"");
            Assert.Contains("page: MyLocationPage", list);
            Assert.Contains("label: 会社", list);

            phone.Send("back");
            var home = phone.Send("tap 1");
            // The home map pins the saved location at the found coordinates under its given name.
            Assert.Contains("pin: マイ地点 (35.694, 139.703) 会社", home);
            Assert.Contains("label: 会社", home);
        }

        [Fact]
        public void J33_AreaNotificationsFollowTheSwitch()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            phone.Send("tap 1");
            phone.Send("tap \"エリア通知設定\"");
            phone.Send("toggle \"エリア通知を受信する\"");
            // Switching area notifications off is stored in the preferences as false.
            Assert.Contains("IS_ARROWED_AREA_NOTIFICATION\" value=\"false\"", Prefs(phone));
            // The restart makes the app start again with the stored preference before the GPS fix
            // arrives.
            phone.Restart();
            // This fix lies where an area notice exists, as the later check shows, yet the shade
            // stays empty while the switch is off.
            phone.Send("gps 35.658 139.7016");
            Assert.Contains("the notification shade is empty", phone.Send("notifications"));

            phone.Send("tap 1");
            phone.Send("tap \"エリア通知設定\"");
            phone.Send("toggle \"エリア通知を受信する\"");
            // Switching on again produces the notice with no further GPS fix, so the app sends it
            // from its last known position.
            Assert.Contains("渋谷駅周辺でひったくりが多発しています", phone.Send("notifications"));
        }

        [Fact]
        public void J34_BuzzerSettingsAreStoredAndTheTestsSendNoMail()
        {
            // prepareDevice writes contacts.json to the device before start, giving the contact
            // picker one entry with a phone and a mail.
            using var phone = PhoneHarness.Start(prepareDevice: device => File.WriteAllText(Path.Combine(device, "contacts.json"),
                "[{\"name\": \"山田 花子\", \"phones\": [\"090-0000-0000\"], \"emails\": [\"hanako@example.jp\"]}]"));
            phone.Register();

            phone.Send("tap 1");
            // The buzzer settings first show a caution that must be agreed to before the settings
            // open.
            Assert.Contains("ご注意ください", phone.Send("tap \"防犯ブザー設定\""));
            phone.Send("tap \"同意する\"");
            phone.Send("tap \"送信先1\"");
            phone.Send("tap \"連絡先から選択\"");
            var picked = phone.Send("tap \"山田 花子\"");
            Assert.Contains("label: hanako@example.jp", picked);
            phone.Send("tap \"送信者名\"");
            phone.Send("type 1 山田太郎");
            phone.Send("tap \"登録\"");
            phone.Send("toggle \"現在地\"");
            phone.Send("tap \"女性ボイス\"");
            var settings = phone.Send("tap \"男性ボイス\"");
            Assert.Contains("label: 山田太郎", settings);
            Assert.Contains("label: 男性ボイス", settings);
            // Sender name, send-location and voice type are kept in the app's preferences;
            // choosing the male voice stores type 1.
            var prefs = Prefs(phone);
            Assert.Contains("<string name=\"BUZZER_SEND_NAME\">山田太郎</string>", prefs);
            Assert.Contains("BUZZER_SEND_LOCATION\" value=\"true\"", prefs);
            Assert.Contains("MOLESTER_SOUND_TYPE\" value=\"1\"", prefs);

            // Both tests play their sound and are stopped; after a 3 s wait the outbox must still
            // be empty, since test runs mail no one.
            phone.Send("tap \"防犯ブザーのテスト\"");
            Assert.Contains("playing: Sounds/buzzer.mp3", phone.Send("tap 2"));
            phone.Send("tap 2");
            phone.Send("tap 1");
            phone.Send("tap \"痴漢撃退のテスト\"");
            Assert.Contains("playing: Sounds/molester_man.mp3", phone.Send("tap 3"));
            phone.Send("tap 1");
            phone.Send("wait 3");
            Assert.Empty(Outbox(phone));
        }

        [Fact]
        public void J36_HomeChannelsFollowTheirSettings()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            phone.Send("tap 1");
            phone.Send("tap \"コンテンツの表示設定\"");
            // Hiding the seventh channel, moving the first to fourth place and setting the
            // start-up page are each checked below.
            phone.Send("toggle 7");
            phone.Send("back");
            phone.Send("tap \"コンテンツの並び替え\"");
            phone.Send("drag 1 4 1");
            phone.Send("back");
            phone.Send("tap \"アプリ起動時設定\"");
            phone.Send("toggle 3");
            phone.Send("back");

            var home = phone.Send("tap 1");
            var lines = home.Split('\n');
            // Each HomePageButton line is followed by its label line; the labels are joined in
            // screen order, so a button on the last line would throw.
            var channels = string.Join(",", lines.Select((l, i) => l.Contains("HomePageButton") ? lines[i + 1].Trim() : null).Where(l => l != null));
            // The expected list is the channels in their new order with the hidden one gone.
            Assert.Equal("label: トップ,label: Web教室,label: 防犯アクション,label: 女性・子ども,label: 捜査協力,label: 地域のお知らせ", channels);
            // The start-up choice is stored as START_UP_PAGE 2.
            Assert.Contains("START_UP_PAGE\" value=\"2\"", Prefs(phone));
        }

        [Fact]
        public void J35_DeviceChangeMovesTheAccountToTheNewPhone()
        {
            string oldId, state;
            // The old phone is disposed at the end of this block, after its server state is
            // copied, before the new phone starts.
            using (var oldPhone = PhoneHarness.Start())
            {
                oldPhone.Register();
                oldId = (string)User(oldPhone)["Settings"]["user_id"];
                oldPhone.Send("tap 1");
                oldPhone.Send("tap \"データ移行設定(機種変更前)\"");
                // Entries 1 to 3 take the handover ID and the password twice.
                oldPhone.Send("type 1 hanako01");
                oldPhone.Send("type 2 pass1234");
                oldPhone.Send("type 3 pass1234");
                oldPhone.Send("tap \"発行する\"");
                Assert.Contains("発行しました", oldPhone.Send("tap \"OK\""));
                oldPhone.Send("tap \"OK\"");
                oldPhone.Send("back");
                // Reopening the page shows the issued ID and offers to reissue it.
                var shown = oldPhone.Send("tap \"データ移行設定(機種変更前)\"");
                Assert.Contains("entry: \"hanako01\"", shown);
                Assert.Contains("再発行する", shown);
                state = File.ReadAllText(Path.Combine(oldPhone.ServerData, "state.json"));
            }

            // The new phone talks to the same service: its server starts from what the old one stored.
            using var newPhone = PhoneHarness.Start(data => File.WriteAllText(Path.Combine(data, "state.json"), state));
            newPhone.Register();
            // Registering on the new phone makes a user with a different ID from the old one.
            Assert.DoesNotContain($"<string name=\"USER_ID\">{oldId}</string>", Prefs(newPhone));
            newPhone.Send("tap 1");
            newPhone.Send("tap \"データ引き継ぎ(機種変更後)\"");
            newPhone.Send("type 1 hanako01");
            newPhone.Send("type 2 pass1234");
            newPhone.Send("tap \"引き継ぎを実行する\"");
            newPhone.Send("tap \"OK\"");
            newPhone.Send("tap \"OK\"");
            // After the handover and both dialogs the app reaches the home page within a second.
            Assert.Contains("page: HomePage", newPhone.Send("wait 1"));

            // The new phone now holds the old user's ID.
            Assert.Contains($"<string name=\"USER_ID\">{oldId}</string>", Prefs(newPhone));
            var users = JsonNode.Parse(File.ReadAllText(Path.Combine(newPhone.ServerData, "state.json")))["Users"];
            var token = File.ReadAllText(Path.Combine(newPhone.DeviceData, "fcm_token")).Trim();
            // The server now stores the new phone's push token for the old user, so pushes go to
            // the new device.
            Assert.Equal(token, (string)users[oldId]["Settings"]["device_token"]);
        }

        [Fact]
        public void J37_HelpAndBundledPagesOpen()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();

            var menu = phone.Send("tap 1");
            // The menu shows the app version as 1.0(1).
            Assert.Contains("label: 1.0(1)", menu);
            var help = phone.Send("tap \"使い方\"");
            // Help loads from the server with the v=1 query and shows its opening text.
            Assert.Contains("/html/help/help.html?v=1", help);
            Assert.Contains("このアプリは、地域の犯罪情報や防犯情報をお届けし", help);
            // Tapping the phone number in the help text opens the dialer.
            Assert.Contains("dialer", phone.Send("tap \"03-1234-5678\""));
            phone.Send("back");

            Assert.Contains("AlreViaは、次の情報を", phone.Send("tap \"プライバシーポリシー\""));
            phone.Send("back");
            // App info and contact are bundled pages loaded from the app's asset folder.
            Assert.Contains("file:///android_asset/Content/appinfo.html", phone.Send("tap \"アプリについて\""));
            phone.Send("back");
            Assert.Contains("file:///android_asset/Content/contact.html", phone.Send("tap \"お問い合わせ\""));
        }


        /// <summary>Menu → buzzer settings (agreeing to the caution) → the first mail slot, entered by hand.</summary>
        static void AddMailAddress(PhoneHarness phone, string name, string address)
        {
            // Entries 2 and 3 on the direct-entry page take the name and the address; the final
            // check confirms the slot shows the address.
            phone.Send("tap 1");
            phone.Send("tap \"防犯ブザー設定\"");
            phone.Send("tap \"同意する\"");
            phone.Send("tap \"送信先1\"");
            phone.Send("tap \"直接入力\"");
            phone.Send("type 2 " + name);
            phone.Send("type 3 " + address);
            Assert.Contains("label: " + address, phone.Send("tap \"決定\""));
        }

        /// <summary>
        /// Single throws unless the server holds exactly one user, so this suits only tests with
        /// one registered phone.
        /// </summary>
        static JsonNode User(PhoneHarness phone) =>
            JsonNode.Parse(File.ReadAllText(Path.Combine(phone.ServerData, "state.json")))["Users"].AsObject().Single().Value;

        /// <summary>
        /// The outbox is a JSON array of sent mails, each with To and Subject fields.
        /// </summary>
        static JsonArray Outbox(PhoneHarness phone) => JsonNode.Parse(phone.Get("/outbox")).AsArray();

        /// <summary>
        /// The preferences file is read as raw XML; tests match on exact element text.
        /// </summary>
        static string Prefs(PhoneHarness phone) => File.ReadAllText(Path.Combine(phone.DeviceData, "shared_prefs", "titanium.xml"));
    }
}
