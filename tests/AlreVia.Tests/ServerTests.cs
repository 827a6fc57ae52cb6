using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using Xunit;

namespace AlreVia.Tests
{
    /// <summary>The rules the server stand-in keeps, through HTTP against the server run as a child process.</summary>
    public class ServerTests
    {
        [Fact]
        public void RegisteringDevicesGivesDistinctNumericIdsThatOutliveARestart()
        {
            var data = NewFolder();
            string first, second;
            using (var server = new Server(data))
            {
                first = server.Register("");
                second = server.Register("");
            }
            Assert.True(long.TryParse(first, out _) && long.TryParse(second, out _));
            Assert.NotEqual(first, second);

            using (var server = new Server(data))
            {
                Assert.Equal(first, Json(server.Get($"register/device?user_id={first}")).GetProperty("user_id").GetString());
                Assert.DoesNotContain(server.Register(""), new[] { first, second });
            }
        }

        [Fact]
        public void AMemberAddedByProfileGetsTheSendersCocoAndSeesItInTheEncryptedList()
        {
            using var server = new Server(NewFolder());
            var taro = server.Register("tokenA");
            var hana = server.Register("tokenB");
            server.Post("register/profile", $"{{\"user_id\":\"{taro}\",\"nick_name\":\"たろう\",\"avatar\":3,\"members\":[\"{hana}\"]}}");
            server.Post("register/profile", $"{{\"user_id\":\"{hana}\",\"nick_name\":\"はなこ\",\"avatar\":5,\"members\":null}}");

            Assert.Equal("OK", server.Post("register/member",
                $"{{\"user_id\":\"{hana}\",\"nick_name\":\"はなこ\",\"avatar\":5,\"send_type\":2,\"latitude\":35.66,\"longitude\":139.7,\"members\":[\"{taro}\"]}}"));

            var push = Json(server.Get("fcm/queue?token=tokenA")).EnumerateArray().Single().GetProperty("data");
            Assert.Equal("member_push", push.GetProperty("type").GetString());
            Assert.Equal("2", push.GetProperty("message_type").GetString());
            Assert.Equal("はなこさんが「ついたよ」を発信しました。", push.GetProperty("message").GetString());
            Assert.Empty(Json(server.Get("fcm/queue?token=tokenA")).EnumerateArray());
            Assert.Empty(Json(server.Get("fcm/queue?token=tokenB")).EnumerateArray());

            var member = Json(Security.Decrypt(server.Get($"register/member?user_id={taro}"))).EnumerateArray().Single();
            Assert.Equal(hana, member.GetProperty("id").GetString());
            Assert.Equal(1, member.GetProperty("is_location").GetInt32());
            Assert.Equal(35.66, member.GetProperty("latitude").GetDouble());
            Assert.Equal(taro, Json(Security.Decrypt(server.Get($"register/member?user_id={hana}"))).EnumerateArray().Single().GetProperty("id").GetString());
        }

        [Fact]
        public void PatrolsAddUpByUserAndMunicipalityAndRank()
        {
            using var server = new Server(NewFolder());
            var taro = server.Register("");
            var hana = server.Register("");
            server.Post("summary/patrol", $"{{\"user_id\":\"{taro}\",\"city_code\":\"101\",\"point\":\"20\"}}");
            server.Post("summary/patrol", $"{{\"user_id\":\"{hana}\",\"city_code\":\"113\",\"point\":\"30\"}}");
            var summary = Json(server.Post("summary/patrol", $"{{\"user_id\":\"{taro}\",\"city_code\":\"101\",\"point\":\"15\"}}"));

            Assert.Equal(35, summary.GetProperty("total").GetInt32());
            Assert.Equal(1, summary.GetProperty("daily_rank").GetInt32());
            var cities = summary.GetProperty("rank").EnumerateArray().ToDictionary(c => c.GetProperty("city_code").GetInt32());
            Assert.Equal((2, 1), (cities[101].GetProperty("daily").GetInt32(), cities[101].GetProperty("daily_rank").GetInt32()));
            Assert.Equal((1, 2), (cities[113].GetProperty("total").GetInt32(), cities[113].GetProperty("total_rank").GetInt32()));
            Assert.Equal(3, cities[102].GetProperty("total_rank").GetInt32());

            var other = Json(server.Get($"summary/patrol?user_id={hana}"));
            Assert.Equal((30, 2), (other.GetProperty("weekly").GetInt32(), other.GetProperty("weekly_rank").GetInt32()));
            Assert.Equal(0, Json(server.Get($"summary/patrol?user_id={server.Register("")}")).GetProperty("total_rank").GetInt32());
        }

        private static JsonElement Json(string text) => JsonDocument.Parse(text).RootElement;

        private static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "server-test-" + Guid.NewGuid().ToString("N"))).FullName;

        /// <summary>stubs/Server, built, on a free loopback port with its own data folder.</summary>
        private sealed class Server : IDisposable
        {
            private readonly Process process;
            private readonly HttpClient http = new HttpClient();

            public Server(string data)
            {
                var root = AppContext.BaseDirectory;
                while (!File.Exists(Path.Combine(root, "AlreVia.sln")))
                {
                    root = Path.GetDirectoryName(root);
                }
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                http.BaseAddress = new Uri($"http://127.0.0.1:{port}/");
                process = Process.Start(new ProcessStartInfo("dotnet", $"run --project stubs/Server --no-build -- --urls {http.BaseAddress} --data \"{data}\"")
                {
                    WorkingDirectory = root,
                    RedirectStandardOutput = true,
                });
                for (var until = DateTime.Now.AddSeconds(60); !Answers(); Thread.Sleep(200))
                {
                    Assert.True(DateTime.Now < until && !process.HasExited, "the server did not start");
                }
            }

            private bool Answers()
            {
                try
                {
                    return http.GetAsync("json/app.json").Result.IsSuccessStatusCode;
                }
                catch (AggregateException)
                {
                    return false;
                }
            }

            public string Get(string path) => http.GetStringAsync(path).Result;

            public string Post(string path, string json) =>
                http.PostAsync(path, new StringContent(json, Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;

            /// <summary>Registers a new device as ResourceUpdatePage does, then sets its token as ChangeDeviceToken does; answers the id.</summary>
            public string Register(string token)
            {
                var settings = "\"lang\":\"ja\",\"os\":2,\"user_agent\":\"UA\",\"app_version\":\"1.0\",\"push_enable\":1,\"push_city_codes\":[101]";
                var id = Json(Post("register/device", $"{{\"user_id\":\"\",\"device_token\":\"\",{settings}}}")).GetProperty("user_id").GetString();
                Post("register/device", $"{{\"user_id\":\"{id}\",\"device_token\":\"{token}\",{settings}}}");
                return id;
            }

            public void Dispose()
            {
                process.Kill(true);
                process.WaitForExit();
                http.Dispose();
            }
        }
    }
}
