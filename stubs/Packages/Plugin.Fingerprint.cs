// Stands in for the NuGet package Plugin.Fingerprint (not served here): a small stand-in written from
// the app's calls. There is no sensor: CrossFingerprint.Availability says what
// the device offers (Available by default), and AuthenticateAsync waits until a host answers it with
// CrossFingerprint.Answer (the host's `finger ok|fail`).
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public enum FingerprintAvailability
    {
        Available,
        NoImplementation,
        NoApi,
        NoPermission,
        NoSensor,
        NoFingerprint,
        Denied,
        NoFallback
    }

    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason)
        {
            Title = title;
            Reason = reason;
        }

        public string Title { get; }

        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }

        public string ErrorMessage { get; set; }
    }

    public interface IFingerprint
    {
        Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false);

        Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig);
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        static readonly object Gate = new();
        static TaskCompletionSource<FingerprintAuthenticationResult> pending;

        /// <summary>The implementation; a host may replace it.</summary>
        public static IFingerprint Current { get; set; } = new StandInFingerprint();

        /// <summary>What GetAvailabilityAsync reports. Available by default.</summary>
        public static FingerprintAvailability Availability { get; set; } = FingerprintAvailability.Available;

        /// <summary>The request waiting for an answer, or null.</summary>
        public static AuthenticationRequestConfiguration Pending { get; private set; }

        /// <summary>
        /// Answers the waiting request: the finger was accepted (true) or not. A refusal carries
        /// <paramref name="errorMessage"/> ("Failed" by default; the app treats "Cancel" as the user
        /// cancelling). Returns false when nothing was waiting.
        /// </summary>
        public static bool Answer(bool authenticated, string errorMessage = null)
        {
            TaskCompletionSource<FingerprintAuthenticationResult> answered;
            lock (Gate)
            {
                answered = pending;
                pending = null;
                Pending = null;
            }

            return answered != null && answered.TrySetResult(new FingerprintAuthenticationResult
            {
                Authenticated = authenticated,
                ErrorMessage = authenticated ? null : errorMessage ?? "Failed",
            });
        }

        /// <summary>Android only; no activity is needed here.</summary>
        public static void SetCurrentActivityResolver(Func<object> resolver)
        {
        }

        sealed class StandInFingerprint : IFingerprint
        {
            public Task<FingerprintAvailability> GetAvailabilityAsync(bool allowAlternativeAuthentication = false) =>
                Task.FromResult(Availability);

            public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
            {
                // A new request takes the place of one still waiting, which fails.
                Answer(false);
                var request = new TaskCompletionSource<FingerprintAuthenticationResult>(TaskCreationOptions.RunContinuationsAsynchronously);
                lock (Gate)
                {
                    pending = request;
                    Pending = authRequestConfig;
                }

                Console.WriteLine($"[fingerprint] {authRequestConfig?.Title}: {authRequestConfig?.Reason} (answer: finger ok|fail)");
                return request.Task;
            }
        }
    }
}
