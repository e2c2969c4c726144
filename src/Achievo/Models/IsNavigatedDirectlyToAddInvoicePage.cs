
namespace ALNERIO.Achievo.Models
{
    /// <summary>
    /// Static flag, initially true; it keeps its value across navigations until code resets it.
    /// </summary>
    public class IsNavigatedDirectlyToAddInvoicePage
    {
        /// <summary>
        /// To Check if user Navigating to Additional Invoice page directly when he didnt Continure to Review page
        /// </summary>
        public static bool isNavigatedDirectly { get; set; } = true;
    }
}
