/*
 * Reports facial recognition availability in order. The device check runs first, and a negative
 * result gives NoFacialId. Only after that is user enrollment checked, giving Denied or Available.
 */
using System;
using System.Threading.Tasks;

namespace ALNERIO.Achievo.ViewModels
{
    public partial class CrossFacialId
    {
        /// <summary>
        /// A single shared instance created on first access of the type.
        /// </summary>
        public static CrossFacialId Current { get; } = new CrossFacialId();

        public async Task<FacialIdAvailability> GetAvailabilityAsync()
        {
            bool isFacialAvailable = await CheckIfDeviceSupportsFacialRecognition();

            if (!isFacialAvailable)
                return FacialIdAvailability.NoFacialId;

            bool isFacialEnrolled = await CheckIfUserHasSetupFacialRecognition();
            if (!isFacialEnrolled)
                return FacialIdAvailability.Denied;

            return FacialIdAvailability.Available;
        }
    }
}
