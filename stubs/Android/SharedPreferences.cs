// Stands in for Android's SharedPreferences: one XML file a name under the device's shared_prefs folder, written on commit.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.StandIn;

namespace Android.Content
{
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        private static readonly Dictionary<string, SharedPreferences> Opened = new Dictionary<string, SharedPreferences>();
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private readonly string path;

        private SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path))
            {
                return;
            }
            foreach (var e in XDocument.Load(path).Root.Elements())
            {
                var name = (string)e.Attribute("name");
                var value = (string)e.Attribute("value");
                // Elements other than these five, such as set, are skipped here; Android also
                // reads string sets.
                switch (e.Name.LocalName)
                {
                    case "string": values[name] = e.Value; break;
                    case "int": values[name] = int.Parse(value, CultureInfo.InvariantCulture); break;
                    case "long": values[name] = long.Parse(value, CultureInfo.InvariantCulture); break;
                    case "float": values[name] = float.Parse(value, CultureInfo.InvariantCulture); break;
                    case "boolean": values[name] = bool.Parse(value); break;
                }
            }
        }

        /// <summary>The one instance of the named file, as the platform hands out.</summary>
        internal static SharedPreferences Open(string name)
        {
            lock (Opened)
            {
                var file = System.IO.Path.Combine(AndroidDevice.DataDirectory, "shared_prefs", name + ".xml");
                if (!Opened.TryGetValue(file, out var prefs))
                {
                    prefs = new SharedPreferences(file);
                    Opened[file] = prefs;
                }
                return prefs;
            }
        }

        public ISharedPreferencesEditor Edit() => new Editor(this);

        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public string GetString(string key, string defValue) => Get(key, defValue);

        /// <summary>A value of another type under the key throws, as the platform's ClassCastException does.</summary>
        private T Get<T>(string key, T defValue)
        {
            lock (values)
            {
                if (!values.TryGetValue(key, out var value))
                {
                    return defValue;
                }
                if (value is T typed)
                {
                    return typed;
                }
                throw new InvalidCastException(value.GetType().Name + " cannot be cast to " + typeof(T).Name + " (key " + key + ")");
            }
        }

        private void Write()
        {
            var map = new XElement("map");
            foreach (var pair in values)
            {
                switch (pair.Value)
                {
                    case string s: map.Add(new XElement("string", new XAttribute("name", pair.Key), s)); break;
                    case int i: map.Add(Element("int", pair.Key, i.ToString(CultureInfo.InvariantCulture))); break;
                    case long l: map.Add(Element("long", pair.Key, l.ToString(CultureInfo.InvariantCulture))); break;
                    case float f: map.Add(Element("float", pair.Key, f.ToString("R", CultureInfo.InvariantCulture))); break;
                    case bool b: map.Add(Element("boolean", pair.Key, b ? "true" : "false")); break;
                }
            }
            Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));
            new XDocument(new XDeclaration("1.0", "utf-8", "yes"), map).Save(path);
        }

        private static XElement Element(string type, string name, string value) =>
            new XElement(type, new XAttribute("name", name), new XAttribute("value", value));

        private sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            private readonly SharedPreferences owner;
            private readonly Dictionary<string, object> changes = new Dictionary<string, object>();

            public Editor(SharedPreferences owner)
            {
                this.owner = owner;
            }

            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);

            private ISharedPreferencesEditor Put(string key, object value)
            {
                // Changes stay in this editor after Commit, so a second Commit applies them again;
                // Android clears them once committed.
                changes[key] = value;
                return this;
            }

            /// <summary>Applies the changes and writes the file before returning; a null string removes the key.</summary>
            public bool Commit()
            {
                lock (owner.values)
                {
                    foreach (var pair in changes)
                    {
                        if (pair.Value == null)
                        {
                            owner.values.Remove(pair.Key);
                        }
                        else
                        {
                            owner.values[pair.Key] = pair.Value;
                        }
                    }
                    // A failed write throws out of here; Android's commit returns false instead.
                    owner.Write();
                }
                return true;
            }
        }
    }
}
