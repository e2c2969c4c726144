using System.Security.Cryptography;
using System.Text;
using Android.Content;
using Android.Content.PM;

namespace ALNERIO.Achievo.Platforms.Android.OTP
{
    /// <summary>
    /// The 11-character app hash that the SMS Retriever looks for in a code SMS, so the server can
    /// add it to the messages it sends to this app.
    /// </summary>
    public static class AppHashKeyHelper
    {
        private const int NumHashedBytes = 9;
        private const int NumBase64Chars = 11;

        /// <summary>
        /// The package name and the signing certificate (hex), joined by a space and hashed with
        /// SHA-256; the first 9 bytes in base64 give the first 11 characters.
        /// </summary>
        public static string GetAppHashKey(Context context)
        {
            var signature = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.Signatures).Signatures.First().ToCharsString();
            var hash = SHA256.HashData(Encoding.UTF8.GetBytes(context.PackageName + " " + signature));
            var appHash = Convert.ToBase64String(hash, 0, NumHashedBytes).Substring(0, NumBase64Chars);
            System.Diagnostics.Debug.WriteLine("SMS Retriever app hash: " + appHash);
            return appHash;
        }
    }
}
