/*
 * Shows the quiz site in a web view and signs the user in to it. Before each navigation to the
 * quiz site's scheme and host, it adds a token cookie to a shared jar and runs script that puts a
 * JSON token and the UI culture into the page's localStorage, then clicks the login link. The
 * first completed load waits and then sends the page to the quiz URL again, so it restarts with
 * the stored token. Every completed load also clicks the link.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using Newtonsoft.Json;
using System.Globalization;
using System.Net;

namespace ALNERIO.Achievo.Views;

public partial class QuizPage : ContentPage
{
    /// <summary>
    /// Static, so every instance of the page shares the cookies added here.
    /// </summary>
    public static CookieContainer CookieJar = new CookieContainer();
    private int loadCount = 0;

    public QuizPage()
    {
        InitializeComponent();
        lblQuiz.Text = "QUIZ";

        try
        {
            titlebar.IsVisible = true;
            QuizWeb.Source = Global.QuizUrlUpdate;
            QuizWeb.Navigating += QuizWeb_Navigating;
            QuizWeb.Navigated += QuizWeb_Navigated;
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    protected override async void OnAppearing()
    {
        base.OnAppearing();
        await progressbar1.ProgressTo(0.9, 900, Easing.SpringIn);
    }

    private async void QuizWeb_Navigating(object sender, WebNavigatingEventArgs e)
    {
        try
        {
            // Only URLs on the quiz site's scheme and host get the token; for any other URL no
            // script runs.
            if (!IsQuizOrigin(e.Url))
            {
                return;
            }

            // expires_dt is one day after AppConstants.expiresUTC. The object is serialized to
            // JSON and placed in the script as a JavaScript object literal.
            var userStore = new
            {
                access_token = AppConstants.bearerToken.ToString(),
                token_type = "bearer",
                expires_in = 599,
                id_token = AppConstants.bearerToken.ToString(),
                expires_dt = AppConstants.expiresUTC.AddDays(1),
                username = Global.userdata.username,
                persist = true,
            };

            var cookie = new Cookie("token", userStore.access_token);
            CookieJar.Add(new Uri(Global.QuizUrlUpdate), cookie);

            var token = JsonConvert.SerializeObject(userStore).ToString();
            var quizOrigin = new Uri(Global.QuizUrlUpdate).GetLeftPart(UriPartial.Authority).ToLowerInvariant();
            // The script checks the page's current origin again, with both sides lower-cased, so
            // the token is stored only while the quiz site is the page that is loaded.
            var script = "if (window.location.origin.toLowerCase() === '" + quizOrigin + "') {" +
                "localStorage.setItem('token',JSON.stringify(" + token.ToString() + "));" +
                "$('.btn-link').click();" +
                "document.cookie = 'access_token = " + userStore.access_token + "';" +
                "localStorage.setItem('ngStorage-culture',JSON.stringify('" + CultureInfo.CurrentUICulture.Name.ToString() + "'));" +
                "}";

            await QuizWeb.EvaluateJavaScriptAsync(script);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private async void QuizWeb_Navigated(object sender, WebNavigatedEventArgs e)
    {
        try
        {
            progressbar1.IsVisible = false;
            // The loadCount check makes the reload happen only after the first completed
            // navigation. Thread.Sleep blocks the calling thread for two seconds.
            if (loadCount == 0)
            {
                loadCount++;
                Thread.Sleep(2000);
                var script = "window.location='" + Global.QuizUrlUpdate + "'";
                QuizWeb.Eval(script);
            }

            await QuizWeb.EvaluateJavaScriptAsync("$('.btn-link').click();");
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private static bool IsQuizOrigin(string url)
    {
        // A URL that cannot be parsed, in either argument, gives false rather than throwing.
        if (!Uri.TryCreate(url, UriKind.Absolute, out var target) ||
            !Uri.TryCreate(Global.QuizUrlUpdate, UriKind.Absolute, out var quiz))
        {
            return false;
        }

        // Compares scheme, host and port without regard to case, ignoring path and query.
        return Uri.Compare(target, quiz, UriComponents.SchemeAndServer, UriFormat.Unescaped, StringComparison.OrdinalIgnoreCase) == 0;
    }

    private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }
}
