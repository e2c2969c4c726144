/*
 * Carries only ModelState, matched to the JSON key by property name.
 */
using Newtonsoft.Json;

namespace ALNERIO.Achievo.Models;

public class ValidateSalesClaimErrorResponse
{
    public ModelState? ModelState { get; set; }
}
