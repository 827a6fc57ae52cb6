// Stands in for the phone's network: the service's hosts all answer at the one stand-in server,
// each under its own path, so the app's address fields are pointed there before the app starts.
using System;
using System.Linq;
using System.Reflection;

namespace Phone
{
    static class Addresses
    {
        /// <summary>Each real origin the app names, and the path the stand-in server holds it under.</summary>
        static readonly (string Origin, string Path)[] Hosts =
        {
            ("https://app.service.example", ""),
            ("https://action.service.example", "/action"),
            ("https://actionadmin.service.example", "/actionadmin"),
            ("https://app.logservice.example", "/logservice"),
            ("https://maps.googleapis.com", "/googleapis"),
            // the portal the content channel's pages link to (the app opens its links in a page of their own)
            ("https://app-portal.example", "/app-portal"),
        };

        /// <summary>The stand-in server's address for a real one (any other address as it is): where the phone's web views go.</summary>
        public static string Route(string server, string url)
        {
            foreach (var (origin, path) in Hosts)
            {
                if (url == origin || url.StartsWith(origin + "/", StringComparison.Ordinal))
                {
                    return server.TrimEnd('/') + path + url.Substring(origin.Length);
                }
            }
            return url;
        }

        /// <summary>
        /// Rewrites every public static address field of the types that hold them, including those
        /// built from another at type load (MEMBER_REGISTER, ALREVIA_ACEERATOR_URL, INSTALL_URL).
        /// </summary>
        public static void PointAt(string server)
        {
            server = server.TrimEnd('/');
            foreach (var type in new[] { typeof(AlreVia.Http.WebRequest), typeof(AlreVia.Constants), typeof(AlreVia.AppLogger) })
            {
                foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(string) && !f.IsInitOnly && !f.IsLiteral))
                {
                    var value = (string)field.GetValue(null);
                    foreach (var (origin, path) in Hosts)
                    {
                        if (value != null && (value == origin || value.StartsWith(origin + "/", StringComparison.Ordinal)))
                        {
                            field.SetValue(null, server + path + value.Substring(origin.Length));
                            break;
                        }
                    }
                }
            }
        }
    }
}
