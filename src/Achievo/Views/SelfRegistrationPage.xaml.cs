/*
 * Hosts a web view that shows a registration site and hands it the app's session so the site opens
 * already signed in. The constructor records the scheme and host of the view's starting URL, then
 * attaches two handlers; that URL must be read first, because the origin check fails while it is
 * unset. Before each navigation to that origin, a script writes a token object, a cookie and the
 * current UI culture into the page. After each load, the page is clicked and its layout trimmed,
 * and a button pops the page.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;
using System.Net;
using Application = Microsoft.Maui.Controls.Application;

namespace ALNERIO.Achievo.Views;

public partial class SelfRegistrationPage : ReactiveContentPage<ExternalWebViewModel>
{
    /// <summary>
    /// Static, so every instance of the page shares this one container.
    /// </summary>
    public static CookieContainer CookieJar = new CookieContainer();

    /// <summary>
    /// Counts completed navigations; only while it is zero does the two-second wait run.
    /// </summary>
    private int loadCount;

    /// <summary>
    /// Stays null if the source is not a URL or not absolute, and then no navigation counts as the
    /// registration origin, so nothing is injected.
    /// </summary>
    private Uri registrationUri;

    public SelfRegistrationPage()
    {
        InitializeComponent();
        // The cast assumes the app's main page is a NavigationPage and throws otherwise.
        if (Application.Current.PlatformAppTheme == AppTheme.Dark)
        {
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Colors.White;
        }
        else
        {
            ((NavigationPage)Application.Current.MainPage).BarBackgroundColor = Colors.White;
        }
        {
            // Initialize Labels

            lblSelfRegistration.Text = string.IsNullOrEmpty(AppConstants.ApiUrl.SelectedCultureTrans.TextSelfRegistration)
            ? "Self Registration"
            : AppConstants.ApiUrl.SelectedCultureTrans.TextSelfRegistration;
        }
        if (registerwebview.Source is UrlWebViewSource source)
        {
            Uri.TryCreate(source.Url, UriKind.Absolute, out registrationUri);
        }
        registerwebview.Navigating += registerwebview_Navigating;
        registerwebview.Navigated += registerwebview_Navigated;
    }

    /// <summary>
    /// Compares scheme and host only, ignoring case, so two paths on the same host match while http
    /// against https does not; unparsable URLs return false.
    /// </summary>
    private bool IsRegistrationOrigin(string url)
    {
        if (registrationUri == null || !Uri.TryCreate(url, UriKind.Absolute, out var target))
        {
            return false;
        }
        return Uri.Compare(registrationUri, target, UriComponents.SchemeAndServer,
            UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
    }

    /// <summary>
    /// Async void, so every failure is caught and written to the console rather than escaping to
    /// the event source.
    /// </summary>
    private async void registerwebview_Navigating(object sender, WebNavigatingEventArgs e)
    {
        try
        {
            if (!IsRegistrationOrigin(e.Url))
            {
                return;
            }
            // Both token fields carry the same bearer token, and the timestamp is one day after
            // the stored expiry.
            var body = new
            {
                access_token = AppConstants.bearerToken.ToString(),
                token_type = "bearer",
                expires_in = 599,
                refresh_token = AppConstants.bearerToken.ToString(),
                timestamp = AppConstants.expiresUTC.AddDays(1),
                UserId = Global.userdata.username,
                isProductionUrl = true

            };
            string abcd = Newtonsoft.Json.JsonConvert.SerializeObject(body).ToString();

            // The page repeats the origin check itself, since GetLeftPart(Authority) gives scheme,
            // host and any port with no trailing slash, the same form as window.location.origin.
            string js = "if (window.location.origin === '" + registrationUri.GetLeftPart(UriPartial.Authority) + "') {"
                + "localStorage.setItem('token',JSON.stringify(" + abcd.ToString() + "));$('.btn-link').click();document.cookie = 'access_token = "
                + body.access_token + "';localStorage.setItem('ngStorage-culture',JSON.stringify('" + System.Globalization.CultureInfo.CurrentUICulture.Name.ToString() + "'));}";

            await registerwebview.EvaluateJavaScriptAsync(js);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
    private async void registerwebview_Navigated(object sender, WebNavigatedEventArgs e)
    {
        try
        {
            progressbar1.IsVisible = false;
            // Only the first load pauses; later loads run the scripts at once.
            if (loadCount == 0)
            {
                System.Threading.Thread.Sleep(2000);
            }
            loadCount++;
            // Clicks the same button as the navigating script, this time after the page has
            // finished loading.
            await registerwebview.EvaluateJavaScriptAsync("$('.btn-link').click();");
            var myHtml = await registerwebview.EvaluateJavaScriptAsync("window.location.href");
            if (myHtml.Contains("about") || myHtml.Contains("blank"))
            {
            }
            // These run as separate evaluations, one after another, to fit the page to the device
            // width and drop its footer.
            string strFixHeight = "document.body.style.height=\"auto\";document.head.innerHTML += '<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">';";
            string headerRemove = "document.getElementsByClassName('globalFooter')[0].remove();";
            string bodySections = "document.getElementById('selfRegistrationRoot').style.padding = \"0px 0 280px 0\";";
            await registerwebview.EvaluateJavaScriptAsync(strFixHeight);
            await registerwebview.EvaluateJavaScriptAsync(headerRemove);
            await registerwebview.EvaluateJavaScriptAsync(bodySections);
            progressbar1.IsVisible = false;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// The bar moves to 90% over 900 ms; the navigated handlers hide it when loading ends.
    /// </summary>
    protected async override void OnAppearing()
    {
        base.OnAppearing();
        await this.progressbar1.ProgressTo(0.9d, 900u, Easing.SpringIn);
    }

    /// <summary>
    /// Not attached in this constructor; unlike the handler above, it fixes the body height at
    /// 400px and removes the header as well as the footer.
    /// </summary>
    protected async void OnNavigated(object sender, WebNavigatedEventArgs e)
    {
        try
        {
            var myHtml = await registerwebview.EvaluateJavaScriptAsync("window.location.href");

            if (myHtml.Contains("about") || myHtml.Contains("blank"))
            {
            }
            string strFixHeight = "document.body.style.height=\"400px\";document.head.innerHTML += '<meta name=\"viewport\" content=\"width=device-width, initial-scale=1.0\">';";
            string headerRemove = "document.getElementsByClassName('globalHeader')[0].remove();;document.getElementsByClassName('globalFooter')[0].remove();";
            await registerwebview.EvaluateJavaScriptAsync(strFixHeight);
            await registerwebview.EvaluateJavaScriptAsync(headerRemove);

            progressbar1.IsVisible = false;
        }
        catch (Exception)
        {
        }
    }
    private async void Button_Clicked(object sender, EventArgs e)
    {
        await Application.Current.MainPage.Navigation.PopAsync();
    }
}
