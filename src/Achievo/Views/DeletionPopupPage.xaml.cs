/*
 * A confirmation popup that either logs the user out or deletes one notification, depending on the
 * page name given to the constructor. The constructor attaches one of two handlers to the Yes
 * button. Logout wipes secure storage and swaps the app's root page for a login page. Delete sends
 * the stored id to the notification service and reports the result with a toast. The device back
 * button closes the popup.
 */
using Mopups.Animations;
using Mopups.Pages;
using System.Net;

using Mopups.Services;

using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Service.Services;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;

namespace ALNERIO.Achievo.Views;

public partial class DeletionPopupPage : PopupPage
{
    public string DeleteId = string.Empty;
    public DeletionPopupPage(string NotificationId, string PageName = "")
    {
        InitializeComponent();

        // The background follows the platform theme: a dark colour in dark mode, white otherwise.
        if (Microsoft.Maui.Controls.Application.Current.PlatformAppTheme == AppTheme.Dark)
        {
            redeemBlock.BackgroundColor = Color.FromHex("#121212");
        }
        else
        {
            redeemBlock.BackgroundColor = Colors.White;
        }

        DeleteId = NotificationId;
        ButtonCancel.Text = "Cancel";
        ButtonYes.Text = "Yes";

        // Only the exact value "Logout" selects logout. Any other value, including the default
        // empty string, selects deletion. Each instance attaches exactly one handler to the Yes
        // button.
        if(PageName == "Logout")
        {
            AlertMessage.Text = "Are you sure you want to Logout?";
            ButtonYes.Clicked += ButtonYes_Clicked;
        }
        else
        {
            AlertMessage.Text = "Are you sure you want to delete?";
            ButtonYes.Clicked += Button_Clicked;
        }
    }

    private async void ButtonYes_Clicked(object sender, EventArgs e)
    {
        try
        {
            // Every stored secure value is cleared before the login page is shown.
            SecureStorage.RemoveAll();
            await MopupService.Instance.PopAsync(true);
            // Assigning a new MainPage replaces the whole existing navigation stack instead of
            // pushing onto it.
            Application.Current.MainPage = new NavigationPage(new LoginPage(false));

        }
        catch (Exception ex)
        {
            System.Console.WriteLine(ex);
        }

    }

    private async void Button_Clicked_1(object sender, EventArgs e)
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
    private async void Button_Clicked(object sender, EventArgs e)
    {
        try
        {
            // This reads the cached status in AppConstants. When it is not Internet, the user only
            // gets a toast and the popup stays open.
            if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
            {


                ServiceResponse response = await App.notificationService.NotificationDelete(DeleteId);

                // When the content is flagged as offline data, the code navigates back without
                // popping this popup.
                if (NetworkConnector.CheckForOfflineData(response.Content))
                {
                    DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                    NetworkConnector.NavigateToPreviousPage();
                }
                else
                {
                    // Only 200 OK counts as success. Any other status shows a generic error, but
                    // the popup still closes.
                    if(response.StatusCode==HttpStatusCode.OK)
                    {
                        try
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Notification Deleted Successfully...");
                            await MopupService.Instance.PopAsync(true);
                        }
                        catch (Exception ex)
                        {
                            System.Console.WriteLine(ex);
                        }
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Something Went Wrong.Please Try Again Later...");
                        await MopupService.Instance.PopAsync(true);
                    }
                }

               
               
            }
            else
            {
                DependencyService.Get<IToast>().ShowToastMsg("Please Check Internet Connectivity");
            }
        }

        catch (Exception ex)
        {
            // Failures are only written to the console, and the user sees nothing.
            System.Console.WriteLine(ex);

        }
    }

    protected override bool OnBackButtonPressed()
    {
        // The pop is not awaited. Returning true stops the default back navigation.
        MopupService.Instance.PopAsync(true);
        return true;
    }


}
