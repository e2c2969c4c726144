/*
 * Reads a rewards single sign-on reply: a redirect URL and a session ID, each through its JSON
 * name.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models;
public class RewardsSSO
{
    [JsonProperty("redirectUrl")]
    public string RedirectURL { get; set; }
    [JsonProperty("sessionID")]
    public string SessionID { get; set; }
}
