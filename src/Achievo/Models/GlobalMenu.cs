/*
 * A flat set of boolean flags named after account and information pages. With no JSON attributes,
 * keys map by property name, and any flag missing from the reply stays false.
 */
namespace ALNERIO.Achievo.Models
{
    public class GlobalMenu
    {
        public bool cookies { get; set; }

        public bool termsOfUse { get; set; }

        public bool points { get; set; }

        public bool changePassword { get; set; }

        public bool notificationPreference { get; set; }

        public bool pointStatement { get; set; }

        public bool experience { get; set; }

        public bool merchandise { get; set; }

        public bool accessAdvice { get; set; }

        public bool securityQuestion { get; set; }

        public bool contactUs { get; set; }

        public bool viewProfile { get; set; }

        public bool privacyPolicy { get; set; }
    }
}
