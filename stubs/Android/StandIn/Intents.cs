// Stands in for the accessors of android.content.Intent that 002 does not call but the host reads: action, data,
// type, flags, target and extras.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;

namespace Android.StandIn
{
    public static class Intents
    {
        public static string Action(this Intent intent) => intent.Action;

        public static string MimeType(this Intent intent) => intent.Type;

        public static ActivityFlags Flags(this Intent intent) => intent.Flags;

        /// <summary>"package/class" of the component it names, or null.</summary>
        public static string Component(this Intent intent) => intent.Component?.ToString();

        /// <summary>A copy of the extras by key (string, int, long, double, bool, string[], nested Intent ...).</summary>
        public static IReadOnlyDictionary<string, object> Extras(this Intent intent) =>
            intent.ExtrasBundle == null ? new Dictionary<string, object>() : new Dictionary<string, object>(intent.ExtrasBundle.Values);

        public static string Describe(Intent intent)
        {
            var parts = new List<string>();
            if (intent.Action != null)
            {
                parts.Add("act=" + intent.Action);
            }
            if (intent.DataUri != null)
            {
                parts.Add("dat=" + intent.DataUri);
            }
            if (intent.Type != null)
            {
                parts.Add("typ=" + intent.Type);
            }
            if (intent.Component != null)
            {
                parts.Add("cmp=" + intent.Component);
            }
            if (intent.ExtrasBundle != null)
            {
                parts.Add("extras={" + string.Join(", ", intent.ExtrasBundle.Values.Select(p => p.Key + "=" + Show(p.Value))) + "}");
            }
            return "Intent { " + string.Join(" ", parts) + " }";
        }

        private static string Show(object value) => value switch
        {
            null => "null",
            string[] array => "[" + string.Join(", ", array) + "]",
            Array array => "[" + string.Join(", ", array.Cast<object>()) + "]",
            _ => value.ToString(),
        };
    }
}
