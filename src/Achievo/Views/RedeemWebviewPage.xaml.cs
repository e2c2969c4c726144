/*
 * Shows a redemption catalog in a web view by fetching a catalog URL and session value from the
 * redemption service, then loading a generated HTML page whose form posts that session value as
 * "token" to the URL. The constructor starts the fetch without awaiting it and hooks the Navigated
 * handler, which hides the progress bar once a real page loads. The fetch runs only when the
 * device has internet or a cached "Redemption" entry can be read. A back tap pops the page.
 */
using Sentry;
using System.Net;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using Newtonsoft.Json;
using ALNERIO.Achievo.Constants;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.Views;

public partial class RedeemWebviewPage : ContentPage
{
    /// <summary>
    /// Both stay empty until a successful response fills them in RedeemAPI.
    /// </summary>
    string RedemptionUrl = string.Empty;
    string SessionID = string.Empty;

    public string pageName { get; set; }
    HtmlWebViewSource _source { get; set; }

    public RedeemWebviewPage()
    {
        InitializeComponent();
        if (Microsoft.Maui.Controls.Application.Current.PlatformAppTheme == AppTheme.Dark)
            ((NavigationPage)Microsoft.Maui.Controls.Application.Current.MainPage).BarBackgroundColor = Colors.White;
        else
            ((NavigationPage)Microsoft.Maui.Controls.Application.Current.MainPage).BarBackgroundColor = Colors.White;
        lblRedeem.Text = "Redeem";
        // RedeemAPI is async void and yields at its first await, so the constructor goes on and
        // attaches the Navigated handler before the web view gets a source.
        RedeemAPI();
        try
        {
            titlebar.IsVisible = true;
            progressbar1.IsVisible = true;
            RedeemWeb.Navigated += RedeemWeb_Navigated;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    async void RedeemAPI()
    {
        await progressbar1.ProgressTo(0.9, 900, Easing.SpringIn);
        // Without internet and without a readable cached entry, nothing loads and the progress bar
        // stays visible.
        if (await this.isOfflineDataAvailableAsync("Redemption"))
        {
            ServiceResponse result = await App.redemptionService.GetRedemptionCatalogURL();           
            if (result.StatusCode.Equals(HttpStatusCode.OK))
            {
                RedemptionResponse objRedemptionResponse = JsonConvert.DeserializeObject<RedemptionResponse>(result.Content);
                RedemptionUrl = objRedemptionResponse.RedirectURL;
                SessionID = objRedemptionResponse.SessionID;
                // The pieces form a page whose body onload submits form1, so loading it makes the
                // web view POST token=SessionID to RedemptionUrl.
                var first = "<html><body onload=\"myFunction()\">";
                var second = " <form id=\"form1\"  runat=\"server\" method=\"post\" ";
                var third = "action='" + RedemptionUrl + "'>";
                var four = "  <div> ";
                var fiveth = "<input type=\"hidden\" id=\"token\" name=\"token\"";
                var six = "value='" + SessionID + "' />";
                var ninth = " </div > </form > ";
                var tenth = " <script> function myFunction() { document.getElementById(\"form1\").submit(); }</script > ";
                HtmlWebViewSource html = new HtmlWebViewSource() {Html = first + second + third + four + fiveth + six + ninth + tenth + "</body ></html > "};
                _source = html;
                RedeemWeb.Source = _source;
            }
            else
            {
                // On any non-OK status the bar is hidden and a toast is shown; the web view is
                // left without a source.
                progressbar1.IsVisible = false;
                DependencyService.Get<IToast>().ShowToastMsg("Redemption API Failed");
            }
        }
    }

    /// <summary>
    /// Returns true at once when NetworkStatus is Internet; otherwise it reads the cached object
    /// only to test that it exists, and any exception from that read gives false.
    /// </summary>
    private async Task<bool> isOfflineDataAvailableAsync(string objectKey)
    {
        try
        {
            if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
            {
                return true;
            }
           var result = await Akavache.BlobCache.UserAccount.GetObject<string>(objectKey);
                return true;
        }
        catch (Exception ex)
        {
            return false;
        }
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        // The bar is animated to 0.9 and never to 1; it is hidden rather than completed.
        await progressbar1.ProgressTo(0.9, 900, Easing.SpringIn);
    }

    async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }

    async void RedeemWeb_Navigated(object sender, WebNavigatedEventArgs e)
    {
        try
        {
            // Navigations whose URL contains about:blank are skipped, so the bar stays until some
            // other URL, such as the form's post target, has loaded.
            if (!e.Url.Contains("about:blank"))
            {
                progressbar1.IsVisible = false;
            }
               
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
