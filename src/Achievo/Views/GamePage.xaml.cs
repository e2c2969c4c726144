/*
 * Shows a web view of the URL in Global.GameUrlUpdate and signs the page in with the app's bearer
 * token. Before each navigation to that URL's scheme, host and port, it writes the token and
 * current UI culture into the page's cookies and localStorage, and adds a token cookie to a static
 * container. After each navigation it hides the progress bar, reloads the target URL once, and
 * runs jQuery that strips the page's header and footer. Non-report pages also get an instant-play
 * click.
 */
namespace ALNERIO.Achievo.Views
{
	public partial class GamePage : ContentPage
	{
		/// <summary>
		/// Starts at 0, so the reload in GameWeb_Navigated runs once per page instance; the
		/// navigation it causes sees 1 and does not loop.
		/// </summary>
		int loadCount = new int();

        /// <summary>
        /// Static, so every GamePage instance adds its token cookie to the same container.
        /// </summary>
        public static System.Net.CookieContainer CookieJar = new System.Net.CookieContainer();
        public GamePage()
		{
            InitializeComponent();
            titlebar.IsVisible = true;
            GameWeb.Source = ALNERIO.Achievo.Models.Global.GameUrlUpdate;
            GameWeb.Navigating += GameWeb_Navigating;
            GameWeb.Navigated += GameWeb_Navigated;
        }
       
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // The bar is animated to 90% over 900 ms and is hidden by GameWeb_Navigated; the title
            // is set only after this await finishes.
            await progressbar1.ProgressTo(0.9d, 900, Easing.SpringIn);
            MainThread.BeginInvokeOnMainThread(() =>
            {
                if (ALNERIO.Achievo.Models.Global.GameUrlUpdate.Contains("/reports"))
                {
                    Title = "Reports";
                }
                else
                {
                    Title = "Game";
                }

            });
        }
        private async void GameWeb_Navigated(object sender, WebNavigatedEventArgs e)
        {
            try
            {
                progressbar1.IsVisible = false;
                // Assigning window.location here starts a second navigation, which fires both
                // handlers again and so injects the token once more.
                if (this.loadCount == 0)
                {
                    this.loadCount++;
                    System.Threading.Thread.Sleep(2000);
                    string s = "window.location='" + ALNERIO.Achievo.Models.Global.GameUrlUpdate + "'";
                    GameWeb.Eval(s);
                }
                if (ALNERIO.Achievo.Models.Global.GameUrlUpdate.Contains("reports"))
                {
                    // The removals run 2000 ms later inside the page, and the slide area is pulled
                    // up 100 px.
                    string jsshowhide = "setTimeout(function(){$('.globalHeader').remove();$('.menu-header').remove();$('.globalFooter').remove();$('.cs-profile-point-card').remove();$('.home-page-slide').css({'margin-top':'-100px'});},2000);";
                    await GameWeb.EvaluateJavaScriptAsync(jsshowhide);
                }
                else
                {
                    var clickoninstant = "$('.instantPlayGame').click();";
                    await GameWeb.EvaluateJavaScriptAsync(clickoninstant);

                    string jsshowhide = "setTimeout(function(){$('.globalHeader').remove();$('.menu-header').remove();$('.globalFooter').remove();$('.cs-profile-point-card').remove();},2000);";
                    await GameWeb.EvaluateJavaScriptAsync(jsshowhide);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are only logged, since an exception escaping an async void handler
                // would not reach a caller.
                Console.WriteLine(ex);
            }
        }

        private static bool IsGameSite(string url)
        {
            return Uri.TryCreate(url, UriKind.Absolute, out var target)
                && Uri.TryCreate(ALNERIO.Achievo.Models.Global.GameUrlUpdate, UriKind.Absolute, out var site)
                && Uri.Compare(target, site, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private async void GameWeb_Navigating(object sender, WebNavigatingEventArgs e)
        {
            try
            {
                // Pages on other hosts get no token or culture.
                if (!IsGameSite(e.Url))
                {
                    return;
                }
                // Serialized to JSON and stored under localStorage 'token'; issued is one day
                // after expiresUTC, and expires is expiresUTC itself.
                var param = new
                {
                    access_token = ALNERIO.Achievo.Constants.AppConstants.bearerToken.ToString(),
                    token_type = "bearer",
                    expires_in = 599,
                    userName = ALNERIO.Achievo.Models.Global.userdata.username,
                    issued = ALNERIO.Achievo.Constants.AppConstants.expiresUTC.AddDays(1),
                    expires = ALNERIO.Achievo.Constants.AppConstants.expiresUTC,
                    agreement = true
                };
                System.Net.Cookie Cookie = new System.Net.Cookie("token", param.access_token);
                CookieJar.Add(new Uri(ALNERIO.Achievo.Models.Global.GameUrlUpdate), Cookie);
                var d = Newtonsoft.Json.JsonConvert.SerializeObject(param);

                // Also clicks .btn-link and stores the culture name as a JSON string under
                // ngStorage-culture.
                string work = "localStorage.setItem('token',JSON.stringify(" + d.ToString() + "));$('.btn-link').click();" +
               "document.cookie = 'access_token = " + param.access_token + "';localStorage.setItem('ngStorage-culture',JSON.stringify('" +
               System.Globalization.CultureInfo.CurrentUICulture.Name.ToString() + "'));";
                await GameWeb.EvaluateJavaScriptAsync(work);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Tapping the title bar returns to the previous page.
        /// </summary>
        private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            await Navigation.PopAsync();
        }


    }
}
