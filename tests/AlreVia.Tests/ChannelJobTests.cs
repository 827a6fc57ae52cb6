using System;
using System.IO;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// J40–J45, with the viewers they open: the content channels of the home carousel,
    /// as a newly registered user reaches them from the channel buttons.
    /// </summary>
    public class ChannelJobTests
    {
        /// <summary>
        /// The case list is checked for order, then the second case is opened, its video is played
        /// and the station is called, in that sequence. Each step starts from the screen the
        /// previous step left.
        /// </summary>
        [Fact]
        public void J40_InvestigationListOpensACaseThatPlaysItsVideoAndCallsTheStation()
        {
            // The first case gets a video section (an .mp4 under files/, served).
            using var phone = PhoneHarness.StartRegistered(data =>
            {
                // The added detail's image_url ends in .mp4, and that is the video section the
                // later tap on 動画をみる plays; sort_order 3 places it after the case's existing
                // sections.
                PhoneHarness.ServeChanged(data, "json/investigation.json", cases =>
                    cases[0]["detail"].AsArray().Add(new JsonObject { ["id"] = 13, ["sort_order"] = 3, ["title"] = "防犯カメラの映像", ["body"] = "犯人が映っています。", ["image_url"] = "investigation/1/movie.mp4" }));
                // An empty file is enough here, because the test only checks the URL in the
                // playing line. Creating the folder first lets the path under files/ exist on the
                // served side.
                File.WriteAllBytes(Path.Combine(Directory.CreateDirectory(Path.Combine(data, "www", "files", "investigation", "1")).FullName, "movie.mp4"), new byte[0]);
            });

            var list = phone.Send("tap \"捜査協力\"");
            // Two rows means both served cases are listed. The IndexOf comparison requires the
            // more recently updated case to come earlier in the screen text.
            Assert.Contains("list: 2 rows", list);
            Assert.True(list.IndexOf("銀座四丁目 ひったくり事件") < list.IndexOf("丸の内一丁目 強盗事件"), "newest update first:\n" + list);

            // The list's bracketed number comes from the screen, and select takes that number
            // together with the row text to pick.
            var page = phone.Send($"select {Number(list, "list")} 丸の内一丁目");
            Assert.Contains("page: InvestigationPage \"捜査中の事件\"", page);
            Assert.Contains("帰宅途中の男性が刃物を示され", page);
            Assert.Contains("label: 犯人の特徴", page);
            Assert.Contains("label: 千代田区有楽町一丁目9番2号", page);

            var movie = phone.Send("tap \"動画をみる\"");
            Assert.Contains("page: MoviePage \"動画\"", movie);
            // The played URL is the server base, then /files/, then the image_url added above,
            // which shows that the video path is resolved against the server's files folder.
            Assert.Contains("playing video: " + phone.Server + "/files/investigation/1/movie.mp4", movie);
            // Going back closes the player, so no playing line may remain on the screen it returns
            // to.
            Assert.DoesNotContain("playing video", phone.Send("back"));

            // The telephone icon only asks for confirmation. The dial intent is handed over only
            // after 電話する is tapped, and the number keeps its hyphens.
            Assert.Contains("dialog: 確認 — 丸の内警察署に電話をかけますか？", phone.Send("tap \"ic_etc_telephone\""));
            Assert.Contains("handed to another app: dialer: Intent { act=android.intent.action.DIAL dat=tel:03-3213-0110 }", phone.Send("tap \"電話する\""));
            // Exactly one point row is recorded under the page name InvestigationPage, even after
            // the movie and dialer steps.
            Assert.Equal(1, Points(phone, "InvestigationPage"));
        }

        [Fact]
        public void J41_WomenAndChildrenOpensAPageOrAListOfPages()
        {
            // This test needs no data change, so it runs on the default served content.
            using var phone = PhoneHarness.StartRegistered();

            var channel = phone.Send("tap \"女性・子ども\"");
            Assert.Contains("label: 子どもの安全", channel);
            Assert.Contains("label: 女性の安全", channel);
            // The channel's images come from the server's files/woman_and_child folder.
            Assert.Contains("image: " + phone.Server + "/files/woman_and_child/ikanoosushi.png", channel);

            // An entry that has a single page opens a WebPage on the html file. The page's body
            // text is checked to show that the page was read, not just opened.
            var page = phone.Send("tap \"いかのおすし\"");
            Assert.Contains("page: WebPage \"いかのおすし\"", page);
            Assert.Contains("web: " + phone.Server + "/html/woman_and_child/ikanoosushi.html", page);
            Assert.Contains("「す」ぐ逃げる", page);
            // Going back returns to the channel so that its next entry can be tapped.
            phone.Send("back");

            // An entry that has several pages opens a WomenAndChildrenPage titled after the entry.
            // Tapping one of its items opens a WebPage in the same way.
            var contents = phone.Send("tap \"通学路の安全\"");
            Assert.Contains("page: WomenAndChildrenPage \"通学路の安全\"", contents);
            Assert.Contains("label: 危ない場所を知ろう", contents);
            page = phone.Send("tap \"こども110番の家\"");
            Assert.Contains("page: WebPage \"こども110番の家\"", page);
            Assert.Contains("web: " + phone.Server + "/html/woman_and_child/kodomo110.html", page);
        }

        [Fact]
        public void J42_CybersecurityOpensItsPagesInTheAppOthersOutsideAndItsVideos()
        {
            using var phone = PhoneHarness.StartRegistered();

            var channel = phone.Send("tap \"サイバー\"");
            Assert.Contains("label: スマートフォン", channel);
            Assert.Contains("label: 動画ライブラリ", channel);
            Assert.Contains("label: パスワードの作り方", channel);

            var page = phone.Send("tap \"フィッシングに注意\"");
            Assert.Contains("page: WebPage \"フィッシングに注意\"", page);
            // Pages of this channel that are kept in the app are loaded from the server's
            // html/cyber folder.
            Assert.Contains("web: " + phone.Server + "/html/cyber/phishing.html", page);
            Assert.Contains("宅配業者や銀行を名乗るSMS", page);
            phone.Send("back");
            // Without this wait, the tap that follows would fall inside the app's half-second
            // guard and be ignored.
            phone.Send("wait 0.5"); // the app takes one tap each half second

            // An entry that links outside is handed to the launcher with its full URL instead of
            // opening in a WebPage.
            Assert.Contains("handed to another app: launcher: https://www.example.jp/cyber/soudan/", phone.Send("tap \"サイバー犯罪の相談\""));

            phone.Send("wait 0.5");
            // A video entry first opens a VideoInfoPage with its details. The video itself is
            // reached by tapping the ClickableView, whose number is read off that screen.
            var video = phone.Send("tap \"偽警告にだまされないで\"");
            Assert.Contains("page: VideoInfoPage \"動画詳細\"", video);
            Assert.Contains("label: 突然の警告画面の正体", video);
            Assert.Contains("handed to another app: launcher: https://www.example.jp/video/cyber1", phone.Send("tap " + Number(video, "ClickableView")));
        }

        [Fact]
        public void J43_ActionProgrammePlaysTheDaysVideoAndOpensItsListsAndDocuments()
        {
            // The e-learning list gets a lesson whose movie the server lacks.
            using var phone = PhoneHarness.StartRegistered(data => PhoneHarness.ServeChanged(data, "action/json/action.json", action =>
                action["elearnings"][0]["contents"].AsArray().Add(new JsonObject { ["title"] = "架空料金請求詐欺", ["description"] = "消えた動画", ["img"] = "images/elearning/1.png", ["link_type"] = 0, ["url"] = "movies/none.mp4", ["time"] = "1分" })));

            // The screen checked here is the channel's top, before any of its lists are opened.
            var channel = phone.Send("tap \"防犯アクション\"");
            // The day's video alternates with the day of the month: for example, the 15th gives
            // left and the 16th gives right. The test reads the same local clock as the device.
            var side = DateTime.Now.Day % 2 != 0 ? "left" : "right";
            Assert.Contains("image: " + phone.Server + "/cdn/images/movie/" + side + ".png", channel);
            // The statistics come from action.json and are shown with a thousands separator and
            // the 億 unit.
            Assert.Contains("label: 2,961件", channel);
            Assert.Contains("label: 約61億円", channel);

            // Tapping the movie image only shows a confirmation that gives the length. The video
            // plays only after はい, from the action/movies folder under the same side name.
            Assert.Contains("動画が再生されます(1分30秒)。", phone.Send("tap \"/cdn/images/movie/\""));
            Assert.Contains("playing video: " + phone.Server + "/action/movies/" + side + ".mp4", phone.Send("tap \"はい\""));
            Assert.DoesNotContain("playing video", phone.Send("back"));
            phone.Send("wait 0.5"); // the app takes one tap each half second

            // Each tap in this chain opens the next level: the e-learning list, then a lesson's
            // confirmation.
            phone.Send("tap \"特殊詐欺まるわかりコンテンツ\"");
            phone.Send("wait 0.5");
            phone.Send("tap \"家族をかたる電話の手口\"");
            Assert.Contains("playing video: " + phone.Server + "/action/movies/elearning1.mp4", phone.Send("tap \"はい\""));
            phone.Send("back");
            phone.Send("wait 0.5");
            // This is the lesson added above, whose url points to a movie the server lacks.
            // Confirming it shows the cannot-play message instead of a player.
            phone.Send("tap \"消えた動画\"");
            var missing = phone.Send("tap \"はい\"");
            Assert.Contains("この動画を再生できません。", missing);
            Assert.DoesNotContain("playing video", missing);
            // OK dismisses the message. The two backs then leave the e-learning list and return to
            // the channel.
            phone.Send("tap \"OK\"");
            phone.Send("back");
            phone.Send("back");
            phone.Send("wait 0.5");

            var notices = phone.Send("tap \"最新情報\"");
            Assert.Contains("page: ActionListPage \"最新情報一覧\"", notices);
            // The notices list has three rows, and the selected row hands its notice URL under
            // action/alrevia/notice to the browser.
            Assert.Contains("list: 3 rows", notices);
            phone.Send("wait 0.5");
            Assert.Contains("handed to another app: browser: " + phone.Server + "/action/alrevia/notice/3", phone.Send("select 1 年末年始の防犯対策"));
            // One point row is recorded under the name Action for the whole channel visit.
            Assert.Equal(1, Points(phone, "Action"));
            phone.Send("back");

            // The archive videos, the sound and the efforts document are handed to the browser, and served.
            var served = new System.Collections.Generic.HashSet<string>();
            // Each pair names the button that opens a list and the row to select in it. Both
            // videos come from the same list, so it is opened twice.
            foreach (var (list, row) in new[] { ("動画コーナー", "息子をかたる電話"), ("動画コーナー", "還付金詐欺の手口"), ("犯人の音声コーナー", "詐欺電話の音声"), ("参加企業情報", "コンビニでの声かけ") })
            {
                phone.Send("wait 0.5");
                phone.Send($"tap \"{list}\"");
                phone.Send("wait 0.5");
                // The regex takes the URL up to the first whitespace. If nothing is handed over,
                // the captured value is empty and the Substring below throws, which fails the
                // test.
                var url = Regex.Match(phone.Send($"select 1 {row}"), @"handed to another app: browser: (\S+)").Groups[1].Value;
                // Fetching the path part through the harness checks that the server actually
                // serves what the browser was given.
                phone.Get(url.Substring(phone.Server.Length));
                served.Add(url);
                phone.Send("back");
            }
            // The set drops repeats, so four entries means the four rows handed over four
            // different URLs.
            Assert.Equal(4, served.Count);
            phone.Send("wait 0.5");

            // The document is opened as application/pdf under its Japanese file name, and exactly
            // one copy of it is saved somewhere under the device data.
            Assert.Contains("参加企業一覧.pdf typ=application/pdf", phone.Send("tap \"参加企業一覧\""));
            Assert.Single(Directory.GetFiles(phone.DeviceData, "参加企業一覧.pdf", SearchOption.AllDirectories));
        }

        [Fact]
        public void J44_WebSchoolShowsItsRootAndOpensALessonAsAnAppPage()
        {
            using var phone = PhoneHarness.StartRegistered();

            var channel = phone.Send("tap \"Web教室\"");
            // The channel's root loads the index with page=top, and its text is checked to show
            // the page was rendered.
            Assert.Contains("web: " + phone.Server + "/html/webschool/index.html?page=top", channel);
            Assert.Contains("防犯について学べるWeb教室です。", channel);

            // A lesson opens as its own titled WebPage. Its URL adds the lesson's page parameter
            // and the app flag to the same html folder.
            var lesson = phone.Send("tap \"第1回 空き巣から家を守る\"");
            Assert.Contains("page: WebPage \"あおば署Web教室\"", lesson);
            Assert.Contains("web: " + phone.Server + "/html/webschool/lesson1.html?page=lesson1&app", lesson);
            Assert.Contains("補助錠やセンサーライト", lesson);
        }

        [Fact]
        public void J45_HtmlChannelOpensThePortalsLinksInTitledPagesAndMailOutside()
        {
            using var phone = PhoneHarness.StartRegistered();

            var channel = phone.Send("tap \"地域のお知らせ\"");
            // The portal page is served from html/portal, and its announcement text is checked on
            // the channel itself.
            Assert.Contains("web: " + phone.Server + "/html/portal/index.html", channel);
            Assert.Contains("12月は「地域安全強化月間」です。", channel);

            // A link in the portal opens an HtmlWebPage, titled by the linked page, at the link's
            // own outside address.
            var page = phone.Send("tap \"詳しくはこちら\"");
            Assert.Contains("page: HtmlWebPage \"防犯教室のご案内\"", page);
            Assert.Contains("web: https://app-portal.example/news/1.html", page);
            Assert.Contains("参加費は無料です。", page);

            // A mailto link is not loaded in the page. It is handed to the mail app as a VIEW
            // intent.
            Assert.Contains("handed to another app: mail: Intent { act=android.intent.action.VIEW dat=mailto:bouhan@example.jp }", phone.Send("tap \"お問い合わせ\""));
        }


        /// <summary>The number of the first numbered thing of the kind on the screen.</summary>
        static int Number(string screen, string kind)
        {
            // Matches a bracketed number followed by a space and the kind, and the first match on
            // the screen wins. Regex.Escape keeps characters in the kind literal.
            var m = Regex.Match(screen, @"\[(\d+)\] " + Regex.Escape(kind));
            Assert.True(m.Success, $"no {kind} on the screen:\n{screen}");
            return int.Parse(m.Groups[1].Value);
        }

        /// <summary>The Inco points the device recorded under the name.</summary>
        static int Points(PhoneHarness phone, string name)
        {
            // The point history lives in point_manage.db3 under the device's Documents folder.
            using var db = new SQLite.SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "point_manage.db3"));
            // This counts rows, not the sum of Point, so it gives the number of awards under the
            // name.
            return db.ExecuteScalar<int>("select count(*) from PointHistoryItem where PointName = ?", name);
        }
    }
}
