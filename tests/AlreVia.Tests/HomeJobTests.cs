/*
 * Checks what a user registered for 千代田区 sees on the home tab and what each element opens there.
 * The phone is driven by PhoneHarness text commands. Where the expected values depend on served
 * data, such as channel order, tweet count or today's fraud calls, the test reads the server's own
 * JSON and compares. Between cuts the screen text between two markers, and Ticker narrows that to
 * the news ticker. Number finds the bracketed index of a tappable line below a heading, so that it
 * can be sent back in a tap. Points counts the rows in the device's point history.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>
    /// J11–J18: the home tab's channels, its top view and what opens from it, as a user
    /// registered for 千代田区 sees them.
    /// </summary>
    public class HomeJobTests
    {
        [Fact]
        public void J11_HomeShowsTheChannelsAndSwitchesToTheOneTapped()
        {
            // Yesterday (in Japan) the user reached the day's 100 points; today's first point still counts.
            using var phone = PhoneHarness.Start(prepareDevice: device =>
            {
                // The preference file is written before the app starts, so the app reads it on its
                // first launch.
                Directory.CreateDirectory(Path.Combine(device, "shared_prefs"));
                // The stored value is yesterday's date in Japan (UTC plus 9 hours, not the test
                // machine's zone) followed directly by 100, which marks that day's cap as reached.
                // At 20:00 UTC, for example, Japan is already on the next day.
                File.WriteAllText(Path.Combine(device, "shared_prefs", "titanium.xml"),
                    $"<map><string name=\"INCO_MANAGE_MAXDATEPOINT\">{DateTime.UtcNow.AddHours(9).AddDays(-1):yyyyMMdd}100</string></map>");
            });
            // Registration runs after the device is prepared, because Start was called without it.
            phone.Register();

            // The expected channel names are those in the served contents.json, ordered by rank.
            var channels = JsonNode.Parse(phone.Get("/json/contents.json")).AsArray().OrderBy(c => (int)c["rank"]).Select(c => (string)c["name"]);
            // The home buttons must be トップ followed by the channels in rank order. The regex takes
            // the label that follows each HomePageButton across the line break.
            Assert.Equal(new[] { "トップ" }.Concat(channels), Regex.Matches(phone.Screen, @"HomePageButton\s+label: (\S+)").Select(m => m.Groups[1].Value));
            // The carousel starts on the top view, the first of seven pages.
            Assert.Contains("carousel: 1/7", phone.Screen);

            var screen = phone.Send("tap \"サイバー\"");

            Assert.Contains("carousel: 4/7", screen);
            Assert.Contains("インターネットを安全に使うための情報をお届けします。", screen);
            // Opening a channel view logs its path in the server's applog.txt.
            Assert.Contains("/CybersecurityView", File.ReadAllText(Path.Combine(phone.ServerData, "applog.txt")));
            // Exactly one point is recorded for the view, because the reached cap belongs to
            // yesterday and does not block today's first point.
            Assert.Equal(1, Points(phone, "AlreVia.Pages.Home.CybersecurityView"));
            using var history = new SQLite.SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "point_manage.db3"));
            using var inco = new SQLite.SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "IncoLevelDB.db3"));
            // The level table's Point must equal the sum of all history points, so the two
            // databases are kept in step.
            Assert.Equal(history.ExecuteScalar<int>("select sum(Point) from PointHistoryItem"), inco.ExecuteScalar<int>("select Point from IncoLevel"));
        }

        [Fact]
        public void J12_TopViewShowsTheDayRankAlertsAndTheUsersAreaNews()
        {
            using var phone = PhoneHarness.StartRegistered();
            var screen = phone.Screen;

            // The day of the month followed by 日, for example 5日 on the fifth, and the weekday
            // written in ja-JP form.
            Assert.Contains("label: " + DateTime.Now.ToString("d日"), screen);
            Assert.Contains("label: " + DateTime.Now.ToString("dddd", new System.Globalization.CultureInfo("ja-JP")), screen);
            Assert.Contains("label: 巡査", screen);
            Assert.Contains("丸の内一丁目で強盗が発生しました。", screen);
            // The mail section runs from its heading to the fraud-call heading. It holds two
            // cells, both for the user's area, so no 新宿 mail appears.
            var mail = Between(screen, "最新のメール情報", "最新のアポ電情報");
            Assert.Equal(2, Regex.Matches(mail, "MailCell").Count);
            Assert.DoesNotContain("新宿", mail);
            // Each section is bounded by the next heading, or by FloatButton for the last one, so
            // that cells are counted per section.
            Assert.Equal(3, Regex.Matches(Between(screen, "X(旧Twitter)", "label: お知らせ"), "TweetCell").Count);
            Assert.Equal(3, Regex.Matches(Between(screen, "label: お知らせ", "FloatButton"), "AnnounceCell").Count);

            // An empty after makes the search start at the first line, so this taps the first
            // numbered element whose line holds the rank label.
            Assert.Contains("page: RankPopupPage", phone.Send("tap " + Number(screen, "", "label: 巡査")));
            Assert.Contains("page: HomePage", phone.Send("back"));
            // Tapping the alert text opens its mail on a PushMapPage titled with the incident.
            Assert.Contains("page: PushMapPage \"千代田区丸の内一丁目における強盗事件の発生(強盗)\"", phone.Send("tap \"丸の内一丁目で強盗が発生しました。\""));
        }

        [Fact]
        public void J13_MailListShowsTheUsersAreaThenAllTokyoAndOpensAMail()
        {
            using var phone = PhoneHarness.StartRegistered();

            // Several もっと見る links exist, and the heading picks the one below the mail section.
            var screen = phone.Send("tap " + Number(phone.Screen, "最新のメール情報", "もっと見る"));
            Assert.Contains("page: MailPage \"メールけいしちょう\"", screen);
            Assert.Contains("list: 2 rows", screen);
            Assert.DoesNotContain("新宿", screen);

            // 都内全域 switches the carousel to its second page, which adds mail from outside the
            // user's area.
            screen = phone.Send("tap \"都内全域\"");
            Assert.Contains("carousel: 2/2", screen);
            Assert.Contains("新宿", screen);

            Assert.Contains("page: PushMapPage \"新宿区", phone.Send("select 5 新宿"));
            // One point row is recorded under Mail after the mail is opened.
            Assert.Equal(1, Points(phone, "Mail"));
        }

        [Fact]
        public void J14_NewsTickerRotatesThroughTheLatestItemsAndOpensTheOneShown()
        {
            using var phone = PhoneHarness.StartRegistered();
            // The four items are listed in the order the ticker is expected to rotate through
            // them.
            string[] order = { "年末年始の防犯対策", "神田神保町一丁目の路上で", "千代田区内の住宅に、警察官を名乗る者から", "夜道ではながら歩きをやめ" };

            var seen = new System.Collections.Generic.List<int>();
            // The loop waits at most 30 seconds and stops early once all four items have been
            // seen.
            for (int i = 0; i < 30 && seen.Distinct().Count() < order.Length; i++)
            {
                // This gives the index of the first item found in the ticker text, or -1 when none
                // is shown.
                var shown = Array.FindIndex(order, o => Ticker(phone.Screen).Contains(o));
                // An index is recorded only when it differs from the last one recorded, so an item
                // that stays on screen for several seconds counts once.
                if (shown >= 0 && (seen.Count == 0 || seen[seen.Count - 1] != shown)) seen.Add(shown);
                phone.Send("wait 1");
            }
            Assert.True(seen.Count >= 4, "the ticker showed " + string.Join(", ", seen));
            // Each change must step to the next item, wrapping at the end. For example, index 3
            // must be followed by 0, because (3 + 1) % 4 is 0.
            for (int i = 1; i < seen.Count; i++) Assert.Equal((seen[i - 1] + 1) % order.Length, seen[i]);

            // The test waits up to 20 seconds for the second item before tapping the ticker.
            for (int i = 0; i < 20 && !Ticker(phone.Screen).Contains(order[1]); i++) phone.Send("wait 1");
            var screen = phone.Send("tap " + Number(phone.Screen, "", "NewsView"));
            // The ticker may move on to the fraud call just as it is tapped.
            Assert.Matches("page: PushMapPage \"千代田区(神田神保町一丁目における子ども|神田神保町一丁目における特殊詐欺)", screen);
        }

        [Fact]
        public void J15_TelopShowsTheServersTelopAndOpensItsPage()
        {
            using var phone = PhoneHarness.StartRegistered();

            // Tapping the telop hands its notice URL to the browser and records one Announce
            // point.
            var screen = phone.Send("tap \"【特殊詐欺に注意】還付金の手続きでATMに行くことはありません。\"");

            Assert.Contains("handed to another app: browser: " + phone.Server + "/action/alrevia/notice/2", screen);
            Assert.Equal(1, Points(phone, "Announce"));
        }

        [Fact]
        public void J16_FraudMapShowsTodaysFraudCallsAndOpensOne()
        {
            using var phone = PhoneHarness.StartRegistered();
            // Today's fraud calls are the served entries whose registration date is today's local
            // date.
            var today = JsonNode.Parse(phone.Get("/json/incident/full_3.json")).AsArray()
                .Where(i => DateTime.Parse((string)i["registration"]).Date == DateTime.Now.Date).Select(i => (string)i["name"]).ToList();

            var screen = phone.Send("tap \"地図で見る\"");

            Assert.Contains("page: ApodenMap \"最新のアポ電情報マップ\"", screen);
            Assert.Contains("本日のアポ電情報 表示中", screen);
            // Before 1 a.m. no fraud call of the served list is from today.
            Assert.Equal(today.Count > 0, screen.Contains("polygon:"));
            if (today.Count > 0)
            {
                // The first polygon below the map line is tapped. Its dialog must name one of
                // today's entries.
                screen = phone.Send("tap " + Number(screen, "map:", "polygon:"));
                Assert.Contains("page: MapMailDialogPage", screen);
                Assert.Contains(today, name => screen.Contains("label: " + name));
            }
        }

        [Fact]
        public void J17_TweetListReadsEveryPageAndOpensATweet()
        {
            using var phone = PhoneHarness.StartRegistered();

            // The もっと見る link below the X heading opens the tweet list.
            var screen = phone.Send("tap " + Number(phone.Screen, "X(旧Twitter)", "もっと見る"));

            Assert.Contains("page: TwitterPage \"@example_prevention\"", screen);
            // The row count must equal tweetCount from the served index, so every page of tweets
            // must have been read.
            Assert.Contains("list: " + (int)JsonNode.Parse(phone.Get("/tweets/index.json"))["tweetCount"] + " rows", screen);
            // The oldest tweet is on page 00/00/00, read when the list scrolls to its end.
            screen = phone.Send("tap " + Number(screen, "", "【ひったくり発生】"));
            // Tapping the oldest tweet hands its status URL to the launcher.
            Assert.Contains("handed to another app: launcher: https://twitter.com/example_police/status/1860000000000000000", screen);
        }

        [Fact]
        public void J18_AnnouncementsOpenByTheirLinkType()
        {
            using var phone = PhoneHarness.StartRegistered();

            // The もっと見る link below the お知らせ label opens the full announcement list.
            var screen = phone.Send("tap " + Number(phone.Screen, "label: お知らせ", "もっと見る"));
            Assert.Contains("page: AnnouncePage \"お知らせ\"", screen);
            Assert.Contains("list: 3 rows", screen);

            // Three rows with three link types are opened in turn: a notice goes to the browser,
            // an outside link goes to the launcher, and a PDF is downloaded and opened as
            // application/pdf.
            Assert.Contains("handed to another app: browser: " + phone.Server + "/action/alrevia/notice/3", phone.Send("select 1 年末年始の防犯対策"));
            Assert.Contains("handed to another app: launcher: https://www.example.jp/bouhan/app/", phone.Send("select 1 防犯アプリの使い方"));
            Assert.Contains("特殊詐欺被害防止チラシ.pdf typ=application/pdf", phone.Send("select 1 特殊詐欺被害防止チラシ"));
            // Single requires that exactly one copy was saved under the device data.
            var pdf = Directory.GetFiles(phone.DeviceData, "特殊詐欺被害防止チラシ.pdf", SearchOption.AllDirectories).Single();
            // The %PDF header shows that the saved file holds real PDF content, not an error page.
            Assert.StartsWith("%PDF", File.ReadAllText(pdf));
            // Three announcements were opened, yet exactly one Announce point row is recorded.
            Assert.Equal(1, Points(phone, "Announce"));
        }


        /// <summary>The number of the first tappable thing whose text has <paramref name="text"/>, below the line that has <paramref name="after"/>.</summary>
        static int Number(string screen, string after, string text)
        {
            var lines = screen.Split('\n');
            string number = null;
            for (int i = Math.Max(0, Array.FindIndex(lines, l => l.Contains(after))); i < lines.Length; i++)
            {
                // The latest bracketed number is remembered, so text on an unnumbered line below
                // an element belongs to it. For example, a line "[7] Cell" followed by a line with
                // the text returns 7.
                var m = Regex.Match(lines[i], @"^\s*\[(\d+)\]");
                if (m.Success) number = m.Groups[1].Value;
                // A line holding the text before any number has been seen is passed over.
                if (number != null && lines[i].Contains(text)) return int.Parse(number);
            }
            throw new Xunit.Sdk.XunitException($"no \"{text}\" below \"{after}\" on the screen:\n{screen}");
        }

        /// <summary>The part of the screen between the first line with <paramref name="from"/> and the next with <paramref name="to"/>.</summary>
        static string Between(string screen, string from, string to)
        {
            var start = screen.IndexOf(from, StringComparison.Ordinal);
            Assert.True(start >= 0, $"no \"{from}\" on the screen:\n{screen}");
            // The search for to starts after the from marker. When to is missing, the rest of the
            // screen is returned.
            var end = screen.IndexOf(to, start + from.Length, StringComparison.Ordinal);
            return end < 0 ? screen.Substring(start) : screen.Substring(start, end - start);
        }

        /// <summary>What the news ticker on the top view shows.</summary>
        static string Ticker(string screen) => Between(screen, "NewsView", "map:");

        /// <summary>The Inco points the device recorded under <paramref name="name"/>.</summary>
        static int Points(PhoneHarness phone, string name)
        {
            // This counts the rows under the name in the device's point_manage.db3, not the points
            // they carry.
            using var db = new SQLite.SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "point_manage.db3"));
            return db.ExecuteScalar<int>("select count(*) from PointHistoryItem where PointName = ?", name);
        }
    }
}
