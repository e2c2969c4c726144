/*
 * Maps a job role's JSON keys onto properties. The access level fields, brand and comments are
 * typed object, so their runtime type depends on the token the reply sends.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models
{
    
    public class JobRole

{
    [JsonProperty("id")]
    public string? Id { get; set; }

    [JsonProperty("description")]
    public string? Description { get; set; }

    [JsonProperty("accessLevelId")]
    public object? AccessLevelId { get; set; }

    [JsonProperty("accessLevelDescription")]
    public object? AccessLevelDescription { get; set; }

    [JsonProperty("brand")]
    public object? Brand { get; set; }

    [JsonProperty("comments")]
    public object? Comments { get; set; }

    [JsonProperty("isAttachedToUserOrAudience")]
    public bool IsAttachedToUserOrAudience { get; set; }
}
}
