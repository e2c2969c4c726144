/*
 * Maps a validation reply: a message plus a ModelState holding arrays of error texts per key.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models;

public class ValidateErrorResponse
{
    [JsonProperty("message")]
    public string? Message { get; set; }

    [JsonProperty("modelState")]
    public ModelState? ModelState { get; set; }
}
