/*
 * Static helpers used across the app: Unix and NTP time conversion, relative-time text, color
 * legends, HTML building and tag stripping, property copying by reflection, JSON and
 * BindingContext extraction, geolocation and permission checks, area lists read from a
 * tab-separated file, and import of push-notification history. Most methods stand alone, but a few
 * form chains. GetJSTWithNTP relies on GetUTCWithNTP returning a default DateTime when it fails.
 * GetPlaneHtml runs the private URL, mail and phone link converters in that order. MakeLegend
 * builds the dictionary that GetLegendColor reads, and the two my-area methods filter stored codes
 * through GetTokyoCities.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Service;
using GuerrillaNtp;
using Newtonsoft.Json;
using TimeZoneConverter;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia
{
    // メソッドは帯に短し襷に長し、便利だがその場でしか使えない
    // メソッドを使いやすする為に共通化した。
    // 注）ちょっととグチャっとしてます。
    public static class Functions
    {
        // 年月日をUnixTimeにして渡す
        public static string GetNowUnixTime()
        {
            // Returns the seconds since the Unix epoch as text by concatenating a double, so the
            // string keeps a fractional part and follows the current culture's number format;
            // GetUnixTime is the variant that returns whole seconds.
            var oDate = DateTime.Now;
            oDate = oDate.ToUniversalTime();
            return (oDate.Subtract(dtUnixEpoch).TotalSeconds + "");
        }
        //Unixタイムスタンプ（1970年1月1日からの経過秒数）
        private static readonly DateTime dtUnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        /// <summary>
        /// Converts to UTC first, so a Local or Unspecified DateTime is read as local time; the
        /// long cast then truncates toward zero, so a time 1.9 seconds after the epoch gives 1.
        /// </summary>
        public static long GetUnixTime(DateTime targetTime)
        {
            // UTC時間に変換
            targetTime = targetTime.ToUniversalTime();
            return (long)(targetTime - dtUnixEpoch).TotalSeconds;
        }

        // 年月日をDateTimeで渡す
        public static DateTime GetFirstDayOfMonth(int months)
        {
            // The month offset is applied to the current local time before the day is reset to 1,
            // so months = 0 gives the first day of this month and months = -1 the first day of the
            // previous month; the result has no time part and Unspecified kind.
            var monthDay = DateTime.Now.AddMonths(months);
            var firstDay = new DateTime(monthDay.Year, monthDay.Month, 1);
            return firstDay.Date; //時間抜き
        }

        //  ネットからNTPを取得しオブジェクトを返す
        public static DateTime GetUTCWithNTP()
        {
            try
            {
                // A default DateTime is the failure value: it is returned when the DNS lookup
                // yields nothing, and when anything in the lookup or the NTP query throws.
                // GetJSTWithNTP checks for exactly this value.
                var oResult = new DateTime();
                IPAddress[] ntpHosts = Dns.GetHostAddresses("ntp.nict.jp");
                // Only the first address returned is queried on UDP port 123.
                // The transmit timestamp of the reply is returned.
                if (ntpHosts != null)
                    using (NtpClient client = new NtpClient(ntpHosts[0], 123))
                    {
                        var packet = client.Query();
                        oResult = packet.TransmitTimestamp.Value;
                    }

                return oResult;
            }
            catch (Exception)
            {
                return new DateTime();
            }
        }

        //  ネットからNTPを取得しオブジェクトを返す
        public static DateTime GetJSTWithNTP()
        {
            // The failure value from GetUTCWithNTP is passed through unconverted, so callers can
            // compare the result with new DateTime() to tell that the time could not be fetched.
            var oResult = GetUTCWithNTP();
            return oResult != new DateTime() ? oResult.UtcToJst() : oResult;
        }

        //  UTCをJSTへ変換する
        public static DateTime UtcToJst(this DateTime utc)
        {
            // TZConvert resolves the Windows time zone id, so the lookup also works on platforms
            // that use IANA ids; ConvertTimeFromUtc rejects a Local-kind argument with an
            // ArgumentException.
            var JST = TZConvert.GetTimeZoneInfo("Tokyo Standard Time");
            return TimeZoneInfo.ConvertTimeFromUtc(utc, JST);
        }

        /// <summary>
        /// 凡例の作成
        /// </summary>
        /// <param name="ratio"></param> レベル数
        /// <returns></returns>
        public static Dictionary<int, string> MakeLegend(int ratio)
        {
            // Five base color strings keyed 0 to 4; base color k is spread over the k-th block of
            // ratio consecutive legend keys.
            var DictionaryLegend = new Dictionary<int, string>
            {
                { 0, "#80ffcc00" },
                { 1, "#80ff9900" },
                { 2, "#80ff6600" },
                { 3, "#80ff3300" },
                { 4, "#80ff0000" },
            };
            var result = new Dictionary<int, string>();
            for (int k = 0; k < DictionaryLegend.Count; k++)
            {
                // Legend keys are 1-based. With ratio 2, color 0 gets keys 1 and 2, color 1 gets
                // keys 3 and 4, and so on up to color 4 on keys 9 and 10, for 5 × ratio entries. A
                // ratio of 0 or less gives an empty dictionary, and GetLegendColor requires a
                // non-empty one.
                for (int index = k * ratio; index < (k + 1) * ratio; index++)
                {
                    result.Add(index + 1, DictionaryLegend[k]);
                }
            }
            return result;
        }

        /// <summary>
        /// Viewに高さをHeightRequestに設定する
        /// </summary>
        /// <param name="content"></param>
        public static void ViewSizeChanged(object sender, EventArgs e)
        {
            // Meant to be attached as a SizeChanged handler, so the sender must be a View. On iOS
            // it copies the view's measured height into HeightRequest and anchors the view at the
            // top; on other platforms it does nothing.
            if (Device.RuntimePlatform.Equals(Device.iOS))
            {
                (sender as View).HeightRequest = (sender as View).Height;
                (sender as View).VerticalOptions = LayoutOptions.Start;
            }
        }

        /// <summary>
        /// JsonをDeserializeObjectする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="value"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static bool DeserializeObject<T>(string value, out T data)
        {
            try
            {
                // Any exception from Json.NET, such as malformed JSON or a type mismatch, is
                // caught and its message written to the console. The method then returns false
                // with data set to default(T), so callers test the return value instead of
                // catching.
                data = JsonConvert.DeserializeObject<T>(value);
                return true;
            }
            catch (Exception ex)
            {
                data = default(T);
                Console.WriteLine(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Buildのフォルダからリソースを取り出す
        /// </summary>
        /// <param name="fileName"></param> リソースのフォルダ位置
        /// <returns></returns>
        public static byte[] GetResource(string resourceName)
        {
            // Resources are looked up in the assembly that defines the running Application
            // subclass, so Application.Current must already be set. resourceName must be the full
            // manifest name, because the stream is used without a null check; the whole stream is
            // copied into memory.
            var assembly = Application.Current.GetType().GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream(resourceName);

            using (var ms = new MemoryStream())
            {
                stream.CopyTo(ms);
                return ms.ToArray();
            }
        }

        /// <summary>
        /// Buildのフォルダからリソースを文字列で取り出す
        /// </summary>
        /// <param name="fileName"></param> リソースのフォルダ位置
        /// <returns></returns>
        public static string GetResourceFile(string resourceName)
        {
            // Same lookup as GetResource, but the stream is read to the end as text by
            // StreamReader, which detects a byte-order mark and otherwise decodes as UTF-8.
            var assembly = Application.Current.GetType().GetTypeInfo().Assembly;
            var stream = assembly.GetManifestResourceStream(resourceName);
            var result = "";
            using (var reader = new StreamReader(stream))
            {
                result = reader.ReadToEnd();
            }
            return result;
        }

        /// <summary>
        /// HTMLウェブビュー(WebView)でレイアウトを整える方法
        /// </summary>
        /// <param name="source"></param>テキスト
        /// <returns></returns>
        public static string GetPlaneHtml(string source)
        {
            // Each \r and each \n is replaced on its own, so a \r\n pair becomes two <br> tags.
            // This runs before the link converters, whose patterns exclude < and >, so the tags
            // are never pulled into a link.
            source = source.Replace("\r", "<br>").Replace("\n", "<br>");
            // Order matters: URLs are linked first, then mail addresses, then phone numbers, each
            // step working on the output of the step before.
            source = UrlToLink(source);
            source = MailToLink(source);
            source = TelToLink(source);

            var sb = new StringBuilder();
            sb.Append("<html>");
            sb.Append("  <head>");
            sb.Append("    <meta name=\"viewport\" content=\"width=device-width, initial-scale=1, maximum-scale=1, user-scalable=no\">");
            sb.Append("    <style>");
            sb.Append("      body {font-family: 'Source Sans Pro','Helvetica Neue',Helvetica,Arial,sans-serif;word-break break-all;overflow-wrap: break-word;}");
            sb.Append("    </style>");
            sb.Append("  </head>");
            sb.Append("  <body>");
            // Relative /data/files/ paths, including any inside the links just created, are
            // rewritten to the files URL returned by Http.WebRequest.GetUrl.
            sb.Append(source.Replace("/data/files/", Http.WebRequest.GetUrl("files/", false)));
            sb.Append("  </body>");
            sb.Append("</html>");
            return sb.ToString();
        }
        private static string UrlToLink(string val)
        {
            // Matches http, https or ftp followed by :// and a run of URL characters; the match
            // ends at the first character outside the class, such as a space or <.
            var regUrl = new Regex("(https?|ftp)(:\\/\\/[-_.!~*\\'()a-zA-Z0-9;\\/?:\\@&=+\\$,%#]+)");
            // Each match becomes an anchor whose href and visible text are both the matched text,
            // inserted without escaping.
            return regUrl.Replace(val, match =>
            {
                var sb = new StringBuilder();
                sb.Append("<a href=\"");
                sb.Append(match.Value);
                sb.Append("\">");
                sb.Append(match.Value);
                sb.Append("</a>");
                return sb.ToString();
            });
        }
        private static string TelToLink(string val)
        {
            // Matches three hyphen-joined digit groups of 2–4, 2–4 and 4 digits, with no word
            // boundaries, and wraps each in a tel: anchor that shows the number as its text.
            var regTel = new Regex(@"(\d{2,4}-\d{2,4}-\d{4})");
            return regTel.Replace(val, match =>
            {
                var sb = new StringBuilder();
                sb.Append("<a href=\"tel:");
                sb.Append(match.Value);
                sb.Append("\">");
                sb.Append(match.Value);
                sb.Append("</a>");
                return sb.ToString();
            });
        }

        private static string MailToLink(string val)
        {
            // The pattern is anchored with ^ and $ and RegexOptions.Multiline is not set. A
            // replacement therefore happens only when the whole string, after the earlier steps,
            // is one address ending in dot-separated labels of two or three word characters.
            var regMail = new Regex("^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$");
            return regMail.Replace(val, match =>
            {
                var sb = new StringBuilder();
                sb.Append("<a href=\"mailto:");
                sb.Append(match.Value);
                sb.Append("\">");
                sb.Append(match.Value);
                sb.Append("</a>");
                return sb.ToString();
            });
        }

        /// <summary>
        /// srcの値を、destへコピーする
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="src"></param>
        /// <param name="dest"></param>
        /// <returns></returns>
        public static T CopyTo<T>(object src, T dest)
        {
            // If src or dest is null, nothing is copied and dest is returned as given.
            if (src == null || dest == null)
                return dest;
            // On both sides, only public instance properties with both a getter and a setter take
            // part; static, read-only and write-only properties are ignored.
            var srcProps = src.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Where(p => p.CanRead && p.CanWrite);
            var destProps = dest.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                 .Where(p => p.CanRead && p.CanWrite);

            // Properties are paired only when both name and exact type match, using the runtime
            // type of dest: an int Id copies to an int Id, but not to a long or string Id. Values
            // are assigned as they are, so reference-type values end up shared between src and
            // dest rather than cloned.
            var props = srcProps.Join(destProps,
                p => new { p.Name, p.PropertyType }, p => new { p.Name, p.PropertyType },
                (p1, p2) => new { p1, p2 });
            foreach (var p in props)
            {
                p.p2.SetValue(dest, p.p1.GetValue(src));
            }
            return dest;
        }

        /// <summary>
        /// DisplayAlertの表示の際にモーダルで生成された時に
        /// Aleart表示後にモーダル閉じるかを指定できる
        /// </summary>
        /// <param name="page"></param>
        /// <param name="title"></param>
        /// <param name="message"></param>
        /// <param name="isPopModal"></param>
        public static async void ModalErrorMessage(Page page, string title, string message, bool isPopModal = false)
        {
            //Aleart表示の際は表示が崩れる為タイミングをずらす
            await Task.Delay(250);
            // The alert is shown on the main thread, and a null page falls back to the
            // application's main page. Because the method is async void, callers cannot await it
            // or observe its exceptions, and control returns to them at the first await.
            Device.BeginInvokeOnMainThread(() =>
            {
                page = page ?? Application.Current.MainPage;
                // The continuation that runs after the alert closes is not tied to the UI thread,
                // so the modal pop is dispatched back to the main thread. The pop runs only when
                // isPopModal is true and has no animation.
                page.DisplayAlert(title, message, "OK").ContinueWith(args =>
                {
                    if (isPopModal)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            page.Navigation.PopModalAsync(false);
                        });
                    }
                });
            });
        }

        /// <summary>
        /// コントロールのBindingContextより数値取得
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="sender"></param>コントロールのサイズ
        /// <returns></returns>
        public static bool DeserializeItems<T>(object sender, out T item)
        {
            try
            {
                // Returns false with default(T) when sender is not a View. A BindingContext of
                // another type throws InvalidCastException, and a null context with a value-type T
                // throws on unboxing; both are caught and reported as false. A null context with a
                // reference-type T returns true with a null item.
                var view = sender as View;
                if (view != null)
                {
                    item = (T)view.BindingContext;
                    return true;
                }
                else
                {
                    item = default(T);
                    return false;
                }
            }
            catch (Exception)
            {
                item = default(T);
                return false;
            }
        }

        /// <summary>
        /// 位置情報の権限が許可されているか
        /// </summary>
        /// <returns></returns>
        public static bool HasLocationPermission()
        {
            // Blocks the calling thread on the asynchronous check through Result. Only Granted
            // gives true; Denied, Restricted and Unknown all give false.
            return Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().Result == PermissionStatus.Granted;
        }

        /// <summary>
        /// 位置情報の権限が許可されていなければ要求する
        /// </summary>
        public static void RequestLocationPermission()
        {
            // The request task is started but not awaited, so this returns before the user
            // answers; call HasLocationPermission later to learn the outcome.
            if (Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().Result != PermissionStatus.Granted)
            {
                Permissions.RequestAsync<Permissions.LocationWhenInUse>();
            }
        }

        /// <summary>
        /// HTMLタグをすべて取り除く
        /// </summary>
        /// <param name="html"></param>
        /// <returns></returns>
        public static string HtmlTagAllDelete(string html)
        {
            if (string.IsNullOrEmpty(html))
                return "";

            // A small state machine drops everything between < and the next >. Each closing > adds
            // one space, so text from adjacent elements stays apart, and a < with no closing >
            // drops everything after it. For example, <p>a</p><p>b</p> yields ' a  b '.
            var isInTag = false;
            var sb = new StringBuilder();
            foreach (char c in html.ToCharArray())
            {
                if (isInTag)
                {
                    if (c.Equals('>'))
                    {
                        isInTag = false;
                        sb.Append(' ');
                    }
                }
                else if (c.Equals('<'))
                {
                    isInTag = true;
                }
                else
                {
                    sb.Append(c);
                }
            }
            // Entities are decoded only after the tags are removed, so a decoded &lt; stays
            // literal text and is never read as the start of a tag. Only these six entity forms
            // are handled.
            sb.Replace("&nbsp;", " ");
            sb.Replace("&lt;", "<");
            sb.Replace("&gt;", ">");
            // "&amp;" is decoded after "&lt;" and "&gt;", so an escaped "&amp;lt;" becomes "&lt;"
            // and is not decoded a second time.
            sb.Replace("&amp;", "&");
            sb.Replace("&#038;", "&");
            sb.Replace("&quot;", "\"");
            return sb.ToString();
        }

        /// <summary>
        /// 最後に取得された位置情報を返す
        /// </summary>
        /// <returns></returns>
        public static async Task<Position> GetLastKnownLocation()
        {
            try
            {
                // Uses the platform's cached fix without requesting a new one. A null location,
                // meaning no fix is cached, and every exception both end in the fallback
                // Position(0, 0, 0, true); a missing accuracy is filled with 250.
                var location = await Geolocation.GetLastKnownLocationAsync();
                if (location != null)
                {
                    return new Position(location.Latitude, location.Longitude,
                        location.Accuracy ?? 250);
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (FeatureNotEnabledException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception)
            {
            }
            return new Position(0, 0, 0, true);
        }

        public static async Task<Position> GetCurrentLocation(TimeSpan timeout)
        {
            try
            {
                // Requests a fresh fix at Best accuracy, waiting up to timeout; results and
                // failures are handled as in GetLastKnownLocation, with the same fallback.
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(GeolocationAccuracy.Best, timeout));
                if (location != null)
                {
                    return new Position(location.Latitude, location.Longitude,
                        location.Accuracy ?? 250);
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (FeatureNotEnabledException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception)
            {
            }
            return new Position(0, 0, 0, true);
        }

        /// <summary>
        /// The caller chooses the accuracy, and cancelling cts ends the request early. The
        /// resulting cancellation exception, like a null cts, falls into the general catch and
        /// gives the same fallback position as the other location methods.
        /// </summary>
        public static async Task<Position> GetCurrentLocation(System.Threading.CancellationTokenSource cts, GeolocationAccuracy accuracy, TimeSpan timeout)
        {
            try
            {
                var location = await Geolocation.GetLocationAsync(new GeolocationRequest(accuracy, timeout), cts.Token);
                if (location != null)
                {
                    return new Position(location.Latitude, location.Longitude,
                        location.Accuracy ?? 250);
                }
            }
            catch (FeatureNotSupportedException)
            {
            }
            catch (FeatureNotEnabledException)
            {
            }
            catch (PermissionException)
            {
            }
            catch (Exception)
            {
            }
            return new Position(0, 0, 0, true);
        }

        /// <summary>
        /// ツイートの日時文字列をDateTimeに変換する
        /// </summary>
        /// <param name="timezoneDatetime"></param> ウイークDayのtimezone対応のフォーマット
        /// <returns></returns>
        public static DateTime GetTweetTime(string dateTime)
        {
            // The format expects an abbreviated English weekday and month, an unpadded day, a
            // 24-hour time, a UTC offset such as +0000 and a four-digit year, parsed with the
            // invariant culture. Input that does not match throws FormatException. Because an
            // offset is present and no style adjusts to UTC, the result is converted to local
            // time.
            string[] format = { "ddd MMM d HH:mm:ss K yyyy" };
            return DateTime.ParseExact(dateTime, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
        }

        /// <summary>
        /// Produces a short relative age for a timestamp in the same format as GetTweetTime. One
        /// unit is chosen by the size of the gap from now, and only that unit's component is shown.
        /// </summary>
        public static string GetPassageTime(string dateTime)
        {
            string[] format = { "ddd MMM d HH:mm:ss K yyyy" };
            var dt = DateTime.ParseExact(dateTime, format, DateTimeFormatInfo.InvariantInfo, DateTimeStyles.None);
            var time = DateTime.Now - dt;
            var number = "";
            var unit = "";
            // Each branch shows one component of the span, not a rounded total. For example, 90
            // minutes is 5400 seconds: it fails the one-hour test and passes the one-day test, so
            // Hours is 1 and the text is 1 followed by the hours unit. A future timestamp gives a
            // negative span that lands in this branch, and Math.Max shows it as 0.
            if (time.TotalSeconds < (60.0))
            {
                number = Math.Max(time.Seconds, 0).ToString();
                unit = Localization.Translate.Value("TimeUnitSecondsAgo");
            }
            else if (time.TotalSeconds < (1 * 60 * 60.0))
            {
                number = time.Minutes.ToString();
                unit = Localization.Translate.Value("TimeUnitMinutesAgo");
            }
            else if (time.TotalSeconds < (1 * 24 * 60 * 60.0))
            {
                number = time.Hours.ToString();
                unit = Localization.Translate.Value("TimeUnitHoursAgo");
            }
            else if (time.TotalSeconds < (32 * 24 * 60 * 60.0))
            {
                number = time.Days.ToString();
                unit = Localization.Translate.Value("TimeUnitDaysAgo");
            }
            else
            {
                // From 32 days on, no unit is appended; the date is formatted with the pattern
                // stored under the localization key, and the result is the date string alone.
                number = dt.ToString(Localization.Translate.Value("TimeUnitFormatYMD"));
            }
            return string.Format("{0}{1}", number, unit);
        }

        //都道府県
        public static List<City> GetPref()
        {
            var areaItems = new List<City>();
            // Reads the whole area TSV through App.FileService on every call and splits it on
            // Environment.NewLine, removing any stray \r or \n before splitting on tabs. Lines
            // whose first column is not an integer, such as a header or a blank line, are skipped.
            foreach (string data in App.FileService.LoadData("area", "list.tsv").Split(new[] { Environment.NewLine }, StringSplitOptions.None))
            {
                var record = data.Replace("\r", "").Replace("\n", "").Split('\t');
                if (int.TryParse(record[0], out int code))
                {
                    // Only codes below TOKYO_CODE are kept here, while GetTokyoCities keeps codes
                    // above it; a row whose code equals TOKYO_CODE appears in neither list.
                    if (code < Constants.TOKYO_CODE)
                    {
                        areaItems.Add(new City
                        {
                            Code = code,
                            Name = record[1]
                        });
                    }
                }
            }
            return areaItems;
        }
        /// <summary>
        /// Parses the same file in the same way as GetPref; only the code filter differs.
        /// </summary>
        public static List<City> GetTokyoCities()
        {
            var areaItems = new List<City>();
            foreach (string data in App.FileService.LoadData("area", "list.tsv").Split(new[] { Environment.NewLine }, StringSplitOptions.None))
            {
                var record = data.Replace("\r", "").Replace("\n", "").Split('\t');
                if (int.TryParse(record[0], out int code))
                {
                    if (code > Constants.TOKYO_CODE)
                    {
                        areaItems.Add(new City
                        {
                            Code = code,
                            Name = record[1]
                        });
                    }
                }
            }
            return areaItems;
        }
        public static List<string> GetMyAreaCityNames()
        {
            var citys = GetTokyoCities();
            var results = new List<string>();
            using (var _db = new DBMyArea())
            {
                // Stored areas are ordered by code and matched against the Tokyo city list. Stored
                // codes with no matching city are dropped, and a code stored twice gives its name
                // twice.
                foreach (var myArea in _db.GetItems().ToList().OrderBy(x => x.Code))
                {
                    var city = citys.Where(x => x.Code == myArea.Code).FirstOrDefault();
                    if (city != null)
                    {
                        results.Add(city.Name);
                    }
                }
            }
            return results;
        }
        /// <summary>
        /// Uses the same source, filter and order as GetMyAreaCityNames but returns codes, so for
        /// the same stored items the two lists line up index by index.
        /// </summary>
        public static List<int> GetMyAreaCityCodes()
        {
            var citys = GetTokyoCities();
            var results = new List<int>();
            using (var _db = new DBMyArea())
            {
                foreach (var myArea in _db.GetItems().ToList().OrderBy(x => x.Code))
                {
                    var city = citys.Where(x => x.Code == myArea.Code).FirstOrDefault();
                    if (city != null)
                    {
                        results.Add(city.Code);
                    }
                }
            }
            return results;
        }

        public static Color GetLegendColor(Dictionary<int, string> legend, int rank)
        {
            // Ranks missing from the legend, whether above the range or at 0 and below, take the
            // color of the largest key. With MakeLegend(2), keys run from 1 to 10, so rank 12 and
            // rank 0 both get the key-10 color. The legend must not be empty, because Max throws
            // on an empty key set.
            if (legend.ContainsKey(rank))
                return Color.FromHex(legend[rank]);
            else
                return Color.FromHex(legend[legend.Keys.Max()]);
        }

        public static void ClearConcurrentQueue<T>(this ConcurrentQueue<T> queue)
        {
            // Dequeues until TryDequeue fails, so items other threads enqueue during the loop may
            // also be removed; it stops as soon as the queue is seen empty.
            while (queue.TryDequeue(out T _)) { }
        }

        /// <summary>
        /// 全角数字を半角数字に変換
        /// </summary>
        public static int ZenToHanNum(string s)
        {
            // Full-width digits are shifted to ASCII by their offset from the full-width zero.
            // Every remaining character that is not an ASCII digit, including signs and
            // separators, is then removed before parsing. For example, １２a3 becomes 12a3 and then
            // 123. No digits, or a value too large for int, gives 0.
            var sReplace = Regex.Replace(Regex.Replace(s, "[０-９]", p => ((char)(p.Value[0] - '０' + '0')).ToString()), "[^0-9]", "");
            if (int.TryParse(sReplace, out int nResult))
            {
                return nResult;
            }

            return 0;
        }

        /// <summary>
        /// プッシュ通知を保存
        /// </summary>
        /// <param name="isVisibleBadge"></param>
        public static void RefreshNotifications(bool isVisibleBadge)
        {
            // Gathers notifications from two sources: the list the push service saved as JSON
            // under SAVE_KEY, and the notifications the platform reports as delivered.
            var deliveredItems = DependencyService.Get<IDeliveredNotifications>().Get();
            List<SendMessage> RequestList;
            var PushManager = DependencyService.Get<IPushExtention>();
            var sJson = PushManager.GetString(Constants.SAVE_KEY);
            // If deserialization fails, RequestList is null, and the saved-list import is skipped
            // just as it is for an empty list.
            DeserializeObject(sJson, out RequestList);
            using (var db = new DBPushFenriniaHistory())
            {
                if (RequestList != null && RequestList.Count > 0)
                {
                    foreach (SendMessage data in RequestList)
                    {
                        // A message is saved only when its Id is not found in the history, so
                        // running this again, or a message present in both sources, adds no
                        // duplicate row.
                        if (db.GetIdByItems(data.Id) == null)
                            db.SaveItem(data, true);
                    }
                }
                // The saved list is cleared after the import, even when nothing was imported, so
                // the next call starts from an empty store.
                PushManager.SetString(Constants.SAVE_KEY, "");
                if (deliveredItems != null && deliveredItems.Count > 0)
                {
                    foreach (SendMessage data in deliveredItems)
                    {
                        if (db.GetIdByItems(data.Id) == null)
                            db.SaveItem(data, true);
                    }
                }

                // The badge is shown only when requested and when the history holds at least one
                // undisplayed message, not sent by this user, with a positive SendType. Besides
                // showing the badge now on the main thread, this registers a handler that shows it
                // again after the top view appears.
                if (isVisibleBadge && db.GetItems().Where(x => x.SenderIsMe == MySendMessage.NO && x.SendType > 0 && !x.IsDisplayed).Count() > 0)
                {
                    Device.BeginInvokeOnMainThread(() => { App.OnDisplayFenriniaBadge(); });
                    App.AddEventDisplayFenriniaBadgeAfterTopview((s, e) => { App.OnDisplayFenriniaBadge(); });
                }
            }
        }

        #region back up のメールアドレスチェック
        /// <summary>
        /// https://docs.microsoft.com/ja-jp/dotnet/standard/base-types/how-to-verify-that-strings-are-in-valid-email-format
        /// </summary>
        /// <param name="email"></param>
        /// <returns></returns>
        public static bool IsValidEmail(string email)
        {
            if (string.IsNullOrWhiteSpace(email))
                return false;

            // Stage one rewrites everything after the first @ to its ASCII IDN form. An invalid
            // domain makes IdnMapping throw ArgumentException, and a match slower than 200 ms
            // times out; both are reported as false.
            try
            {
                // Normalize the domain
                email = Regex.Replace(email, @"(@)(.+)$", DomainMapper,
                                      RegexOptions.None, TimeSpan.FromMilliseconds(200));

                // Examines the domain part of the email and normalizes it.
                string DomainMapper(Match match)
                {
                    // Use IdnMapping class to convert Unicode domain names.
                    var idn = new IdnMapping();

                    // Pull out and process domain name (throws ArgumentException on invalid)
                    string domainName = idn.GetAscii(match.Groups[2].Value);

                    // Group 1 is the @ itself and group 2 is the rest of the string, so the
                    // address is rebuilt with only the domain replaced.
                    return match.Groups[1].Value + domainName;
                }
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }

            try
            {
                return Regex.IsMatch(email,
                    @"^[^@\s]+@[^@\s]+\.[^@\s]+$",
                    RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
            }
            catch (RegexMatchTimeoutException)
            {
                return false;
            }
        }
        #endregion

        public static async void CallPhone(string phoneNumber)
        {
            // The method is async void, so callers cannot await the dial or observe its errors; a
            // null or empty number returns at once.
            if (string.IsNullOrEmpty(phoneNumber)) return;

            // The phone permission is requested on every call, and if it is not granted the method
            // ends silently. A dial that the dialer service reports as failed shows an alert on
            // the main page instead.
            var requestStatus = await Permissions.RequestAsync<Permissions.Phone>();
            if (requestStatus == PermissionStatus.Granted)
            {
                if (!DependencyService.Get<IDialer>().Dial(phoneNumber))
                {
                    await Application.Current.MainPage.DisplayAlert(Localization.Translate.Value("AppName"),
                        "電話が発信ができませんでした。", Localization.Translate.Value("OK"));
                }
            }
        }
    }
}
