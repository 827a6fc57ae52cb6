/*
 * Runs three user jobs end to end through PhoneHarness: each test starts a server and a phone,
 * registers a new user, drives the app with text commands and asserts on the screen text the phone
 * prints back. Afterwards the tests check what was stored, either in the server's state.json or in
 * the SQLite databases under the device's Documents folder. OpenPatrol is the shared route into
 * the patrol page for the first two tests.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using SQLite;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>J22 patrol, J22b city activity, J24 Inco room, run through the phone.</summary>
    public class PatrolJobTests
    {

        /// <summary>Opens the patrol page from the home tab's floating button and closes the help it shows the first time.</summary>
        static string OpenPatrol(PhoneHarness phone)
        {
            phone.Send("tap \"防犯活動\"");
            // The first time the patrol page is opened, the help web page is shown over it;
            // waiting a second gives it time to appear.
            var help = phone.Send("wait 1");
            Assert.Contains("page: PatrolHelpWebviewPage", help);
            Assert.Contains("/html/patrol/patrol_help.html", help);
            var patrol = phone.Send("tap 1");
            Assert.Contains("page: PatrolPage", patrol);
            return patrol;
        }

        [Fact]
        public void J22_APatrolWalkedInChiyodaIsRecordedInMinutes()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();
            // Puts the device in 千代田区 before the patrol starts, which is why the stored record
            // later carries city code 101.
            phone.Send("gps 35.6940 139.7536");
            Assert.Contains("0時間00分", OpenPatrol(phone));

            phone.Send("tap \"パトロール開始\"");
            Assert.Contains("page: PatrolStartPopupPage", phone.Send("tap \"OK\""));
            // Gives the patrol time to start and to show its start-point marker before the device
            // moves.
            var walking = phone.Send("wait 4");
            Assert.Contains("パトロール中", walking);
            Assert.Contains("パトロール開始地点", walking);
            // Moving the device and then waiting 61 seconds makes the patrol last one minute, so
            // the end popup shows 0時間 1分 and awards 1 point.
            phone.Send("gps 35.6950 139.7546");
            phone.Send("wait 61");
            phone.Send("tap \"パトロール終了\"");
            var end = phone.Send("tap \"OK\"");

            Assert.Contains("page: PatrolEndPopupPage", end);
            Assert.Contains("パトロール時間 0時間 1分", end);
            Assert.Contains("1ポイント獲得しました", end);
            var page = phone.Send("tap \"とじる\"");
            Assert.Contains("0時間01分", page);
            Assert.Contains("パトロール開始", page);

            // The server keeps its patrols in state.json in its data folder; exactly one record is
            // expected, for the registered user 100001.
            var patrols = JsonNode.Parse(File.ReadAllText(Path.Combine(phone.ServerData, "state.json")))["Patrols"].AsArray();
            var record = Assert.Single(patrols);
            Assert.Equal("100001", (string)record["UserId"]);
            Assert.Equal(101, (int)record["CityCode"]);
            Assert.Equal(1, (int)record["Minutes"]);

            using var db = new SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "patrol_location.db3"));
            // The rows are read in Id order: the first location has Status 1 and the last has
            // Status 3, and every row belongs to one PatrolSession.
            var statuses = db.QueryScalars<int>("select Status from PatrolLocation order by Id");
            Assert.Equal(1, statuses.First());
            Assert.Equal(3, statuses.Last());
            Assert.Single(db.QueryScalars<string>("select distinct PatrolSession from PatrolLocation"));
        }
        [Fact]
        public void J22b_CityActivityRanksTheMunicipalitiesByTermInAListAndOnTheMap()
        {
            // Other users' patrols: two in 港区 today, three in 渋谷区 ten days ago.
            using var phone = PhoneHarness.Start(server =>
            {
                // Seeds state.json through prepareServer, before the server starts: two patrols in
                // city 103 today and three in city 113 ten days ago, all for user 100900.
                var patrols = new JsonArray();
                foreach (var (city, daysAgo) in new[] { (103, 0), (103, 0), (113, 10), (113, 10), (113, 10) })
                {
                    patrols.Add(new JsonObject { ["UserId"] = "100900", ["CityCode"] = city, ["Minutes"] = 30, ["Date"] = DateTime.Today.AddDays(-daysAgo) });
                }
                File.WriteAllText(Path.Combine(server, "state.json"), new JsonObject { ["Patrols"] = patrols }.ToJsonString());
            });
            phone.Register();
            OpenPatrol(phone);

            phone.Send("tap \"活動\"");
            var today = phone.Send("wait 1");
            Assert.Contains("page: CityActivityPage", today);
            // Today's ranking lists 8 rows and puts 港区 first with its two patrols; the monthly
            // term then puts 渋谷区 first with three.
            Assert.Matches(@"list: 8 rows\s+\[\d+\] row\s+label: 1\s+label: 港区\s+label: 2件の見守り活動", today);
            var month = phone.Send("tap \"今月\"");
            Assert.Matches(@"list: 8 rows\s+\[\d+\] row\s+label: 1\s+label: 渋谷区\s+label: 3件の見守り活動", month);

            var map = phone.Send("tap \"地図で表示\"");
            Assert.Matches(@"pin: 渋谷区 \(.*\) 3件の見守り活動", map);
            Assert.Matches(@"pin: 港区 \(.*\) 2件の見守り活動", map);
            // Splitting on the marker gives one more part than there are polygons, so eight
            // polygons are drawn, the same number as the list's rows.
            Assert.Equal(8, map.Split("polygon: ").Length - 1);
        }

        [Fact]
        public void J24_TheIncoPassesItsPromotionTestAndRisesARank()
        {
            using var phone = PhoneHarness.Start();
            phone.Register();
            // The points a user saves up over days of use.
            using (var db = new SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "IncoLevelDB.db3")))
            {
                // Sets Point on every IncoLevel row to 120, enough for the 100pt challenge with 20
                // left over.
                db.Execute("update IncoLevel set Point = ?", 120);
            }
            // Each quiz entry has its question text q, answer a and explanation e.
            var quiz = JsonNode.Parse(phone.Get("/json/inco_quiz_and_explanation.json")).AsArray();

            Assert.Contains("page: RankPopupPage", phone.Send("tap \"ic_inco_rank1\""));
            phone.Send("wait 1");
            // The room shows its loading view for half a second before the status.
            phone.Send("tap \"インコの部屋\"");
            var room = phone.Send("wait 1");
            Assert.Contains("page: IncoPage", room);
            Assert.Contains("巡査", room);
            Assert.Contains("120pt", room);
            phone.Send("tap \"inco_test\"");
            var question = phone.Send("tap \"100ptを使用して挑戦する\"");
            for (int i = 1; i <= 5; i++)
            {
                Assert.Contains($"第{i}問", question);
                // Finds the shown question by its text; Single fails the test if no entry or more
                // than one entry matches the screen.
                var asked = quiz.Single(q => question.Contains((string)q["q"]));
                // Taps the button that matches the entry's answer, so all five answers are
                // correct.
                var explanation = phone.Send((int)asked["a"] == 1 ? "tap \"inco_quiz_ok\"" : "tap \"inco_quiz_ng\"");
                Assert.Contains((string)asked["e"], explanation);
                question = phone.Send(i < 5 ? "tap \"次の問題へ\"" : "tap \"結果をみる\"");
            }

            Assert.Contains("成功!!", question);
            Assert.Contains("巡査長に昇任しました", question);
            phone.Send("tap 1");
            room = phone.Send("wait 1");
            Assert.Contains("巡査長", room);
            Assert.Contains("20pt", room);
            using (var db = new SQLiteConnection(Path.Combine(phone.DeviceData, "Documents", "IncoLevelDB.db3")))
            {
                // After the promotion, Level is 2 and Point is 20, which is 120 minus the 100pt
                // spent.
                Assert.Equal(2, db.ExecuteScalar<int>("select Level from IncoLevel"));
                Assert.Equal(20, db.ExecuteScalar<int>("select Point from IncoLevel"));
            }
        }
    }
}
