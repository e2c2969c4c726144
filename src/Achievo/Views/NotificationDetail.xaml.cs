using Mopups.Pages;
using Mopups.Services;
using static ALNERIO.Achievo.Models.NotificationModel;

namespace ALNERIO.Achievo.Views;

/// <summary>
/// Popup with one notification's title, date and message. The list page listens to Disappearing
/// to reload itself when this closes.
/// </summary>
public partial class NotificationDetail : PopupPage
{
    public NotificationDetail(NotificationDetails notificationDetails)
    {
        InitializeComponent();
        BindingContext = notificationDetails;
    }

    private async void Close_Clicked(object sender, EventArgs e)
    {
        try
        {
            await MopupService.Instance.PopAsync(true);
        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Returning true keeps the back press from reaching the page underneath; the popup is closed
    /// without awaiting.
    /// </summary>
    protected override bool OnBackButtonPressed()
    {
        MopupService.Instance.PopAsync(true);
        return true;
    }
}
