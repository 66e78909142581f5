// Stand-in for Android.Content of Mono.Android: the context (the app's folders, services and
// package), intents, and the content resolver over real files. An intent that starts another app
// is shown through the host's text front (StandIn.Front), as the user would see it.
using Android.Database;
using Android.Provider;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        public virtual Context ApplicationContext => (Context)Android.App.Application.Context ?? this;

        /// <summary>The app's id as the host's AppInfo gives it, else the app assembly's name.</summary>
        public virtual string PackageName
        {
            get
            {
                try
                {
                    return Microsoft.Maui.ApplicationModel.AppInfo.Current.PackageName;
                }
                catch (Exception)
                {
                    return Android.App.Application.AppAssembly.GetName().Name;
                }
            }
        }

        public virtual Android.Content.PM.PackageManager PackageManager => Android.Content.PM.PackageManager.Instance;

        public virtual ContentResolver ContentResolver => ContentResolver.Instance;

        /// <summary>The system service by name (only the notification manager here), else null.</summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            return name == NotificationService ? Android.App.NotificationManager.Instance : null;
        }

        /// <summary>
        /// The app's external files folder of that type (under the app's data folder), created if
        /// absent.
        /// </summary>
        public virtual Java.IO.File GetExternalFilesDir(string type)
        {
            var dir = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "external", "files");
            if (!string.IsNullOrEmpty(type))
            {
                dir = Path.Combine(dir, type);
            }
            Directory.CreateDirectory(dir);
            return new Java.IO.File(dir);
        }

        /// <summary>Hands the intent to the user: the host's front shows what would open.</summary>
        public virtual void StartActivity(Intent intent)
        {
            StandIn.Front.Show(intent.ToShown(), waits: false);
        }
    }

    public class ContextWrapper : Context
    {
    }

    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1,
        ClearWhenTaskReset = 0x80000,
        NewTask = 0x10000000,
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";

        Android.OS.Bundle extras;
        readonly List<string> categories = new List<string>();

        public Intent()
        {
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; set; }

        public Android.Net.Uri Data { get; set; }

        internal string Type { get; private set; }

        internal ActivityFlags Flags { get; private set; }

        public ClipData ClipData { get; set; }

        /// <summary>The extras, or null when none were put.</summary>
        public Android.OS.Bundle Extras => extras;

        Android.OS.Bundle GetOrCreateExtras() => extras ??= new Android.OS.Bundle();

        public Intent SetType(string type)
        {
            Data = null;
            Type = type;
            return this;
        }

        public Intent SetDataAndType(Android.Net.Uri data, string type)
        {
            Data = data;
            Type = type;
            return this;
        }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent AddCategory(string category)
        {
            categories.Add(category);
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            GetOrCreateExtras().PutString(name, value);
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            GetOrCreateExtras().PutBoolean(name, value);
            return this;
        }

        /// <summary>A chooser around target with the chooser's title.</summary>
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent(ActionChooser) { Target = target, Title = title };
            return chooser;
        }

        internal Intent Target { get; private set; }

        internal string Title { get; private set; }

        /// <summary>How the front shows this intent: its action, what it acts on, and its type.</summary>
        internal StandIn.Shown ToShown()
        {
            var target = Target ?? this;
            var what = target.Data?.FilePath ?? target.Data?.ToString();
            return new StandIn.Shown
            {
                Kind = "intent",
                Title = Title ?? target.Action,
                Message = string.Join(" ", new[] { what, target.Type }.Where(s => !string.IsNullOrEmpty(s))),
                Content = this,
            };
        }
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> items = new List<Item>();

        public ClipData(IEnumerable<Android.Net.Uri> uris)
        {
            items.AddRange(uris.Select(u => new Item(u)));
        }

        public int ItemCount => items.Count;

        public Item GetItemAt(int index) => items[index];

        public class Item : Java.Lang.Object
        {
            public Item(Android.Net.Uri uri)
            {
                Uri = uri;
            }

            public Android.Net.Uri Uri { get; }
        }
    }

    public class ContentValues : Java.Lang.Object
    {
        readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public void Put(string key, string value) => values[key] = value;

        internal string GetAsString(string key) => values.TryGetValue(key, out var value) ? value : null;
    }

    /// <summary>
    /// The content resolver over this machine's files: a URI that stands for a file answers with
    /// that file, and MediaStore collections keep the items inserted into them, stored as files in
    /// the shared storage folder under the app's data.
    /// </summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static ContentResolver Instance { get; } = new ContentResolver();

        static readonly string[] AllColumns = { "_id", MediaStore.IMediaColumns.Data, MediaStore.IMediaColumns.DisplayName, MediaStore.IMediaColumns.MimeType };

        static readonly Dictionary<string, string> MimeTypes = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [".jpg"] = "image/jpeg", [".jpeg"] = "image/jpeg", [".png"] = "image/png", [".gif"] = "image/gif",
            [".webp"] = "image/webp", [".bmp"] = "image/bmp", [".heic"] = "image/heic",
            [".mp4"] = "video/mp4", [".mov"] = "video/quicktime", [".3gp"] = "video/3gpp", [".webm"] = "video/webm",
            [".pdf"] = "application/pdf", [".txt"] = "text/plain", [".html"] = "text/html",
        };

        class MediaItem
        {
            public long Id;
            public string Collection;
            public string Path;
            public string DisplayName;
            public string MimeType;
        }

        readonly List<MediaItem> media = new List<MediaItem>();
        long nextId = 1;

        /// <summary>The MIME type of the file behind the URI, from its extension; null if unknown.</summary>
        public string GetType(Android.Net.Uri uri)
        {
            var item = Find(uri);
            if (item != null)
            {
                return item.MimeType;
            }
            if (uri?.FilePath == null)
            {
                return null;
            }
            return MimeTypes.TryGetValue(Path.GetExtension(uri.FilePath), out var type) ? type : "application/octet-stream";
        }

        /// <summary>
        /// A file URI gives one row about that file; a MediaStore collection gives its items,
        /// filtered by "_id=?" when that selection is given.
        /// </summary>
        public ICursor Query(Android.Net.Uri uri, string[] projection, string selection, string[] selectionArgs, string sortOrder)
        {
            var columns = projection ?? AllColumns;
            var cursor = new MatrixCursor(columns);
            IEnumerable<MediaItem> rows;
            var item = Find(uri);
            if (item != null)
            {
                rows = new[] { item };
            }
            else if (uri?.FilePath != null)
            {
                if (!File.Exists(uri.FilePath))
                {
                    return cursor;
                }
                rows = new[] { new MediaItem { Id = 0, Path = uri.FilePath, DisplayName = Path.GetFileName(uri.FilePath), MimeType = GetType(uri) } };
            }
            else
            {
                string collection = uri?.ToString();
                lock (media)
                {
                    rows = media.Where(m => m.Collection == collection).ToList();
                }
                if (selection == "_id=?")
                {
                    rows = rows.Where(m => m.Id.ToString() == selectionArgs?.FirstOrDefault()).ToList();
                }
                else if (selection != null)
                {
                    throw new ArgumentException("unsupported selection: " + selection);
                }
            }
            foreach (var row in rows)
            {
                cursor.AddRow(columns.Select(c => c switch
                {
                    "_id" => (object)row.Id,
                    MediaStore.IMediaColumns.Data => row.Path,
                    MediaStore.IMediaColumns.DisplayName => row.DisplayName,
                    MediaStore.IMediaColumns.MimeType => row.MimeType,
                    _ => null,
                }).ToArray());
            }
            return cursor;
        }

        /// <summary>
        /// Adds an item to a MediaStore collection: its file goes to the shared storage folder
        /// (under the app's data) at RelativePath/DisplayName; returns the item's URI.
        /// </summary>
        public Android.Net.Uri Insert(Android.Net.Uri url, ContentValues values)
        {
            var name = values.GetAsString(MediaStore.IMediaColumns.DisplayName) ?? ("item" + nextId);
            var relative = values.GetAsString(MediaStore.IMediaColumns.RelativePath) ?? Android.OS.Environment.DirectoryDownloads;
            var folder = Path.Combine(Microsoft.Maui.Storage.FileSystem.AppDataDirectory, "storage", relative);
            Directory.CreateDirectory(folder);
            var item = new MediaItem
            {
                Collection = url.ToString(),
                Path = Path.Combine(folder, Path.GetFileName(name)),
                DisplayName = name,
                MimeType = values.GetAsString(MediaStore.IMediaColumns.MimeType),
            };
            lock (media)
            {
                item.Id = nextId++;
                media.Add(item);
            }
            return new Android.Net.Uri($"{item.Collection}/{item.Id}", item.Path);
        }

        /// <summary>A stream that writes the file behind the URI (created or replaced).</summary>
        public Stream OpenOutputStream(Android.Net.Uri uri)
        {
            var path = uri?.FilePath ?? throw new FileNotFoundException("No file behind " + uri);
            return new FileStream(path, FileMode.Create, FileAccess.Write);
        }

        MediaItem Find(Android.Net.Uri uri)
        {
            if (uri == null)
            {
                return null;
            }
            var text = uri.ToString();
            lock (media)
            {
                return media.FirstOrDefault(m => $"{m.Collection}/{m.Id}" == text);
            }
        }
    }
}
