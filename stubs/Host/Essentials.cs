// Stands in for the phone's side of MAUI Essentials (plain net10.0 has none): Preferences and
// SecureStorage kept in JSON files of the data directory, Connectivity switched by the user,
// AppInfo and DeviceInfo of a fixed stand-in device (VersionTracking then works on Preferences),
// Launcher/Browser/Email/PhoneDialer that print what they were asked, MediaPicker/FilePicker that
// ask for a file path. They go in through Essentials' internal SetDefault/SetCurrent seams;
// MainThread through its internal SetCustomImplementation; Permissions (granted) and reading a
// picked file, which have no seam, are patched with Harmony.
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using HarmonyLib;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.Devices;
using Microsoft.Maui.Media;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;

namespace Achievo.Host;

/// <summary>
/// Install hands each Essentials facade its implementation through a static method found by
/// reflection, throwing MissingMethodException when that method is absent. It then uses Harmony to
/// patch permissions and file reading. Preferences and secure storage both use JsonStore, which
/// changes its dictionary under a lock and, on each change, rewrites the whole file through a
/// temporary file.
/// </summary>
static class Essentials
{
    const BindingFlags Static = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

    public static void Install(PhoneHost host, string dataDir)
    {
        var preferences = new FilePreferences(Path.Combine(dataDir, "preferences.json"));
        Seam(typeof(Preferences), "SetDefault", preferences);
        Seam(typeof(SecureStorage), "SetDefault", new FileSecureStorage(Path.Combine(dataDir, "secure-storage.json")));
        Seam(typeof(AppInfo), "SetCurrent", new StandInAppInfo());
        Seam(typeof(DeviceInfo), "SetCurrent", new StandInDevice());
        Seam(typeof(Connectivity), "SetCurrent", host.Network);
        Seam(typeof(Launcher), "SetDefault", new PrintingLauncher(host));
        Seam(typeof(Browser), "SetDefault", new PrintingLauncher(host));
        Seam(typeof(Email), "SetDefault", new PrintingLauncher(host));
        Seam(typeof(PhoneDialer), "SetDefault", new PrintingLauncher(host));
        Seam(typeof(MediaPicker), "SetDefault", new AskingPicker(host));
        Seam(typeof(FilePicker), "SetDefault", new AskingPicker(host));
        typeof(MainThread).GetMethod("SetCustomImplementation", Static)
            .Invoke(null, new object[] { (Func<bool>)(() => host.Ui.IsUiThread), (Action<Action>)(action => host.Ui.Dispatch(action)) });

        var harmony = new Harmony("achievo.host");
        var permission = typeof(Permissions.BasePlatformPermission);
        var granted = new HarmonyMethod(typeof(Essentials).GetMethod(nameof(Granted), Static));
        harmony.Patch(permission.GetMethod(nameof(Permissions.BasePlatformPermission.CheckStatusAsync)), prefix: granted);
        harmony.Patch(permission.GetMethod(nameof(Permissions.BasePlatformPermission.RequestAsync)), prefix: granted);
        harmony.Patch(
            typeof(FileBase).GetMethod("PlatformOpenReadAsync", BindingFlags.Instance | BindingFlags.NonPublic),
            prefix: new HarmonyMethod(typeof(Essentials).GetMethod(nameof(OpenRead), Static)));
    }

    static void Seam(Type type, string method, object implementation) =>
        (type.GetMethod(method, Static) ?? throw new MissingMethodException(type.FullName, method))
            .Invoke(null, new[] { implementation });

    /// <summary>
    /// Every permission check and request reports Granted without asking. On a real phone, MAUI
    /// returns the status the user has chosen.
    /// </summary>
    static bool Granted(ref Task<PermissionStatus> __result)
    {
        __result = Task.FromResult(PermissionStatus.Granted);
        return false;
    }

    /// <summary>
    /// A picked file is read straight from disk by its full path, with no platform file access.
    /// </summary>
    static bool OpenRead(FileBase __instance, ref Task<Stream> __result)
    {
        __result = Task.FromResult<Stream>(File.OpenRead(__instance.FullPath));
        return false;
    }

    /// <summary>A dictionary of strings kept in a JSON file, written on every change.</summary>
    sealed class JsonStore
    {
        readonly string file;
        readonly Dictionary<string, string> values;

        public JsonStore(string file)
        {
            this.file = file;
            values = File.Exists(file)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) ?? new()
                : new();
        }

        public bool TryGet(string key, out string value)
        {
            lock (values)
            {
                return values.TryGetValue(key, out value);
            }
        }

        public bool Change(Func<Dictionary<string, string>, bool> change)
        {
            lock (values)
            {
                if (!change(values))
                {
                    return false;
                }

                var temp = file + ".tmp";
                File.WriteAllText(temp, JsonSerializer.Serialize(values, new JsonSerializerOptions { WriteIndented = true }));
                File.Move(temp, file, true);
                return true;
            }
        }
    }

    /// <summary>Preferences: "sharedName/key" -> the value as invariant text (DateTime as its binary form, as MAUI keeps it).</summary>
    sealed class FilePreferences : IPreferences
    {
        readonly JsonStore store;

        public FilePreferences(string file) => store = new JsonStore(file);

        public bool ContainsKey(string key, string sharedName = null) => store.TryGet(Key(key, sharedName), out _);

        public void Remove(string key, string sharedName = null) => store.Change(v => v.Remove(Key(key, sharedName)));

        public void Clear(string sharedName = null) =>
            store.Change(v => v.Keys.Where(k => k.StartsWith(sharedName + "/", StringComparison.Ordinal)).ToList().Count(v.Remove) > 0);

        /// <summary>
        /// Any value is turned into text. MAUI's Preferences instead throws NotSupportedException
        /// for types it does not support.
        /// </summary>
        public void Set<T>(string key, T value, string sharedName = null)
        {
            if (value is null)
            {
                Remove(key, sharedName);
                return;
            }

            var text = value switch
            {
                DateTime date => date.ToBinary().ToString(CultureInfo.InvariantCulture),
                DateTimeOffset offset => offset.ToString("O", CultureInfo.InvariantCulture),
                IFormattable formattable => formattable.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString(),
            };
            store.Change(v =>
            {
                v[Key(key, sharedName)] = text;
                return true;
            });
        }

        public T Get<T>(string key, T defaultValue, string sharedName = null)
        {
            if (!store.TryGet(Key(key, sharedName), out var text))
            {
                return defaultValue;
            }

            object value = typeof(T) == typeof(DateTime) ? DateTime.FromBinary(long.Parse(text, CultureInfo.InvariantCulture))
                : typeof(T) == typeof(DateTimeOffset) ? DateTimeOffset.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind)
                : Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            return (T)value;
        }

        static string Key(string key, string sharedName) => (sharedName ?? "") + "/" + key;
    }

    /// <summary>
    /// Values are stored as plain text in the JSON file. MAUI's secure storage on Android encrypts
    /// them.
    /// </summary>
    sealed class FileSecureStorage : ISecureStorage
    {
        readonly JsonStore store;

        public FileSecureStorage(string file) => store = new JsonStore(file);

        public Task<string> GetAsync(string key)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(key);
            return Task.FromResult(store.TryGet(key, out var value) ? value : null);
        }

        public Task SetAsync(string key, string value)
        {
            ArgumentException.ThrowIfNullOrWhiteSpace(key);
            ArgumentNullException.ThrowIfNull(value);
            store.Change(v =>
            {
                v[key] = value;
                return true;
            });
            return Task.CompletedTask;
        }

        public bool Remove(string key) => store.Change(v => v.Remove(key));

        public void RemoveAll() => store.Change(v =>
        {
            v.Clear();
            return true;
        });
    }

    sealed class StandInAppInfo : IAppInfo
    {
        public string PackageName => Android.App.Application.AppPackageName;

        public string Name => "Achievo";

        public string VersionString => "1.0";

        public Version Version => new(1, 0);

        public string BuildString => "1";

        /// <summary>
        /// The theme is always Light. MAUI reports the theme the system is set to.
        /// </summary>
        public AppTheme RequestedTheme => AppTheme.Light;

        public AppPackagingModel PackagingModel => AppPackagingModel.Packaged;

        public LayoutDirection RequestedLayoutDirection => LayoutDirection.LeftToRight;

        /// <summary>
        /// Prints a line instead of opening the system settings screen.
        /// </summary>
        public void ShowSettingsUI() => Console.WriteLine("[settings] the app's settings screen");
    }

    sealed class StandInDevice : IDeviceInfo
    {
        public string Model => "Pixel 7";

        public string Manufacturer => "Google";

        public string Name => "Phone Host";

        public string VersionString => "14";

        public Version Version => new(14, 0);

        public DevicePlatform Platform => DevicePlatform.Android;

        public DeviceIdiom Idiom => DeviceIdiom.Phone;

        public DeviceType DeviceType => DeviceType.Physical;
    }

    /// <summary>Launcher, Browser, Email and PhoneDialer: each prints what it was asked to open.</summary>
    sealed class PrintingLauncher : ILauncher, IBrowser, IEmail, IPhoneDialer
    {
        readonly PhoneHost host;

        public PrintingLauncher(PhoneHost host) => this.host = host;

        public bool IsComposeSupported => true;

        public bool IsSupported => true;

        /// <summary>
        /// Every URI is reported as openable. MAUI checks whether an installed app can handle it.
        /// </summary>
        public Task<bool> CanOpenAsync(Uri uri) => Task.FromResult(true);

        /// <summary>
        /// Reports success after printing, without opening anything.
        /// </summary>
        public Task<bool> OpenAsync(Uri uri) => Print("[launcher] open " + uri);

        public Task<bool> OpenAsync(OpenFileRequest request) => Print("[launcher] open file " + request.File?.FullPath);

        public Task<bool> TryOpenAsync(Uri uri) => OpenAsync(uri);

        public Task<bool> OpenAsync(Uri uri, BrowserLaunchOptions options) => Print("[browser] open " + uri);

        public Task ComposeAsync(EmailMessage message) =>
            Print($"[email] to {string.Join(", ", message?.To ?? new())}: {message?.Subject}\n{message?.Body}");

        public void Open(string number) => Print("[dialer] call " + number);

        Task<bool> Print(string text)
        {
            host.Message(text);
            return Task.FromResult(true);
        }
    }

    /// <summary>MediaPicker and FilePicker: the user types the path of the file picked (or cancel).</summary>
    sealed class AskingPicker : IMediaPicker, IFilePicker
    {
        readonly PhoneHost host;

        public AskingPicker(PhoneHost host) => this.host = host;

        public bool IsCaptureSupported => true;

        public Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null) => Ask("pick a photo");

        public Task<FileResult> CapturePhotoAsync(MediaPickerOptions options = null) => Ask("take a photo");

        public Task<FileResult> PickVideoAsync(MediaPickerOptions options = null) => Ask("pick a video");

        public Task<FileResult> CaptureVideoAsync(MediaPickerOptions options = null) => Ask("record a video");

        public async Task<List<FileResult>> PickPhotosAsync(MediaPickerOptions options = null) => List(await Ask("pick photos"));

        public async Task<List<FileResult>> PickVideosAsync(MediaPickerOptions options = null) => List(await Ask("pick videos"));

        public Task<FileResult> PickAsync(PickOptions options = null) => Ask("pick a file" + (options?.PickerTitle is { } title ? $" ({title})" : ""));

        /// <summary>
        /// Returns at most one file, because the user types a single path. MAUI's picker lets the
        /// user choose several files.
        /// </summary>
        public async Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null) => List(await PickAsync(options));

        static List<FileResult> List(FileResult file) => file == null ? new() : new() { file };

        async Task<FileResult> Ask(string what)
        {
            while (true)
            {
                var path = await host.Ask($"{what}: type a file path, or cancel");
                if (string.IsNullOrWhiteSpace(path) || path.Trim() == "cancel")
                {
                    return null;
                }

                path = Path.GetFullPath(path.Trim());
                if (File.Exists(path))
                {
                    return new FileResult(path, ContentType(path));
                }

                host.Message("no such file: " + path);
            }
        }

        static string ContentType(string path) => Path.GetExtension(path).ToLowerInvariant() switch
        {
            ".jpg" or ".jpeg" => "image/jpeg",
            ".png" => "image/png",
            ".gif" => "image/gif",
            ".pdf" => "application/pdf",
            ".mp4" => "video/mp4",
            ".txt" => "text/plain",
            _ => "application/octet-stream",
        };
    }
}

/// <summary>The network, switched by the user (online / offline).</summary>
public sealed class StandInNetwork : IConnectivity
{
    bool online = true;

    /// <summary>
    /// When online, the only profile reported is WiFi.
    /// </summary>
    public IEnumerable<ConnectionProfile> ConnectionProfiles => online ? new[] { ConnectionProfile.WiFi } : Array.Empty<ConnectionProfile>();

    public NetworkAccess NetworkAccess => online ? NetworkAccess.Internet : NetworkAccess.None;

    public event EventHandler<ConnectivityChangedEventArgs> ConnectivityChanged;

    /// <summary>Switches the network; raises ConnectivityChanged when it changes (call it on the UI thread).</summary>
    public void Set(bool isOnline)
    {
        if (online == isOnline)
        {
            return;
        }

        online = isOnline;
        ConnectivityChanged?.Invoke(this, new ConnectivityChangedEventArgs(NetworkAccess, ConnectionProfiles));
    }
}
