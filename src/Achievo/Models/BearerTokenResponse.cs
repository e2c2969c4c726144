using System;
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// The token endpoint's answer (password, OTP, fingerprint and refresh sign-in). The raw JSON
    /// is kept in SecureStorage under AppStrings.TokenResponse and read back at
    /// start-up, so the keys below are those of the stored text as well.
    /// </summary>
    public class BearerTokenResponse
    {
        [JsonProperty("access_token")]
        public string AccessToken { get; set; }

        [JsonProperty("refresh_token")]
        public string RefreshToken { get; set; }

        /// <summary>
        /// When the access token runs out (UTC); the splash screen signs in automatically only
        /// while its date is today or later.
        /// </summary>
        [JsonProperty("expiresUTC")]
        public DateTime ExpiresUtc { get; set; }
    }
}
