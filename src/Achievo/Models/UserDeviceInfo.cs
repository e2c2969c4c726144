/*
 * Holds a user's device registration record: ids, device descriptors typed as object, a
 * fingerprint flag and a status flag, with no logic.
 */
namespace ALNERIO.Achievo.Models
{
    public class UserDeviceInfo
    {
        public string userId { get; set; }
        public string playerId { get; set; }
        public object deviceName { get; set; }
        public object deviceMake { get; set; }
        public bool isFingerPrintEnabled { get; set; }
        public object osVersion { get; set; }
        public object platformType { get; set; }
        public bool status { get; set; }
    }
}
