/*
 * Starts geofence monitoring on Android by serializing the area list to JSON and passing it to
 * GeofenceTriggerService as the list extra; StopGeofence does nothing.
 */
using System.Collections.Generic;
using Android.Content;
using AlreVia.Config;
using AlreVia.Droid.Geofencing;
using AlreVia.Items;
using AlreVia.Service;
using Newtonsoft.Json;
using Xamarin.Forms;
using Application = Android.App.Application;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.GeofenceService))]
namespace AlreVia.Droid.Service
{
    public class GeofenceService : IGeofence
    {
        public void StartGeofence(List<AreaNotification> geofenceList)
        {
            Intent intent = new Intent(Forms.Context, typeof(GeofenceTriggerService));
            // The receiving service has to read the list extra back from the same JSON form.
            intent.PutExtra("list", JsonConvert.SerializeObject(geofenceList));
            Application.Context.StartService(intent);
        }

        public void StopGeofence()
        {
        }
    }
}
