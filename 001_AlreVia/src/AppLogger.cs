/*
 * Sends usage logs to a remote endpoint as fire-and-forget HTTP GET requests. The user id, the
 * function name and each parameter each become one path segment after the base URL, e.g.
 * Write("Login", ["a","b"]) requests LOG_URL/{user id}/Login/a/b. Nothing is sent when there is no
 * user id. Parameters are appended as given. Requests use a 2-second timeout, and any failure is
 * ignored.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using AlreVia.Config;

namespace AlreVia
{
    public class AppLogger
    {
        public static string LOG_URL = "https://app.logservice.example/applog";          // 本番用

        private static string APPEND_FORMAT = "/{0}";
        private const int TIME_OUT = 2;

        public void Write(string funcName, List<string> parameters = null)
        {
            if (string.IsNullOrEmpty(UserSettings.USER_ID))
                return;

            StringBuilder url = new StringBuilder(256);
            url.Append(LOG_URL);
            url.AppendFormat(APPEND_FORMAT, UserSettings.USER_ID);
            url.AppendFormat(APPEND_FORMAT, funcName);

            if(parameters != null)
                foreach (string parameter in parameters)
                    url.AppendFormat(APPEND_FORMAT, parameter);

            // Runs off the caller's thread and is not awaited, so logging never blocks the caller
            // or reports errors.
            Task.Run(async () =>
            {
                try
                {
                    using (var httpClient = new HttpClient())
                    {
                        httpClient.Timeout = TimeSpan.FromSeconds(TIME_OUT);
                        httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);
                        await httpClient.GetAsync(url.ToString());
                    }
                }
                catch (Exception) { }
            });
        }
    }
}
