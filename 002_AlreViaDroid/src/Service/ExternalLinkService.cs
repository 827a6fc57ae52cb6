/*
 * Hands sharing and link actions from shared code to other apps through Android intents. Mail uses
 * a plain-text ActionSend with an empty recipient list. The two package-specific targets first ask
 * GetActivityName whether a matching share activity is installed and show a toast when none is.
 * The tweet path URL-encodes the message into a web intent URL and asks for confirmation above 140
 * characters. SendLauncher lets the user pick any share target from a chooser. Every public method
 * returns true when it returns; problems show only as toasts or exceptions.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Widget;

using Xamarin.Forms;

using AlreVia.Localization;
using AlreVia.Service;

using Forms = Xamarin.Forms.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.ExternalLinkService))]
namespace AlreVia.Droid.Service
{
    public class ExternalLinkService : IExternalLink
    {
        private const string PACKAGE_NAME_FB = "com.facebook.katana";
        private const string PACKAGE_NAME_Twitter = "com.twitter.android";
        private const string PACKAGE_NAME_Line = "jp.naver.line.android";

        public bool SendMail(string subject, string body)
        {
            // Stays empty, so the mail app opens with no recipient filled in.
            var mailToArray = new List<string>();

            var mail = new Intent();
            // NewTask lets the activity start from Forms.Context without depending on an activity
            // task.
            mail.SetFlags(ActivityFlags.NewTask);
            mail.SetAction(Intent.ActionSend);
            mail.SetType("text/plain");

            mail.PutExtra(Intent.ExtraEmail, mailToArray.ToArray());
            mail.PutExtra(Intent.ExtraSubject, subject);
            mail.PutExtra(Intent.ExtraText, body);

            Forms.Context.StartActivity(mail);

            return true;
        }

        public bool SendGooglePersonFinder(string body)
        {
            return true;
        }

        public bool SendLine(string url)
        {
            // An empty activity name means no plain-text share activity from that package was
            // found.
            if (string.IsNullOrEmpty(GetActivityName(PACKAGE_NAME_Line)))
            {
                Toast.MakeText(Forms.Context, "not installed", ToastLength.Long).Show();
            }
            else
            {
                // new Uri(url) throws for a relative or malformed url before any intent is built;
                // AbsoluteUri hands Android's parser the normalized form.
                var body = new Intent(Intent.ActionView, Android.Net.Uri.Parse(new Uri(url).AbsoluteUri));
                body.SetFlags(ActivityFlags.NewTask);
                Forms.Context.StartActivity(body);
            }

            return true;
        }

        public bool SendTwitter(string message)
        {
            // Example: "a b&c" becomes text=a+b%26c, since WebUtility.UrlEncode encodes a space as
            // + and & as %26.
            var url = "https://twitter.com/intent/tweet?text=" + System.Net.WebUtility.UrlEncode(message);

            // Length counts UTF-16 code units of the raw message, not of the encoded URL.
            if (message.Length > 140)
            {
                var builder = new AlertDialog.Builder(Forms.Context)
                    .SetMessage("ツイッターは140文字の文字数制限があります。140字を超えた文字は消去される場合があります。")
                    .SetTitle(Translate.Value("AppName"))
                    .SetCancelable(false);
                builder.SetPositiveButton("投稿ページを開く", (senderAlert, args) =>
                {
                    Device.OpenUri(new Uri(url));
                });
                builder.SetNegativeButton("閉じる", (senderAlert, args) =>
                {
                });

                // The dialog is created and shown on the main thread; only its positive button
                // opens the URL, and the negative button just closes it.
                Device.BeginInvokeOnMainThread(() =>
                {
                    var alert = builder.Create();
                    alert.Show();
                });
            }
            else
            {
                Device.OpenUri(new Uri(url));
            }
            return true;
        }

        public bool SendFacebook(string body)
        {
            //--共有条件を取得
            var name = GetActivityName(PACKAGE_NAME_FB);

            if (string.IsNullOrEmpty(name))
            {
                Toast.MakeText(Forms.Context, Translate.Value("NotInstalledFB"), ToastLength.Long).Show();
            }
            else
            {
                var intent = new Intent(Intent.ActionSend);
                intent.SetFlags(ActivityFlags.NewTask);
                intent.SetType("text/plain");
                // Naming the explicit component sends the text straight to that package's share
                // activity without a chooser.
                var component = new ComponentName(PACKAGE_NAME_FB, name);
                intent.SetComponent(component);
                intent.PutExtra(Intent.ExtraText, body);
                Forms.Context.StartActivity(intent);
            }

            return true;
        }

        /// <summary>
        /// Lists the activities that accept a plain-text ActionSend and returns the class name of
        /// the last one whose package matches exactly, or an empty string when none match or the
        /// query returns null.
        /// </summary>
        private string GetActivityName(string packageName)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            var resInfo = Forms.Context.PackageManager.QueryIntentActivities(intent, PackageInfoFlags.MatchDefaultOnly);

            var name = "";
            if (resInfo != null)
            {
                foreach (ResolveInfo info in resInfo)
                {
                    if (info.ActivityInfo.PackageName.Equals(packageName))
                    {
                        name = info.ActivityInfo.Name;
                    }
                }
            }

            return name;
        }

        public bool SendLauncher(string title, string body)
        {
            var intent = new Intent(Intent.ActionSend);
            intent.SetType("text/plain");
            intent.PutExtra(Intent.ExtraText, body);

            var chooserIntent = Intent.CreateChooser(intent, title);
            // The chooser itself needs NewTask because it is started from the application context.
            chooserIntent.SetFlags(ActivityFlags.NewTask);
            Android.App.Application.Context.StartActivity(chooserIntent);

            return true;
        }
    }
}
