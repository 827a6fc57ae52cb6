/*
 * Static HTTP helper that builds service URLs from fixed base addresses and sends GET and POST
 * requests, returning response bodies as strings. The form-posting methods and the dictionary GET
 * first add id and appv entries, and the POSTs also add lang, whenever the caller has not supplied
 * them; values come from UserSettings and RequestVersion. Each send creates its own HttpClient
 * with the device user agent and a 5-second timeout (GetSync can take another). Most methods catch
 * failures and return a sentinel string instead of throwing: "false", or "error"/"404" from the
 * JSON post. CheckResponse and DeserializeObject recognise the "false" and "error" sentinels.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Text;
using System.Net.Http.Headers;

using Newtonsoft.Json;

using AlreVia.Config;

namespace AlreVia.Http {
    /// <summary>
    /// ウェブリクエスト通信Webクラス
    /// </summary>
    public static class WebRequest {

        /// <summary>
        /// Returned by most senders on any failure, and it is the same text CheckResponse rejects,
        /// so a server that answers literally false looks like a failed call.
        /// </summary>
        public static string RESPONSE_NG = "false";
        /// <summary>
        /// Returned only by the JSON PostAsync, on failures other than 404; CheckResponse rejects
        /// any body containing this word.
        /// </summary>
        public static string RESPONSE_ERROR = "error";

        /// <summary>
        /// Returned only by the JSON PostAsync when the caught exception's message starts with
        /// "404".
        /// </summary>
        public static string RESPONSE_404 = "404";
        public static string RESPONSE_SUCCESS = "200";

        /// <summary>
        /// Host part of ALREVIA_URL, e.g. "app.service.example".
        /// </summary>
        public static string HOST_NAME {
            get {
                // Parsed from ALREVIA_URL on each read, so it follows any later assignment to that
                // field.
                return new Uri(ALREVIA_URL).Host;
            }
        }
        /// <summary>
        /// リクエストのバージョン
        /// </summary>
        private const string RequestVersion = "3";

        /// <summary>
        /// アクションURL
        /// </summary>
        public static string ACTION_URL = "https://action.service.example";

        /// <summary>
        /// アクション管理URL
        /// </summary>
        public static string ACTION_ADMIN_URL = "https://actionadmin.service.example";

        /// <summary>
        /// AlreViaURL
        /// </summary>
        public static string ALREVIA_URL = "https://app.service.example";

        /// <summary>
        /// AlreViaメンバー登録URL
        /// </summary>
        public static string MEMBER_REGISTER = string.Format("{0}/register/member?request_type=join&key=", ALREVIA_URL);

        /// <summary>
        /// インストール案内URL
        /// </summary>
        public static string INSTALL_URL = "https://app.service.example/html/install/index.html";

        /// <summary>
        /// postの時のタイムアウト
        /// </summary>
        private const int TIME_OUT = 5;
        
        /// <summary>
        /// AlreViaアクセスURL
        /// </summary>
        public static string ALREVIA_ACEERATOR_URL = string.Format("{0}/cdn", ALREVIA_URL);

        #region <Helper>

        /// <summary>
        ///  JSONでデシリアライズする
        /// </summary>
        /// <returns>処理結果</returns>
        /// <param name="value">レスポンス</param>
        public static bool DeserializeObject<T>(string value, out T data) {
            // CheckResponse runs first, so a sentinel or error body yields false and default(T)
            // without reaching Json.NET. Malformed JSON throws inside the try and ends the same
            // way; e.g. "false" and a body containing "Error" anywhere both return false.
            try {
                if (CheckResponse(value)) {
                    data = JsonConvert.DeserializeObject<T>(value);
                    return true;
                }
                data = default(T);
                return false;

            } catch (Exception) {
                data = default(T);
                return false;
            }
        }

        /// <summary>
        /// レスポンスをチェック
        /// 失敗のパターンをチェック
        /// </summary>
        /// <returns>失敗かどうかを判定</returns>
        /// <param name="response">Response.</param>
        public static bool CheckResponse(string response) {

            // Returns true when the body is usable. Null and empty fail, as does an exact "false"
            // in any letter case, such as "FALSE", and any text containing "error" in any case;
            // "404" and "200" pass.
            if (string.IsNullOrEmpty(response)) {
                return false;
            }

            if (response.ToLower().Equals("false")) {
                return false;
            }

            if (response.ToLower().Contains("error")) {
                return false;
            }

            return true;
        }

        /// <summary>
        /// URLを取得
        /// </summary>
        /// <returns>The URL.</returns>
        /// <param name="path">Path.</param>
        /// <param name="timestamp">true→時刻つきにする.</param>
        public static string GetUrl(string path, bool timestamp = false) {
            // もし先頭に'/'があったら消す
            path = path.Substring(0, 1).Equals("/") ? path.Remove(0, 1) : path;

            // Once a single leading slash is dropped, the path joins ALREVIA_URL with one slash. A
            // path like "//a" keeps one slash, and an empty or null path throws in the Substring
            // call above.
            var url = string.Format("{0}/{1}", ALREVIA_URL, path);
            if (timestamp) {
                // The tm value uses hh, the 12-hour clock, so it changes every minute but repeats
                // twelve hours apart. The "?" assumes the path carries no query string of its own.
                url = string.Format("{0}?tm={1}", url, DateTime.Now.ToString("yyyyMMddhhmm"));
            }

            return url;
        }

        /// <summary>
        /// AlreViaアクセスURLを取得
        /// YYYYMMDDで毎日変わる
        /// </summary>
        /// <returns>The aceeler URL.</returns>
        /// <param name="path">Path.</param>
        /// <param name="timestamp">If set to <c>true</c> timestamp.</param>
        public static string GetAcceselUrl(string path, bool timestamp = false) {
            // もし先頭に'/'があったら消す
            path = path.Substring(0, 1).Equals("/") ? path.Remove(0, 1) : path;

            // ALREVIA_ACEERATOR_URL was built from ALREVIA_URL when the class initialised, so
            // later changes to ALREVIA_URL do not reach it. The yyyyMMdd stamp keeps the URL the
            // same for a whole day.
            string url = string.Format("{0}/{1}", ALREVIA_ACEERATOR_URL, path);
            if (timestamp) {
                url = string.Format("{0}?tm={1}", url, DateTime.Now.ToString("yyyyMMdd"));
            }

            return url;
        }

        /// <summary>
        /// AlreViaアクション仕上げ用
        /// YYYYMMDDで毎日変わる
        /// urlの先頭に'/'がある場合は削除する
        /// </summary>
        /// <returns>The URL.</returns>
        /// <param name="path">Path.</param>
        /// <param name="timestamp">If set to <c>true</c> timestamp.</param>
        public static string GetActionUrl(string path, bool timestamp = false) {
            // もし先頭に'/'があったら消す
            path = path.Substring(0, 1).Equals("/") ? path.Remove(0, 1) : path;

            // Same shape as GetAcceselUrl but rooted at ACTION_URL; with timestamp set, the URL
            // changes once per day.
            string url = string.Format("{0}/{1}", ACTION_URL, path);
            if (timestamp) {
                url = string.Format("{0}?tm={1}", url, DateTime.Now.ToString("yyyyMMdd"));
            }

            return url;
        }

        /// <summary>
        /// AlreViaアクション仕上げ管理用URL
        /// </summary>
        /// <returns>The action admin URL.</returns>
        /// <param name="path">Path.</param>
        /// <param name="timestamp">If set to <c>true</c> timestamp.</param>
        public static string GetActionAdminUrl(string path, bool timestamp = false) {
            // もし先頭に'/'があったら消す
            path = path.Substring(0, 1).Equals("/") ? path.Remove(0, 1) : path;

            // Rooted at ACTION_ADMIN_URL, with the same leading-slash stripping and daily tm
            // stamp.
            string url = string.Format("{0}/{1}", ACTION_ADMIN_URL, path);
            if (timestamp) {
                url = string.Format("{0}?tm={1}", url, DateTime.Now.ToString("yyyyMMdd"));
            }

            return url;
        }

        /// <summary>
        /// PHp側エンコードに合わせる(+を半角以下にする等)
        /// </summary>
        /// <param name="path">Path.</param>
        public static string GetEncordUrl(string path) {
            // WebUtility.UrlEncode turns spaces into "+" and percent-encodes other reserved
            // characters, e.g. "a b&c" becomes "a+b%26c".
            return WebUtility.UrlEncode(path);
        }

        #endregion

        #region <WEBAPI通信>

        /// <summary>
        /// POST送信
        /// </summary>
        /// <returns>レスポンス文字列</returns>
        /// <param name="url">URL.</param>
        /// <param name="param">Parameter.</param>
        public static async Task<string> PostAsync(string url, Dictionary<string, string> param = null) {


            // Starts as "false", so a null response also reports failure. The caller's dictionary
            // is filled in place, and any keys it already has keep the caller's values.
            string result = "false";
            try {
                // paramがなかったらインスタンス化させておく
                if (param == null) {
                    param = new Dictionary<string, string>();
                }

                // idを付ける(まだ登録前の場合は付けない)
                if (!param.ContainsKey("id") && !string.IsNullOrEmpty(UserSettings.USER_ID)) {
                    param.Add("id", UserSettings.USER_ID);
                }

                // 他言語対応(これでphp側が読み取れば言語変更に対応する)
                if (!param.ContainsKey("lang")) {
                    param.Add("lang", UserSettings.CultureName);
                }

                // appv(appのバージョン)。＝
                if (!param.ContainsKey("appv")) {
                    param.Add("appv", RequestVersion);
                }


                // A new client for each call is disposed when the using block ends. Hitting the
                // 5-second limit raises an exception, which ends as "false".
                using (var httpClient = new HttpClient()) {

                    httpClient.Timeout = TimeSpan.FromSeconds(TIME_OUT);

                    // UserAgent
                    httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);

                    httpClient.MaxResponseContentBufferSize = int.MaxValue;
                    // Sends the dictionary as an application/x-www-form-urlencoded body.
                    var httpContent = new FormUrlEncodedContent(param);
                    var responce = await httpClient.PostAsync(url, httpContent);
                    if (responce != null) {
                        // A non-2xx status throws here, so failure statuses end in the catch below
                        // rather than in the IsSuccessStatusCode branch.
                        responce.EnsureSuccessStatusCode();
                        if (responce.IsSuccessStatusCode) {
                            result = await responce.Content.ReadAsStringAsync();
                        }
                    }
                }
            } catch (Exception) {
                // Timeouts, network errors, bad URLs and error statuses all become "false", the
                // same text CheckResponse rejects.
                result = RESPONSE_NG;
            }

            return result;
        }

        /// <summary>
        /// POST送信 パラメタStringContentとして送信する
        /// </summary>
        /// <returns>レスポンス文字列</returns>
        /// <param name="url">URL.</param>
        /// <param name="param">Parameter.</param>
        public static async Task<string> PostStringContentAsync(string url, string param) {

            // Unlike the dictionary overload, no id, lang or appv entries are added; the string
            // goes out as given.
            string result = "false";
            try {
                using (var httpClient = new HttpClient()) {

                    httpClient.Timeout = TimeSpan.FromSeconds(TIME_OUT);

                    // UserAgent
                    httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);

                    // StringContent with no encoding or media type sends the text as UTF-8
                    // text/plain.
                    var c = new StringContent(param);
                    var responce = await httpClient.PostAsync(url, c);
                    if (responce != null) {
                        responce.EnsureSuccessStatusCode();
                        if (responce.IsSuccessStatusCode) {
                            result = await responce.Content.ReadAsStringAsync();
                        }
                    }
                }
            } catch {
                result = RESPONSE_NG;
            }

            return result;
        }

        /// <summary>
        /// 投稿処理 デジポリ本家
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="url">URL.</param>
        /// <param name="jsonContent">Json content.</param>
        public static async Task<string> PostAsync(string url, string jsonContent) {
            // Only a null response returns this default; exceptions map to RESPONSE_404 or
            // RESPONSE_ERROR below.
            string result = RESPONSE_NG;
            try {
                using (var httpClient = new HttpClient()) {
                    httpClient.Timeout = TimeSpan.FromSeconds(TIME_OUT);
                    httpClient.MaxResponseContentBufferSize = int.MaxValue;

                    // UserAgent
                    httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);

                    httpClient.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
                    var c = new StringContent(jsonContent, Encoding.UTF8, "application/json");
                    // Replacing the header drops the charset=utf-8 parameter that StringContent
                    // added, leaving bare application/json while the body stays UTF-8.
                    c.Headers.ContentType = new MediaTypeHeaderValue("application/json");

                    var responce = await httpClient.PostAsync(url, c);
                    if (responce != null) {
                        responce.EnsureSuccessStatusCode();
                        if (responce.IsSuccessStatusCode) {
                            result = await responce.Content.ReadAsStringAsync();
                        }
                    }
                }
                return result;

            } catch (Exception e) {
                // The 404 test looks only at the exception's message text; every other exception,
                // timeouts included, gives RESPONSE_ERROR. CheckResponse accepts "404" as usable,
                // so this outcome can only be told apart by comparing with RESPONSE_404.
                if (e.Message.StartsWith("404", StringComparison.CurrentCulture)) {
                    return RESPONSE_404;
                }
                return RESPONSE_ERROR;
            }
        }

        /// <summary>
        /// GET処理
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="url">URL.</param>
        /// <param name="param">Parameter.</param>
        public static async Task<string> GetAsync(string url, Dictionary<string, string> param) {
            // param must be non-null, since ContainsKey is called outside any try, and it is
            // changed in place; unlike the POST methods, no lang entry is added.
            string paramStr = "";

            // idを付ける(まだ登録前の場合は付けない)
            if (!param.ContainsKey("id") && !string.IsNullOrEmpty(UserSettings.USER_ID)) {
                param.Add("id", UserSettings.USER_ID);
            }

            // appv(appのバージョン)。＝
            if (!param.ContainsKey("appv")) {
                param.Add("appv", RequestVersion);
            }

            // Builds the query in enumeration order, encoding values but not keys; e.g. a="x y"
            // then appv="3" give "?a=x+y&appv=3". The leading "?" assumes url has no query yet.
            foreach (KeyValuePair<string, string> pair in param) {
                if (paramStr == "") {
                    paramStr += "?";
                }
                else {
                    paramStr += "&";
                }
                paramStr = paramStr + pair.Key + "=" + WebUtility.UrlEncode(pair.Value);
            }

            // All sending and failure handling happens in the single-argument overload.
            return await GetAsync(url + paramStr);
        }

        /// <summary>
        /// GET処理
        /// </summary>
        /// <returns>The async.</returns>
        /// <param name="url">URL.</param>

        public static async Task<string> GetAsync(string url) {
            // new Uri sits inside the try, so a malformed url returns "false" like any other
            // failure.
            try {
                var result = "false";
                var httpRequest = new HttpRequestMessage();

                httpRequest.Method = HttpMethod.Get;
                httpRequest.RequestUri = new Uri(url);

                // The handler requests gzip or deflate and decompresses the body, so
                // ReadAsStringAsync sees plain text; the client built on it also disposes it.
                var httpClientHandler = new HttpClientHandler() {
                    AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip
                };

                using (var httpClient = new HttpClient(httpClientHandler)) {
                    httpClient.Timeout = TimeSpan.FromSeconds(TIME_OUT);
                    // UserAgent
                    httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);
                    var httpResponce = await httpClient.SendAsync(httpRequest);
                    if (httpResponce != null) {
                        httpResponce.EnsureSuccessStatusCode();
                        if (httpResponce.IsSuccessStatusCode) {
                            result = await httpResponce.Content.ReadAsStringAsync();
                        }
                    }
                }
                return result;
            } catch (Exception) {
                return RESPONSE_NG;
            }
        }

        /// <summary>
        /// GETしてその物をストリーム型で返ってきます。
        /// </summary>
        /// <returns>The async stream.</returns>
        /// <param name="url">URL.</param>
        public static async Task<System.IO.Stream> GetAsyncStream(string url) {
            // HttpClient.GetAsync buffers the whole body before returning, so the stream is read
            // from memory. Null stands for every failure, including a non-2xx status or a timeout.
            try {

                using (var httpClient = new HttpClient()) {
                    httpClient.Timeout = TimeSpan.FromSeconds(TIME_OUT);
                    // UserAgent
                    httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);
                    var httpResponce = await httpClient.GetAsync(url);
                    if (httpResponce != null) {
                        httpResponce.EnsureSuccessStatusCode();
                        if (httpResponce.IsSuccessStatusCode) {
                            return await httpResponce.Content.ReadAsStreamAsync();
                        }
                    }
                }

                return null;
            } catch {
                return null;
            }
        }

        /// <summary>
        /// GET
        /// タイムアウト設定も出来ます。
        /// </summary>
        /// <returns>The sync.</returns>
        /// <param name="url">URL.</param>
        /// <param name="timeOut">Time out.</param>
        public static string GetSync(string url, int timeOut = TIME_OUT) {
            // Blocks the calling thread on .Result; exceptions arrive wrapped in
            // AggregateException and are still caught, giving "false".
            try {
                var result = "false";
                var httpRequest = new HttpRequestMessage {
                    Method = HttpMethod.Get,
                    RequestUri = new Uri(url)
                };

                var httpClientHandler = new HttpClientHandler();
                httpClientHandler.AutomaticDecompression = System.Net.DecompressionMethods.Deflate | System.Net.DecompressionMethods.GZip;

                using (var httpClient = new HttpClient(httpClientHandler)) {
                    // A timeOut of 0 or less falls back to 5 seconds; e.g. GetSync(url, 0) waits 5
                    // s and GetSync(url, 30) waits 30 s.
                    httpClient.Timeout = TimeSpan.FromSeconds(timeOut > 0 ? timeOut : TIME_OUT);
                    // UserAgent
                    httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);
                    var httpResponce = httpClient.SendAsync(httpRequest).Result;
                    if (httpResponce != null) {
                        httpResponce.EnsureSuccessStatusCode();
                        if (httpResponce.IsSuccessStatusCode) {
                            result = httpResponce.Content.ReadAsStringAsync().Result;
                        }
                    }
                }
                return result;
            } catch (Exception) {
                return RESPONSE_NG;
            }
        }

        /// <summary>
        /// POST送信(同期処理) POSTパラメータはDictionaryK型で送る
        /// </summary>
        /// <returns>The sync.</returns>
        /// <param name="url">URL.</param>
        /// <param name="param">Parameter.</param>
        public static string PostSync(string url, Dictionary<string, string> param = null) {
            // Blocking twin of the dictionary PostAsync, with the same in-place additions to
            // param, the same form body and "false" for any failure.
            var result = "false";
            try {

                // paramがなかったらインスタンス化させておく
                if (param == null) {
                    param = new Dictionary<string, string>();
                }

                // idを付ける(まだ登録前の場合は付けない)
                if (!param.ContainsKey("id") && !string.IsNullOrEmpty(UserSettings.USER_ID)) {
                    param.Add("id", UserSettings.USER_ID);
                }

                // 他言語対応(これでphp側が読み取れば言語変更に対応する)
                if (!param.ContainsKey("lang")) {
                    param.Add("lang", UserSettings.CultureName);
                }

                // appv(appのバージョン)。＝
                if (!param.ContainsKey("appv")) {
                    param.Add("appv", RequestVersion);
                }

                using (var httpClient = new HttpClient()) {

                    httpClient.Timeout = TimeSpan.FromSeconds(TIME_OUT);

                    // UserAgent
                    httpClient.DefaultRequestHeaders.Add("User-Agent", App.MyDevice.UserAgent);

                    httpClient.MaxResponseContentBufferSize = int.MaxValue;
                    var httpContent = new FormUrlEncodedContent(param);
                    // .Result waits for the response; a timeout or error status throws, wrapped in
                    // AggregateException by the wait, and lands in the catch.
                    HttpResponseMessage responce = httpClient.PostAsync(url, httpContent).Result;
                    if (responce != null) {
                        responce.EnsureSuccessStatusCode();
                        if (responce.IsSuccessStatusCode) {
                            result = responce.Content.ReadAsStringAsync().Result;
                        }
                    }
                }
            } catch (Exception) {
                result = RESPONSE_NG;
            }

            return result;
        }
        #endregion
    }

}
