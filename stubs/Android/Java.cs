// Stands in for the Java runtime types of Mono.Android (Java.Lang, Java.IO, Java.Util): plain .NET objects, no JVM behind them.
using System;
using System.Globalization;

namespace Java.Lang
{
    /// <summary>The base of every platform object; Dispose only releases what a subclass holds.</summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        /// <summary>A long handed where an object is wanted is boxed, as java.lang.Long.</summary>
        public static implicit operator Object(long value) => new BoxedLong(value);
    }

    /// <summary>A long boxed as a platform object.</summary>
    internal sealed class BoxedLong : Object
    {
        public BoxedLong(long value) { Value = value; }
        public long Value { get; }
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);
    }

    public interface ICharSequence
    {
    }

    /// <summary>Plain text as a char sequence.</summary>
    internal sealed class CharSequence : Object, ICharSequence
    {
        private readonly string text;
        public CharSequence(string text) { this.text = text; }
        public override string ToString() => text;
    }

    /// <summary>A class object: here the .NET type it names.</summary>
    public sealed class Class : Object
    {
        private Class(Type type) { Type = type; }
        internal Type Type { get; }
        public static Class FromType(Type type) => new Class(type);
        public override string ToString() => "class " + Type.FullName;
    }
}

namespace Java.IO
{
    /// <summary>A path name; the file itself lives on this machine's disk.</summary>
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        /// <summary>True when the file exists: this device's files are readable by their owner, the app.</summary>
        public bool SetReadable(bool readable) => System.IO.File.Exists(Path) || System.IO.Directory.Exists(Path);

        public override string ToString() => Path;
    }

    /// <summary>An open file, kept as the path it reads.</summary>
    public class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(string path) { FilePath = path; }
        internal string FilePath { get; }
    }
}

namespace Java.Util
{
    /// <summary>A locale such as ja_JP; the default is the device's language setting.</summary>
    public class Locale : Java.Lang.Object
    {
        private readonly string language;
        private readonly string country;

        internal Locale(string language, string country)
        {
            this.language = language ?? "";
            this.country = country ?? "";
        }

        public static Locale Default
        {
            get
            {
                var parts = Android.StandIn.AndroidDevice.Locale.Replace('-', '_').Split('_');
                return new Locale(parts[0], parts.Length > 1 ? parts[1] : "");
            }
        }

        public override string ToString() => country.Length == 0 ? language : language + "_" + country;
    }
}
