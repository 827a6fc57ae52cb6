/*
 * Controls the camera torch and the current activity's window brightness. The constructor picks
 * the first camera id from CameraManager. The torch methods keep isTorchOn equal to the state they
 * last requested, and TorchToggle requests the inverse of it. Brightness is read and written
 * through the current activity's window attributes.
 */
using Android.Hardware.Camera2;
using Android.Views;

using AlreVia.Service;

using Forms = Xamarin.Forms.Forms;

using Context = Android.Content.Context;
using CrossCurrentActivity = Plugin.CurrentActivity.CrossCurrentActivity;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.FlashLightService))]
namespace AlreVia.Droid.Service
{
    public class FlashLightService : IFlashLight
    {
        CameraManager CameraManager;
        string CameraId;
        bool isTorchOn;

        public FlashLightService()
        {
            CameraManager = (CameraManager)Forms.Context.GetSystemService(Context.CameraService);
            // Index 0 of the id list is used; an empty list throws here, so construction fails.
            CameraId = CameraManager.GetCameraIdList()[0];
            isTorchOn = false;
        }


        public bool TorchModeOn()
        {
            CameraManager.SetTorchMode(CameraId, true);
            isTorchOn = true;
            return true;
        }

        public bool TorchModeOff()
        {
            CameraManager.SetTorchMode(CameraId, false);
            isTorchOn = false;
            return true;
        }

        /// <summary>
        /// The new state is the inverse of isTorchOn, which tracks only calls made through this
        /// instance.
        /// </summary>
        public bool TorchToggle()
        {
            CameraManager.SetTorchMode(CameraId, !isTorchOn);
            isTorchOn = !isTorchOn;
            return true;
        }

        public float GetBrightness()
        {
            // Returns the window's override value; a negative value, the default of -1, means no
            // override is set and the system brightness applies.
            return CrossCurrentActivity.Current.Activity.Window.Attributes.ScreenBrightness;
        }

        public void SetBrightness(float level)
        {
            var attributes = CrossCurrentActivity.Current.Activity.Window.Attributes;
            attributes.ScreenBrightness = level;
            // The attributes must be assigned back to the window for the changed value to take
            // effect.
            CrossCurrentActivity.Current.Activity.Window.Attributes = attributes;
        }

        public void SetMaxBrightness()
        {
            var attributes = CrossCurrentActivity.Current.Activity.Window.Attributes;
            // 1 is the top of the 0-to-1 brightness range.
            attributes.ScreenBrightness = 1;
            CrossCurrentActivity.Current.Activity.Window.Attributes = attributes;
        }
    }
}
