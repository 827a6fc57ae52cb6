// Stands in for the packaged resource table: the app's ids come from the class its ResourceDesigner attribute names,
// the files from its Resources folder; framework ids are numbered as they are asked for.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Runtime;

namespace Android.StandIn
{
    internal static class ResourceTable
    {
        private static Dictionary<(string Type, string Name), int> ids;

        private static Dictionary<(string Type, string Name), int> Ids
        {
            get
            {
                if (ids != null)
                {
                    return ids;
                }
                var table = new Dictionary<(string, string), int>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    var designer = assembly.GetCustomAttribute<ResourceDesignerAttribute>();
                    var resource = designer != null && designer.IsApplication ? assembly.GetType(designer.FullName) : null;
                    if (resource == null)
                    {
                        continue;
                    }
                    foreach (var kind in resource.GetNestedTypes())
                    {
                        foreach (var constant in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        {
                            table[(kind.Name.ToLowerInvariant(), constant.Name)] = (int)constant.GetValue(null);
                        }
                    }
                    ids = table;
                }
                return table;
            }
        }

        /// <summary>The id of the resource, or 0 when the app has none of that type and name.</summary>
        public static int GetId(string type, string name) => type != null && Ids.TryGetValue((type.ToLowerInvariant(), name), out var id) ? id : 0;

        public static (string Type, string Name)? NameOf(int id)
        {
            foreach (var pair in Ids)
            {
                if (pair.Value == id)
                {
                    return pair.Key;
                }
            }
            return null;
        }

        /// <summary>The file of the resource in a Resources/type[-qualifier] folder, or null.</summary>
        public static string FileOf(int id)
        {
            var name = NameOf(id);
            return name == null ? null : FileOf(name.Value.Type, name.Value.Name);
        }

        public static string FileOf(string type, string name)
        {
            var root = AndroidDevice.ResourcesDirectory;
            if (!Directory.Exists(root))
            {
                return null;
            }
            return Directory.GetDirectories(root)
                .Where(d => { var folder = Path.GetFileName(d).ToLowerInvariant(); return folder == type || folder.StartsWith(type + "-", StringComparison.Ordinal); })
                .OrderBy(d => d.Length)
                .SelectMany(d => Directory.GetFiles(d))
                .FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
        }
    }

    internal static class FrameworkIds
    {
        private static readonly Dictionary<string, int> Ids = new Dictionary<string, int>();

        public static int Get(string type, string name)
        {
            lock (Ids)
            {
                var key = type + "/" + name;
                if (!Ids.TryGetValue(key, out var id))
                {
                    // Ids are handed out in the order names are first asked for, one above the
                    // base plus the count so far, so a name's id depends on the order of requests,
                    // whereas Android's framework ids are fixed constants.
                    id = 0x01020000 + Ids.Count + 1;
                    Ids[key] = id;
                }
                return id;
            }
        }
    }
}
