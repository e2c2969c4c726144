// Stands in for Android's Android.Content and Android.Content.PM (can't be had here): Context with
// receiver registration, Intent and IntentFilter with real extras and actions, and a PackageManager
// whose only package is the app, signed with a certificate made from its package name (no real
// certificate exists here). A broadcast (see SmsRetriever.Deliver) reaches every receiver registered
// with a filter for its action, on the caller's thread.
using System.Text;
using Android.Content.PM;
using Android.OS;

namespace Android.Content
{
    public abstract class Context
    {
        private static readonly List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> Registered = new();

        public virtual string PackageName => Android.App.Application.AppPackageName;

        public virtual PackageManager PackageManager => new PackageManager();

        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter) =>
            RegisterReceiver(receiver, filter, ReceiverFlags.Exported);

        /// <summary>
        /// As on Android, registering the same receiver again on the same context with an equal
        /// filter is ignored, so it is still called once a broadcast.
        /// </summary>
        public virtual Intent RegisterReceiver(BroadcastReceiver receiver, IntentFilter filter, ReceiverFlags flags)
        {
            lock (Registered)
            {
                if (!Registered.Any(r => r.Context == this && r.Receiver == receiver && r.Filter.Actions.SequenceEqual(filter.Actions)))
                {
                    Registered.Add((this, receiver, filter));
                }
            }

            return null;
        }

        /// <summary>Calls OnReceive of every registered receiver whose filter has the intent's action.</summary>
        internal static void Broadcast(Intent intent)
        {
            List<(Context Context, BroadcastReceiver Receiver, IntentFilter Filter)> targets;
            lock (Registered)
            {
                targets = Registered.Where(r => r.Filter.HasAction(intent.Action)).OrderByDescending(r => r.Filter.Priority).ToList();
            }

            foreach (var (context, receiver, _) in targets)
            {
                receiver.OnReceive(context, intent);
            }
        }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    public class Intent
    {
        private Bundle _extras;

        public Intent(string action) => Action = action;

        public string Action { get; set; }

        /// <summary>The extras put on the intent, or null when there are none.</summary>
        public Bundle Extras => _extras;

        public Intent PutExtra(string name, string value) => Put(name, value);

        public Intent PutExtra(string name, IParcelable value) => Put(name, value);

        private Intent Put(string name, object value)
        {
            (_extras ??= new Bundle()).Put(name, value);
            return this;
        }
    }

    public class IntentFilter
    {
        internal readonly List<string> Actions = new();

        public IntentFilter(string action) => Actions.Add(action);

        public int Priority { get; set; }

        public bool HasAction(string action) => Actions.Contains(action);
    }

    [Flags]
    public enum ReceiverFlags
    {
        VisibleToInstantApps = 1,
        Exported = 2,
        NotExported = 4
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400
    }

    public enum ScreenOrientation
    {
        Portrait = 1
    }

    [Flags]
    public enum PackageInfoFlags
    {
        Signatures = 0x40
    }

    public class PackageManager
    {
        /// <summary>The app's own package; its signature is a made-up certificate naming the package.</summary>
        public virtual PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo
        {
            PackageName = packageName,
            Signatures = flags.HasFlag(PackageInfoFlags.Signatures)
                ? new[] { new Signature(Encoding.UTF8.GetBytes("CN=" + packageName)) }
                : null
        };
    }

    public class PackageInfo
    {
        public string PackageName { get; set; }

        public IList<Signature> Signatures { get; set; }
    }

    public class Signature
    {
        private readonly byte[] _signature;

        public Signature(byte[] signature) => _signature = signature.ToArray();

        /// <summary>The certificate as lower-case hex, as Android gives it.</summary>
        public string ToCharsString() => Convert.ToHexString(_signature).ToLowerInvariant();
    }
}
