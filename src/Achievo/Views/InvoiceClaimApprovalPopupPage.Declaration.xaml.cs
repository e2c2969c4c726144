using Mopups.Pages;
using Newtonsoft.Json;
using System.Net.Http;
using System.Web;
using Microsoft.Maui.Controls;

namespace ALNERIO.Achievo.Views
{
    public partial class InvoiceClaimApprovalPopupPage : PopupPage
    {
        
    }
}
