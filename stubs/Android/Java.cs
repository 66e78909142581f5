// Stand-in for the Java.Lang and Java.IO bindings of Mono.Android: the base object of every bound
// type, system properties, and a file path object over the real file system.
namespace Java.Lang
{
    /// <summary>
    /// Base of the bound Java types. A plain value handed where Java wants an object (an extra in a
    /// Bundle, a result array) is kept in Value and printed as itself.
    /// </summary>
    public class Object : IDisposable
    {
        public Object()
        {
        }

        internal object Value { get; set; }

        internal static Object FromValue(object value)
        {
            return value as Object ?? (value == null ? null : new Object { Value = value });
        }

        public static implicit operator Object(Object[] value) => FromValue(value);

        public override string ToString()
        {
            return Value != null ? Convert.ToString(Value, System.Globalization.CultureInfo.InvariantCulture) : base.ToString();
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    /// <summary>
    /// java.lang.System: the process's system properties.
    /// </summary>
    public static class JavaSystem
    {
        static readonly Dictionary<string, string> properties = new Dictionary<string, string>();

        /// <summary>Sets a property and returns its previous value, or null.</summary>
        public static string SetProperty(string key, string value)
        {
            lock (properties)
            {
                properties.TryGetValue(key, out var old);
                properties[key] = value;
                return old;
            }
        }
    }
}

namespace Java.IO
{
    /// <summary>
    /// java.io.File: a path on the real file system.
    /// </summary>
    public class File : Java.Lang.Object
    {
        public File(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public string AbsolutePath => System.IO.Path.GetFullPath(Path);

        /// <summary>Gives the owner read access; false when the file is missing.</summary>
        public bool SetReadable(bool readable)
        {
            if (!System.IO.File.Exists(AbsolutePath))
            {
                return false;
            }
            if (!OperatingSystem.IsWindows())
            {
                var mode = System.IO.File.GetUnixFileMode(AbsolutePath);
                mode = readable ? mode | UnixFileMode.UserRead : mode & ~UnixFileMode.UserRead;
                System.IO.File.SetUnixFileMode(AbsolutePath, mode);
            }
            return true;
        }

        public override string ToString() => Path;
    }
}
