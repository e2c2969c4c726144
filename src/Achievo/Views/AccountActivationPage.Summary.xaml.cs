using Microsoft.Maui.Controls;
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views
{
    /// <summary>
    /// Account Activation page.
    /// </summary>
    public partial class AccountActivationPage
    {
    }
}
