/*
 * Opens a URI in whatever app handles ActionView, and returns false if building or starting the
 * intent throws, for example when no app can open it, the uri is relative or the uri is null.
 */
using System;
using Android.Content;
using AlreVia.Service;
using Forms = Xamarin.Forms.Forms;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.OpenLinkService))]
namespace AlreVia.Droid.Service
{
    public class OpenLinkService : IOpenLink
    {
        public bool Open(Uri uri)
        {
            try
            {
                var body = new Intent(Intent.ActionView, Android.Net.Uri.Parse(uri.AbsoluteUri));
                body.SetFlags(ActivityFlags.NewTask);
                Forms.Context.StartActivity(body);
                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
