/*
 * Starts ScanActivity as a new task and keeps the caller's handler in a public static field; each
 * later Start replaces the earlier handler.
 */
using System;
using AlreVia.Service;
using Android.Content;
using Android.App;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.ScanService))]
namespace AlreVia.Droid.Service
{
    public class ScanService : IScan
    {
        public static EventHandler EventHandler;

        public void Start(EventHandler eventHandler)
        {
            EventHandler = eventHandler;
            var context = Application.Context;
            Intent intent = new Intent(context, typeof(ScanActivity));
            intent.SetFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }
    }
}
