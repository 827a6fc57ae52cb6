/*
 * Sets the current activity's status bar color and icon style on the main thread; the light status
 * bar flag gives dark icons.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using AlreVia.Service;
using Plugin.CurrentActivity;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Application = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.StatusBarService))]
namespace AlreVia.Droid.Service
{
    public class StatusBarService : IStatusBar
    {
        public void SetColorTheme(Xamarin.Forms.Color color, bool isLightStatusBar = true)
        {
            // The window is read on the calling thread, before the UI work is queued.
            Window window = CrossCurrentActivity.Current.Activity.Window;
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isLightStatusBar)
                {
                    // Assigning the flag replaces all other UI visibility flags on the decor view.
                    window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.LightStatusBar;
                }
                else
                {
                    window.DecorView.SystemUiVisibility = (StatusBarVisibility)SystemUiFlags.Visible;
                }
                // Drawing system bar backgrounds must be on for the status bar color to take
                // effect.
                window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
                window.SetStatusBarColor(color.ToAndroid());
            });
        }
    }
}
