/*
 * Platform hook that starts monitoring a list of AreaNotification geofences, or stops it.
 */
using System.Collections.Generic;
using AlreVia.Items;

namespace AlreVia.Service
{
    public interface IGeofence
    {
        void StartGeofence(List<AreaNotification> geofenceList);
        void StopGeofence();
    }
}
