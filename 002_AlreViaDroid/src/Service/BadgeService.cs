/*
 * Android implementation of the badge service; RemoveBadge does nothing.
 */
using AlreVia.Service;

[assembly: Xamarin.Forms.Dependency(typeof(AlreVia.Droid.Service.BadgeService))]
namespace AlreVia.Droid.Service
{
    public class BadgeService : IBadge
    {
        public void RemoveBadge()
        {
            
        }
    }
}
