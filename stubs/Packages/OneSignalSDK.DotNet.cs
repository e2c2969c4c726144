// Stands in for the NuGet package OneSignalSDK.DotNet (not served here): a small stand-in written from
// the app's calls. Nothing is sent: what the app sets is stored.
using OneSignalSDK.DotNet.Core.Debug;
using OneSignalSDK.DotNet.Core.Notifications;

namespace OneSignalSDK.DotNet
{
    public static class OneSignal
    {
        public static DebugManager Debug { get; } = new();

        public static NotificationsManager Notifications { get; } = new();

        /// <summary>The app id given to Initialize.</summary>
        public static string AppId { get; private set; }

        /// <summary>The external user id given to Login.</summary>
        public static string ExternalId { get; private set; }

        public static void Initialize(string appId)
        {
            AppId = appId;
        }

        public static void Login(string externalId)
        {
            ExternalId = externalId;
        }
    }
}

namespace OneSignalSDK.DotNet.Core.Debug
{
    public enum LogLevel
    {
        WARN,
        VERBOSE
    }

    public class DebugManager
    {
        public LogLevel LogLevel { get; set; } = LogLevel.WARN;
    }
}

namespace OneSignalSDK.DotNet.Core.Notifications
{
    public class NotificationsManager
    {
        /// <summary>True once permission has been asked for (and, here, granted).</summary>
        public bool Permission { get; private set; }

        public Task<bool> RequestPermissionAsync(bool fallbackToSettings)
        {
            Permission = true;
            return Task.FromResult(true);
        }
    }
}
