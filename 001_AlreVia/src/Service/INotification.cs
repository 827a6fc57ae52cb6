/*
 * Platform hook with a single Register call for notifications.
 */
namespace AlreVia.Service
{
    public interface INotification
    {
        void Register();
    }
}
