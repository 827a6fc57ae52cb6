/*
 * Android implementation of the delivered notifications service; Get always returns a new empty
 * list, so callers see no delivered messages.
 */
using System.Collections.Generic;
using AlreVia.Items;
using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.DeliveredNotificationsService))]
namespace AlreVia.Droid.Service
{
    public class DeliveredNotificationsService : IDeliveredNotifications
    {
        public List<SendMessage> Get()
        {
            return new List<SendMessage>();
        }
    }
}
