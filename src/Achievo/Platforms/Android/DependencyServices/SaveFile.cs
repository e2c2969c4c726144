using Android.OS;
using ALNERIO.Achievo.DependencyServices;

namespace ALNERIO.Achievo.Platforms.Android.DependencyServices
{
    /// <summary>
    /// Class to implement control for saving a file 
    /// </summary>
    public class SaveFile : ISave
    {
        /// <summary>
        /// Method to control the saving of file on the device
        /// </summary>
        /// <param name="stream">file in stream</param>
        /// <param name="thefilename">filename which was communicated</param>
        /// <returns>String type of the saved document</returns>
        public string Save(byte[] stream, string thefilename)
        {
            try
            {
                // Writes straight into the shared Downloads folder under the given name. A file
                // already there with that name is overwritten.
                File.WriteAllBytes(Path.Combine(Path.Combine(global::Android.OS.Environment.ExternalStorageDirectory!.AbsolutePath, global::Android.OS.Environment.DirectoryDownloads).ToString(), thefilename), stream);
                Task.Delay(3000);

            }
            catch (Exception)
            {
                // Any failure returns an empty string instead of throwing. "Success" is the only
                // other result.
                return string.Empty;
            }
            return "Success";
        }

        /// <summary>
        /// Method to verify the device for secondary memory and to check its space
        /// </summary>
        /// <returns>Bool</returns>
        public bool isFreeSpaceAvailable()
        {
            Double totalSpace = global::Android.OS.Environment.ExternalStorageDirectory!.TotalSpace;
            Double freeSpace = global::Android.OS.Environment.ExternalStorageDirectory!.UsableSpace;
            // Free space is judged as a share of the whole volume: 20 GB usable of 100 GB gives
            // 0.2 and passes, 19 GB fails.
            return (freeSpace / totalSpace >= 0.2) ? true : false;

        }
    }
}
