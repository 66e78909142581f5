// Stands in for the Android implementations of MAUI Essentials (Preferences, SecureStorage,
// FileSystem, AppInfo, DeviceInfo, DeviceDisplay, Connectivity, Launcher, Browser, Email, Sms,
// PhoneDialer, Map, Share, Clipboard, FilePicker, MediaPicker, VersionTracking, WebAuthenticator):
// working ones for this machine (the web sign-in signs nobody in). Settings live in JSON files
// under the data folder; whatever would open another app is shown through the text front (Kind
// "launch"); pickers take a path that the user answers, and a picked file reads as on the device.
// Essentials' SetDefault/SetCurrent hooks are internal in the 10.0.100 assemblies, so they are
// called through reflection (see Install).
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Devices.Sensors;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace StandIn.Host
{
    public static class Services
    {
        /// <summary>Installs every service; dataDir holds the settings and the app's files.</summary>
        public static void Install(string dataDir, UiThread ui)
        {
            Directory.CreateDirectory(dataDir);
            var appData = Directory.CreateDirectory(Path.Combine(dataDir, "files")).FullName;
            var cache = Directory.CreateDirectory(Path.Combine(dataDir, "cache")).FullName;
            // On the device Environment.SpecialFolder.MyDocuments (Personal) is the app's files
            // folder; here .NET reads it from XDG_DOCUMENTS_DIR (else ~/Documents, "" if missing).
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", appData);

            // MainThread.SetCustomImplementation is internal.
            typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)
                .Invoke(null, new object[] { (Func<bool>)(() => ui.IsUiThread), (Action<Action>)(a => ui.Dispatch(a)) });
            // The app lays out pages with the Compatibility RelativeLayout (ViewFactory's top bar),
            // whose constructor throws until compatibility is on; the Compatibility package that
            // switches it on (UseMauiCompatibility) is not served here, so the host does as it does.
            Type.GetType("Microsoft.Maui.Controls.Hosting.CompatibilityCheck, Microsoft.Maui.Controls", true)
                .GetMethod("UseCompatibility", BindingFlags.Static | BindingFlags.NonPublic).Invoke(null, null);

            // A picked file (FileResult) is read through FileBase.PlatformOpenReadAsync, which has a
            // body only in Essentials' device builds (it throws here) and is internal: it is given
            // the device's, the file at FullPath opened for reading.
            new HarmonyLib.Harmony("StandIn.Host").Patch(typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic),
                prefix: new HarmonyLib.HarmonyMethod(typeof(Services).GetMethod(nameof(OpenRead), BindingFlags.Static | BindingFlags.NonPublic)));

            var preferences = new JsonPreferences(Path.Combine(dataDir, "preferences.json"));
            var appInfo = new HostAppInfo();
            Install(typeof(Preferences), "SetDefault", preferences);
            DependencyService.RegisterSingleton<Microsoft.Maui.Controls.Internals.IFontNamedSizeService>(new HostFontNamedSizes());
            Install(typeof(SecureStorage), "SetDefault", new JsonSecureStorage(Path.Combine(dataDir, "securestorage.json")));
            Install(typeof(FileSystem), "SetCurrent", new HostFileSystem(appData, cache));
            Install(typeof(AppInfo), "SetCurrent", appInfo);
            Install(typeof(DeviceInfo), "SetCurrent", new HostDeviceInfo());
            Install(typeof(DeviceDisplay), "SetCurrent", new HostDeviceDisplay());
            Install(typeof(Connectivity), "SetCurrent", new HostConnectivity());
            Install(typeof(Launcher), "SetDefault", new HostLauncher());
            Install(typeof(Browser), "SetDefault", new HostBrowser());
            Install(typeof(WebAuthenticator), "SetDefault", new HostWebAuthenticator());
            Install(typeof(Email), "SetDefault", new HostEmail());
            Install(typeof(Sms), "SetDefault", new HostSms());
            Install(typeof(PhoneDialer), "SetDefault", new HostPhoneDialer());
            Install(typeof(Map), "SetDefault", new HostMap());
            Install(typeof(Share), "SetDefault", new HostShare());
            Install(typeof(Clipboard), "SetDefault", new HostClipboard());
            Install(typeof(FilePicker), "SetDefault", new HostFilePicker());
            Install(typeof(MediaPicker), "SetDefault", new HostMediaPicker());
            Install(typeof(VersionTracking), "SetDefault", new HostVersionTracking(preferences, appInfo));
        }

        /// <summary>The device's FileBase.PlatformOpenReadAsync (a Harmony prefix that replaces the body).</summary>
        static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
        {
            __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
            return false;
        }

        /// <summary>Calls Essentials' internal static setter of a service (reflection: not public in 10.0.100).</summary>
        static void Install(Type service, string setter, object implementation)
        {
            var method = service.GetMethod(setter, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public)
                ?? throw new MissingMethodException(service.FullName, setter);
            method.Invoke(null, new[] { implementation });
        }

        /// <summary>Shows something that another app would open; needs no answer.</summary>
        internal static void Launch(string title, string what)
        {
            _ = Front.Show(new Shown { Kind = "launch", Title = title, Message = what }, false);
        }

        /// <summary>Asks the user for a file path; null (no answer or an empty one) is a cancel.</summary>
        internal static async Task<FileResult> AskPath(string title, string message)
        {
            var answer = await Front.Show(new Shown { Kind = "picker", Title = title, Message = message + " (answer with a file path; answer with nothing to cancel)" });
            if (string.IsNullOrWhiteSpace(answer))
            {
                return null;
            }
            var path = Path.GetFullPath(answer.Trim());
            if (!File.Exists(path))
            {
                _ = Front.Show(new Shown { Kind = "toast", Message = $"no such file: {path}" }, false);
                return null;
            }
            return new FileResult(path);
        }
    }

    /// <summary>A JSON file of named groups of string values, written on each change.</summary>
    sealed class JsonStore
    {
        readonly string file;
        readonly Dictionary<string, Dictionary<string, string>> groups;

        public JsonStore(string file)
        {
            this.file = file;
            groups = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(File.ReadAllText(file)) ?? new()
                : new();
        }

        public string Get(string group, string key)
        {
            lock (groups)
            {
                return groups.TryGetValue(group ?? "", out var g) && g.TryGetValue(key, out var v) ? v : null;
            }
        }

        public bool Contains(string group, string key)
        {
            lock (groups)
            {
                return groups.TryGetValue(group ?? "", out var g) && g.ContainsKey(key);
            }
        }

        public void Set(string group, string key, string value)
        {
            lock (groups)
            {
                if (!groups.TryGetValue(group ?? "", out var g))
                {
                    groups[group ?? ""] = g = new Dictionary<string, string>();
                }
                g[key] = value;
                Save();
            }
        }

        public bool Remove(string group, string key)
        {
            lock (groups)
            {
                var removed = groups.TryGetValue(group ?? "", out var g) && g.Remove(key);
                Save();
                return removed;
            }
        }

        public void Clear(string group)
        {
            lock (groups)
            {
                groups.Remove(group ?? "");
                Save();
            }
        }

        void Save() => File.WriteAllText(file, JsonSerializer.Serialize(groups, new JsonSerializerOptions { WriteIndented = true }));
    }

    sealed class JsonPreferences : IPreferences
    {
        readonly JsonStore store;

        public JsonPreferences(string file)
        {
            store = new JsonStore(file);
        }

        public bool ContainsKey(string key, string sharedName = null) => store.Contains(sharedName, key);

        public void Remove(string key, string sharedName = null) => store.Remove(sharedName, key);

        public void Clear(string sharedName = null) => store.Clear(sharedName);

        public void Set<T>(string key, T value, string sharedName = null)
        {
            if (value == null)
            {
                store.Remove(sharedName, key);
                return;
            }
            // Here a value of any type is stored through its text form, whereas MAUI's Preferences
            // throws NotSupportedException for a type outside its fixed list of supported types.
            string text = value switch
            {
                DateTime d => d.ToBinary().ToString(CultureInfo.InvariantCulture),
                DateTimeOffset o => o.ToString("O", CultureInfo.InvariantCulture),
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString(),
            };
            store.Set(sharedName, key, text);
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            var text = store.Get(sharedName, key);
            if (text == null)
            {
                return defaultValue;
            }
            try
            {
                var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                object value = type == typeof(string) ? text
                    : type == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
                    : type == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture)
                    : Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                return (T)value;
            }
            catch (FormatException)
            {
                return defaultValue;
            }
        }
    }

    /// <summary>
    /// Here values lie unencrypted in a JSON file under the data folder, whereas SecureStorage on
    /// Android encrypts them before storing them.
    /// </summary>
    sealed class JsonSecureStorage : ISecureStorage
    {
        readonly JsonStore store;

        public JsonSecureStorage(string file)
        {
            store = new JsonStore(file);
        }

        public Task<string> GetAsync(string key) => Task.FromResult(store.Get(null, key));

        public Task SetAsync(string key, string value)
        {
            store.Set(null, key, value);
            return Task.CompletedTask;
        }

        public bool Remove(string key) => store.Remove(null, key);

        public void RemoveAll() => store.Clear(null);
    }

    sealed class HostFileSystem : IFileSystem
    {
        public HostFileSystem(string appData, string cache)
        {
            AppDataDirectory = appData;
            CacheDirectory = cache;
        }

        public string CacheDirectory { get; }

        public string AppDataDirectory { get; }

        public Task<Stream> OpenAppPackageFileAsync(string filename)
        {
            var path = Find(filename) ?? throw new FileNotFoundException("not in the app package", filename);
            return Task.FromResult<Stream>(File.OpenRead(path));
        }

        public Task<bool> AppPackageFileExistsAsync(string filename) => Task.FromResult(Find(filename) != null);

        /// <summary>The app package's raw assets: beside the host, or src/Resources/Raw of the work tree.</summary>
        static string Find(string filename)
        {
            var here = Path.Combine(AppContext.BaseDirectory, filename);
            if (File.Exists(here))
            {
                return here;
            }
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var raw = Path.Combine(dir.FullName, "src", "Resources", "Raw", filename);
                if (File.Exists(raw))
                {
                    return raw;
                }
            }
            return null;
        }
    }

    sealed class HostAppInfo : IAppInfo
    {
        public string PackageName => "com.lorvarel.r1";

        public string Name => "RalriVio";

        public string VersionString => "1.0";

        public Version Version => new Version(1, 0);

        public string BuildString => "1";

        public void ShowSettingsUI() => Services.Launch("settings", "the app's system settings");

        /// <summary>
        /// Here the theme is always Light, whereas AppInfo on the device reports the system's
        /// current light or dark setting.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;

        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;
    }

    sealed class HostDeviceInfo : IDeviceInfo
    {
        public string Model => "host";

        public string Manufacturer => "RalriVio host";

        public string Name => Environment.MachineName;

        public string VersionString => "14";

        public Version Version => new Version(14, 0);

        public DevicePlatform Platform => DevicePlatform.Android;

        public DeviceIdiom Idiom => DeviceIdiom.Phone;

        public DeviceType DeviceType => DeviceType.Physical;
    }

    sealed class HostDeviceDisplay : IDeviceDisplay
    {
        /// <summary>
        /// Here KeepScreenOn only holds the value, whereas on the device setting it changes the
        /// window's keep-screen-on flag.
        /// </summary>
        public bool KeepScreenOn { get; set; }

        /// <summary>
        /// Here the display is always a 1080 by 2400 portrait screen at density 2.625 and 60 Hz,
        /// and MainDisplayInfoChanged drops its handlers, so no change is ever reported, unlike
        /// DeviceDisplay on the device.
        /// </summary>
        public DisplayInfo MainDisplayInfo => new DisplayInfo(1080, 2400, 2.625, DisplayOrientation.Portrait, DisplayRotation.Rotation0, 60);

        public event EventHandler<DisplayInfoChangedEventArgs> MainDisplayInfoChanged { add { } remove { } }
    }

    sealed class HostConnectivity : IConnectivity
    {
        /// <summary>
        /// Here Connectivity always reports Wi-Fi with internet access, and ConnectivityChanged
        /// drops its handlers, whereas the device's Connectivity reads the live network state and
        /// raises the event when it changes.
        /// </summary>
        public IEnumerable<ConnectionProfile> ConnectionProfiles => new[] { ConnectionProfile.WiFi };

        public NetworkAccess NetworkAccess => NetworkAccess.Internet;

        public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged { add { } remove { } }
    }

    sealed class HostLauncher : ILauncher
    {
        /// <summary>
        /// Here every URI counts as openable, whereas Launcher on the device checks whether an
        /// installed app can handle the URI, and there TryOpenAsync returns false when none can.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        public Task<bool> OpenAsync(Uri uri)
        {
            Services.Launch("open", uri.ToString());
            return Task.FromResult(true);
        }

        public Task<bool> OpenAsync(OpenFileRequest request)
        {
            Services.Launch("open file", $"{request.File?.FullPath} {request.File?.ContentType}".Trim());
            return Task.FromResult(true);
        }

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);
    }

    sealed class HostBrowser : IBrowser
    {
        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options)
        {
            Services.Launch("browser", uri.ToString());
            return Task.FromResult(true);
        }
    }

    /// <summary>
    /// The web sign-in (Google, Facebook): shows the address it would open and comes back with an
    /// empty result, no code and no token, so nobody is signed in.
    /// </summary>
    sealed class HostWebAuthenticator : IWebAuthenticator
    {
        public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions webAuthenticatorOptions) =>
            AuthenticateAsync(webAuthenticatorOptions, CancellationToken.None);

        public Task<WebAuthenticatorResult> AuthenticateAsync(WebAuthenticatorOptions webAuthenticatorOptions, CancellationToken cancellationToken)
        {
            Services.Launch("sign-in", webAuthenticatorOptions?.Url?.ToString());
            return Task.FromResult(new WebAuthenticatorResult());
        }
    }

    sealed class HostEmail : IEmail
    {
        /// <summary>
        /// Here compose is always reported as supported, whereas on the device it depends on an
        /// installed email app.
        /// </summary>
        public bool IsComposeSupported => true;

        public Task ComposeAsync(EmailMessage message)
        {
            Services.Launch("email", $"to {string.Join(", ", message?.To ?? new List<string>())}: {message?.Subject} {message?.Body}".Trim());
            return Task.CompletedTask;
        }
    }

    sealed class HostSms : ISms
    {
        public bool IsComposeSupported => true;

        public Task ComposeAsync(SmsMessage message)
        {
            Services.Launch("sms", $"to {string.Join(", ", message?.Recipients ?? new List<string>())}: {message?.Body}".Trim());
            return Task.CompletedTask;
        }
    }

    sealed class HostPhoneDialer : IPhoneDialer
    {
        public bool IsSupported => true;

        /// <summary>
        /// Here any number is shown, even a null or empty one, whereas PhoneDialer.Open throws
        /// ArgumentNullException for a null or empty number.
        /// </summary>
        public void Open(string number) => Services.Launch("dial", number);
    }

    sealed class HostMap : IMap
    {
        public Task OpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            Services.Launch("map", FormattableString.Invariant($"{latitude}, {longitude} {options?.Name}").Trim());
            return Task.CompletedTask;
        }

        public Task OpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            var place = placemark == null ? "" : $"{placemark.Thoroughfare} {placemark.Locality} {placemark.AdminArea} {placemark.PostalCode} {placemark.CountryName}";
            Services.Launch("map", $"{place} {options?.Name}".Trim());
            return Task.CompletedTask;
        }

        public async Task<bool> TryOpenAsync(double latitude, double longitude, MapLaunchOptions options)
        {
            await OpenAsync(latitude, longitude, options);
            return true;
        }

        public async Task<bool> TryOpenAsync(Placemark placemark, MapLaunchOptions options)
        {
            await OpenAsync(placemark, options);
            return true;
        }
    }

    sealed class HostShare : IShare
    {
        public Task RequestAsync(ShareTextRequest request)
        {
            Services.Launch("share", $"{request?.Title} {request?.Text} {request?.Uri}".Trim());
            return Task.CompletedTask;
        }

        public Task RequestAsync(ShareFileRequest request)
        {
            Services.Launch("share file", $"{request?.Title} {request?.File?.FullPath}".Trim());
            return Task.CompletedTask;
        }

        public Task RequestAsync(ShareMultipleFilesRequest request)
        {
            Services.Launch("share files", $"{request?.Title} {string.Join(", ", request?.Files?.Select(f => f.FullPath) ?? Array.Empty<string>())}".Trim());
            return Task.CompletedTask;
        }
    }

    sealed class HostClipboard : IClipboard
    {
        /// <summary>
        /// Here the text lives only in this object, so it is not the system clipboard and is lost
        /// at the end of each run, whereas the device's Clipboard reads and writes the system
        /// clipboard.
        /// </summary>
        string text;

        public bool HasText => !string.IsNullOrEmpty(text);

        public Task SetTextAsync(string text)
        {
            this.text = text;
            ClipboardContentChanged?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task<string> GetTextAsync() => Task.FromResult(text);

        public event EventHandler<EventArgs> ClipboardContentChanged;
    }

    sealed class HostFilePicker : IFilePicker
    {
        public Task<FileResult> PickAsync(PickOptions options = null)
            => Services.AskPath("pick a file", $"{options?.PickerTitle} {Types(options)}".Trim());

        /// <summary>
        /// Here at most one file comes back because the user answers with a single path, whereas
        /// the device's picker lets the user choose several files.
        /// </summary>
        public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var file = await PickAsync(options);
            return file == null ? Array.Empty<FileResult>() : new[] { file };
        }

        static string Types(PickOptions options)
        {
            var types = options?.FileTypes?.Value;
            return types == null ? "" : "(" + string.Join(", ", types) + ")";
        }
    }

    sealed class HostMediaPicker : IMediaPicker
    {
        /// <summary>
        /// Here capture is always reported as supported, and capturing asks for the path of an
        /// existing file, whereas the device's MediaPicker uses the camera.
        /// </summary>
        public bool IsCaptureSupported => true;

        public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Services.AskPath("pick a photo", options?.Title ?? "");

        public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Services.AskPath("take a photo", options?.Title ?? "");

        public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Services.AskPath("pick a video", options?.Title ?? "");

        public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Services.AskPath("record a video", options?.Title ?? "");

        public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null)
        {
            var file = await PickPhotoAsync(options);
            return file == null ? new List<FileResult>() : new List<FileResult> { file };
        }

        public async Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null)
        {
            var file = await PickVideoAsync(options);
            return file == null ? new List<FileResult>() : new List<FileResult> { file };
        }
    }

    /// <summary>Essentials' version history, kept in the preferences as Essentials does.</summary>
    sealed class HostVersionTracking : IVersionTracking
    {
        const string Shared = "Microsoft.Maui.Essentials.versiontracking";
        readonly IPreferences preferences;
        readonly IAppInfo appInfo;
        List<string> versions;
        List<string> builds;

        public HostVersionTracking(IPreferences preferences, IAppInfo appInfo)
        {
            this.preferences = preferences;
            this.appInfo = appInfo;
        }

        public void Track()
        {
            if (versions != null)
            {
                return;
            }
            IsFirstLaunchEver = !preferences.ContainsKey("VersionTrailKey", Shared);
            versions = Read("VersionTrailKey");
            builds = Read("BuildTrailKey");
            IsFirstLaunchForCurrentVersion = !versions.Contains(CurrentVersion);
            IsFirstLaunchForCurrentBuild = !builds.Contains(CurrentBuild);
            if (IsFirstLaunchForCurrentVersion)
            {
                versions.Add(CurrentVersion);
            }
            if (IsFirstLaunchForCurrentBuild)
            {
                builds.Add(CurrentBuild);
            }
            preferences.Set("VersionTrailKey", string.Join("|", versions), Shared);
            preferences.Set("BuildTrailKey", string.Join("|", builds), Shared);
        }

        List<string> Read(string key)
            => preferences.Get(key, "", Shared).Split('|', StringSplitOptions.RemoveEmptyEntries).ToList();

        public bool IsFirstLaunchForVersion(string version) => Tracked().CurrentVersion == version && IsFirstLaunchForCurrentVersion;

        public bool IsFirstLaunchForBuild(string build) => Tracked().CurrentBuild == build && IsFirstLaunchForCurrentBuild;

        HostVersionTracking Tracked()
        {
            Track();
            return this;
        }

        public bool IsFirstLaunchEver { get; private set; }

        public bool IsFirstLaunchForCurrentVersion { get; private set; }

        public bool IsFirstLaunchForCurrentBuild { get; private set; }

        public string CurrentVersion => appInfo.VersionString;

        public string CurrentBuild => appInfo.BuildString;

        public string PreviousVersion => Previous(Tracked().versions, CurrentVersion);

        public string PreviousBuild => Previous(Tracked().builds, CurrentBuild);

        public string FirstInstalledVersion => Tracked().versions.FirstOrDefault();

        public string FirstInstalledBuild => Tracked().builds.FirstOrDefault();

        public IReadOnlyList<string> VersionHistory => Tracked().versions;

        public IReadOnlyList<string> BuildHistory => Tracked().builds;

        static string Previous(List<string> trail, string current)
        {
            var index = trail.IndexOf(current);
            return index > 0 ? trail[index - 1] : null;
        }
    }
}

namespace StandIn.Host
{
    /// <summary>
    /// Stands in for the Android platform's named font sizes (FontSize="Small" in XAML): the
    /// sizes in device-independent units that Android's Material text styles use.
    /// </summary>
    sealed class HostFontNamedSizes : Microsoft.Maui.Controls.Internals.IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Header => 96,
            NamedSize.Title => 24,
            NamedSize.Subtitle => 16,
            NamedSize.Caption => 12,
            _ => 14,
        };
    }
}
