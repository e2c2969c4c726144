using System.Threading.Tasks;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// The device checks behind GetAvailabilityAsync. Face sign-in goes through the same biometric
    /// service as the fingerprint, so both checks ask that service what the device offers.
    /// </summary>
    public partial class CrossFacialId
    {
        /// <summary>
        /// True when the device has a biometric sensor and an API to reach it, whether or not
        /// anything is enrolled yet.
        /// </summary>
        public async Task<bool> CheckIfDeviceSupportsFacialRecognition()
        {
            var availability = await CrossFingerprint.Current.GetAvailabilityAsync();
            return availability != FingerprintAvailability.NoApi
                && availability != FingerprintAvailability.NoImplementation
                && availability != FingerprintAvailability.NoSensor;
        }

        /// <summary>
        /// True only when the user has enrolled a biometric and the app may use it.
        /// </summary>
        public async Task<bool> CheckIfUserHasSetupFacialRecognition()
        {
            var availability = await CrossFingerprint.Current.GetAvailabilityAsync();
            return availability == FingerprintAvailability.Available;
        }
    }
}
