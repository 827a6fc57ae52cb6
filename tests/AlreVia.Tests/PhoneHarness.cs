using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

namespace AlreVia.Tests
{
    /// <summary>
    /// A user's session for job tests: the stand-in server on a free loopback port with its own data
    /// folder, and a phone with a fresh data folder, both run as child processes (Xamarin.Forms keeps
    /// static state, so the app never runs inside the test process).
    /// <code>
    /// using var phone = PhoneHarness.Start();
    /// Assert.Contains("page: WelcomePage1", phone.Screen);
    /// var screen = phone.Send("tap \"次へ\"");
    /// </code>
    /// </summary>
    public sealed class PhoneHarness : IDisposable
    {
        /// <summary>Longest wait for one screen (the phone's first one includes starting the app).</summary>
        public static TimeSpan Timeout = TimeSpan.FromSeconds(90);

        /// <summary>The server's address, e.g. http://127.0.0.1:41234.</summary>
        public string Server { get; private set; }
        /// <summary>The server's data folder.</summary>
        public string ServerData { get; private set; }
        /// <summary>The device's storage (the phone's --data).</summary>
        public string DeviceData { get; private set; }
        /// <summary>The screen printed after the last command (or after start).</summary>
        public string Screen { get; private set; }
        /// <summary>What the phone wrote to its log (standard error) so far.</summary>
        public string Log => log.ToString();

        readonly StringBuilder log = new StringBuilder();
        readonly StringBuilder output = new StringBuilder();
        readonly HttpClient http = new HttpClient();
        Process server, phone;
        bool ended;
        string root;

        /// <summary>
        /// Starts the server and then the phone. <paramref name="prepareServer"/> gets the server's
        /// data folder before the server starts, to put files there (see the server's README);
        /// <paramref name="prepareDevice"/> the device's storage before the phone starts (e.g. contacts.json).
        /// </summary>
        public static PhoneHarness Start(Action<string> prepareServer = null, Action<string> prepareDevice = null)
        {
            var harness = new PhoneHarness();
            try
            {
                harness.StartServer(prepareServer);
                prepareDevice?.Invoke(harness.DeviceData);
                harness.StartPhone();
                return harness;
            }
            catch
            {
                harness.Dispose();
                throw;
            }
        }

        /// <summary>
        /// Starts another phone, with a fresh data folder of its own, against this harness's server (for jobs between
        /// two users). Dispose it before this harness, which owns the server.
        /// </summary>
        public PhoneHarness AddPhone()
        {
            var other = new PhoneHarness { Server = Server, ServerData = ServerData };
            other.DeviceData = Directory.CreateDirectory(Path.Combine(root, "device" + Guid.NewGuid().ToString("N").Substring(0, 4))).FullName;
            try
            {
                other.StartPhone();
                return other;
            }
            catch
            {
                other.Dispose();
                throw;
            }
        }

        /// <summary>
        /// For <see cref="Start"/>'s prepareServer: lays a changed copy of the published JSON file at <paramref name="path"/>
        /// under www (e.g. "json/app.json") over it in the server's data folder.
        /// </summary>
        public static void ServeChanged(string serverData, string path, Action<JsonNode> change)
        {
            var json = JsonNode.Parse(File.ReadAllText(Path.Combine(RepositoryRoot(), "stubs", "Server", "www", path)));
            change(json);
            var file = Path.Combine(serverData, "www", path);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, json.ToJsonString());
        }

        /// <summary>Starts a phone, as <see cref="Start"/>, on which a new user has registered and reached the home tab.</summary>
        public static PhoneHarness StartRegistered(Action<string> prepareServer = null)
        {
            var harness = Start(prepareServer);
            try
            {
                harness.Register();
                return harness;
            }
            catch
            {
                harness.Dispose();
                throw;
            }
        }

        /// <summary>A new user registers for 千代田区 through the welcome pages and reaches the home tab.</summary>
        public void Register()
        {
            Send("tap \"次へ\"");
            Send("toggle 3");
            Send("tap \"次へ\"");
            Send("pick 1 東京都");
            Send("pick 2 1990年");
            Send("pick 3 女性");
            Send("tap \"はじめる\"");
            Xunit.Assert.Contains("page: HomePage", Send("wait 2"));
        }

        /// <summary>Sends one command line and returns the screen the phone prints after it.</summary>
        public string Send(string command)
        {
            phone.StandardInput.WriteLine(command);
            phone.StandardInput.Flush();
            return Screen = ReadScreen(command);
        }

        /// <summary>Quits the phone and starts it again on the same storage: the app's next start.</summary>
        public void Restart()
        {
            phone.StandardInput.WriteLine("quit");
            phone.StandardInput.Flush();
            phone.WaitForExit();
            phone.Dispose();
            lock (output)
            {
                while (!ended) Monitor.Wait(output);
                output.Clear();
                ended = false;
            }
            StartPhone();
        }

        /// <summary>GET on the server (e.g. "/json/app.json"); the body, or throws on a non-2xx status.</summary>
        public string Get(string path)
        {
            return http.GetStringAsync(Server + path).GetAwaiter().GetResult();
        }

        /// <summary>Form POST on the server; the body.</summary>
        public string Post(string path, params (string Key, string Value)[] form)
        {
            var content = new FormUrlEncodedContent(Array.ConvertAll(form, f => new System.Collections.Generic.KeyValuePair<string, string>(f.Key, f.Value)));
            var response = http.PostAsync(Server + path, content).GetAwaiter().GetResult();
            return response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
        }

        void StartServer(Action<string> prepareServer)
        {
            root = Path.Combine(Path.GetTempPath(), "alrevia-job-" + Guid.NewGuid().ToString("N").Substring(0, 8));
            ServerData = Directory.CreateDirectory(Path.Combine(root, "server")).FullName;
            DeviceData = Directory.CreateDirectory(Path.Combine(root, "device")).FullName;
            prepareServer?.Invoke(ServerData);

            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            Server = "http://127.0.0.1:" + port;

            server = Run("stubs/Server", $"--urls {Server} --data \"{ServerData}\"", null);
            var until = DateTime.Now + Timeout;
            while (true)
            {
                try
                {
                    http.GetAsync(Server + "/").GetAwaiter().GetResult();
                    return;
                }
                catch (HttpRequestException) when (DateTime.Now < until && !server.HasExited)
                {
                    Thread.Sleep(200);
                }
                catch (HttpRequestException e)
                {
                    throw new InvalidOperationException("The server did not start.\n" + Log, e);
                }
            }
        }

        void StartPhone()
        {
            phone = Run("stubs/Phone", $"--server {Server} --data \"{DeviceData}\"", output);
            Screen = ReadScreen("(start)");
        }

        Process Run(string project, string arguments, StringBuilder stdout)
        {
#if DEBUG
            const string configuration = "Debug";
#else
            const string configuration = "Release";
#endif
            var info = new ProcessStartInfo("dotnet", $"run --project {project} --no-build -c {configuration} -- {arguments}")
            {
                WorkingDirectory = RepositoryRoot(),
                RedirectStandardInput = stdout != null,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
                StandardOutputEncoding = Encoding.UTF8,
                StandardErrorEncoding = Encoding.UTF8,
            };
            var process = new Process { StartInfo = info };
            var name = Path.GetFileName(project);
            process.ErrorDataReceived += (s, e) => { lock (log) log.Append(name).Append(": ").AppendLine(e.Data); };
            if (stdout == null)
            {
                process.OutputDataReceived += (s, e) => { lock (log) log.Append(name).Append(": ").AppendLine(e.Data); };
            }
            process.Start();
            process.BeginErrorReadLine();
            if (stdout == null)
            {
                process.BeginOutputReadLine();
            }
            else
            {
                // The phone ends each screen with a prompt that has no line end, so take what the pipe has as it comes
                // (a StreamReader's Read waits for more when a pipe read fills its buffer, holding back a screen's end).
                var reader = process.StandardOutput.BaseStream;
                new Thread(() =>
                {
                    var decoder = Encoding.UTF8.GetDecoder();
                    var bytes = new byte[4096];
                    var buffer = new char[Encoding.UTF8.GetMaxCharCount(bytes.Length)];
                    int n;
                    while ((n = reader.Read(bytes, 0, bytes.Length)) > 0)
                    {
                        var count = decoder.GetChars(bytes, 0, n, buffer, 0);
                        lock (stdout)
                        {
                            stdout.Append(buffer, 0, count);
                            Monitor.PulseAll(stdout);
                        }
                    }
                    lock (stdout)
                    {
                        ended = true;
                        Monitor.PulseAll(stdout);
                    }
                }) { IsBackground = true }.Start();
            }
            return process;
        }

        /// <summary>Waits for the prompt ("\n> ") that ends a screen, and takes the screen before it.</summary>
        string ReadScreen(string command)
        {
            var until = DateTime.Now + Timeout;
            lock (output)
            {
                while (true)
                {
                    var text = output.ToString();
                    var end = text.IndexOf("\n> ", StringComparison.Ordinal);
                    if (end >= 0)
                    {
                        output.Remove(0, end + 3);
                        return text.Substring(0, end + 1);
                    }
                    if (ended)
                    {
                        throw new InvalidOperationException($"The phone stopped after `{command}`.\n{text}\n{Log}");
                    }
                    var left = until - DateTime.Now;
                    if (left <= TimeSpan.Zero)
                    {
                        throw new TimeoutException($"No screen after `{command}`.\n{text}\n{Log}");
                    }
                    Monitor.Wait(output, left);
                }
            }
        }

        /// <summary>The folder of AlreVia.sln, above the test's output folder.</summary>
        public static string RepositoryRoot()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (File.Exists(Path.Combine(dir.FullName, "AlreVia.sln"))) return dir.FullName;
            }
            throw new DirectoryNotFoundException("AlreVia.sln not found above " + AppContext.BaseDirectory);
        }

        public void Dispose()
        {
            foreach (var process in new[] { phone, server })
            {
                if (process == null) continue;
                try
                {
                    if (!process.HasExited)
                    {
                        if (process == phone)
                        {
                            process.StandardInput.WriteLine("quit");
                            process.StandardInput.Flush();
                            process.WaitForExit(5000);
                        }
                        if (!process.HasExited) process.Kill(true);
                    }
                    process.WaitForExit();
                }
                catch (Exception) { }
                process.Dispose();
            }
            http.Dispose();
            try { if (root != null) Directory.Delete(root, true); } catch (IOException) { } catch (UnauthorizedAccessException) { }
        }
    }
}
