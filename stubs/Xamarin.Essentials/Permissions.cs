// Stand-in for Xamarin.Essentials Permissions and PermissionStatus: the answers come from DeviceHost.
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public enum PermissionStatus
    {
        Unknown,
        Denied,
        Disabled,
        Granted,
        Restricted
    }

    public static class Permissions
    {
        public abstract class BasePermission
        {
            internal string Name => GetType().Name;
        }

        public class Camera : BasePermission { }
        public class ContactsRead : BasePermission { }
        public class LocationWhenInUse : BasePermission { }
        public class Phone : BasePermission { }

        public static Task<PermissionStatus> CheckStatusAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(DeviceHost.GetPermission(new TPermission().Name));
        }

        /// <summary>The device answers the request at once with its permission answer.</summary>
        public static Task<PermissionStatus> RequestAsync<TPermission>() where TPermission : BasePermission, new()
        {
            return Task.FromResult(DeviceHost.GetPermission(new TPermission().Name));
        }

        /// <summary>A rationale is shown for a permission the user has denied.</summary>
        public static bool ShouldShowRationale<TPermission>() where TPermission : BasePermission, new()
        {
            return DeviceHost.GetPermission(new TPermission().Name) == PermissionStatus.Denied;
        }
    }
}
