/*
 * Carries profile edits; ImageURL holds raw image bytes, not a string.
 */
namespace ALNERIO.Achievo.Models
{
    public class EditProfileModel
    {
        public string? FirstName { get; set; }
        public string? PhoneNumber { get; set; }
        public byte[]? ImageURL { get; set; }
    }
}
