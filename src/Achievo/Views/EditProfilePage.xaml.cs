/*
 * Shows a profile-editing web page in a WebView and hands it the app's current login session, next
 * to native profile-image controls bound to the view model. The constructor hooks the WebView's
 * navigation events and sets the header from the user's culture. On activation it binds
 * visibility, image and commands, and points the WebView at URLSource. Before and after each
 * navigation to the same scheme and host as URLSource, injected script writes a token object into
 * the page's localStorage and cookies. The first completed navigation, whatever its host, also
 * triggers a one-time reload of URLSource after two seconds.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Platform;
using ReactiveUI.Maui;
using System.Net;
using System.Reactive.Disposables;

namespace ALNERIO.Achievo.Views;

public partial class EditProfilePage : ReactiveContentPage<EditProfilePageViewModel>
{
	/// <summary>
	/// Only ever goes from 0 to 1, so the delayed reload in ActivationWeb_Navigated runs once per
	/// page instance.
	/// </summary>
	int loadCount;
	/// <summary>
	/// Static, so every page instance shares it and token cookies added here accumulate for the
	/// life of the process.
	/// </summary>
	public static CookieContainer CookieJar = new CookieContainer();
	public string URLSource = AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl.Replace("/legal/privacypolicy", "").Replace(".com//",".com/") + "/editprofile/selfregistration";
	/// <summary>
	/// Initializes a new instance of the <see cref="EditProfilePage"/> class.
	/// </summary>
	public EditProfilePage()
	{
		InitializeComponent();
		ViewModel = new EditProfilePageViewModel();
		// Handlers are attached before Source is assigned on activation, so the first navigation
		// is already observed.
		ActivationWeb.Navigated += ActivationWeb_Navigated;
		ActivationWeb.Navigating += ActivationWeb_Navigating;
		getLanguage();
		this.WhenActivated(disposable =>
		{
			this.Bind(ViewModel, x => x.IsTitleBarVisible, x => x.titlebar.IsVisible).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.IsProgressBarVisible, x => x.progressbar1.IsVisible).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.IsProfileFrameVisible, x => x.ProfileImageFrame.IsVisible).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.IsCameraIconVisible, x => x.CameraIconLayout.IsVisible).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.IsActivationWebVisible, x => x.ActivationWeb.IsVisible).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.ProfileImage, x => x.resultImage.Source).DisposeWith(disposable);
			this.OneWayBind(ViewModel, x => x.TheBackButtonCommand, x => x.backBtn.Command).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.IsLoaderVisible, x => x.loaderView.IsVisible).DisposeWith(disposable);
			ActivationWeb.Source = URLSource;
			this.OneWayBind(ViewModel, x => x.TheTheCameraIconTappedCommand, x => x.TheCameraIconTapped.Command).DisposeWith(disposable);
			this.OneWayBind(ViewModel, x => x.TheProfileImageTappedCommand, x => x.ProfileImageTapped.Command).DisposeWith(disposable);
		});
	}

	private bool IsSiteUrl(string url)
	{
		// Relative or malformed URLs fail TryCreate and return false, so the injection handlers
		// skip them.
		if (!Uri.TryCreate(url, UriKind.Absolute, out var target) || !Uri.TryCreate(URLSource, UriKind.Absolute, out var site))
			return false;
		// Only scheme, host and port are compared, ignoring case; any path or query on the same
		// site counts as a match.
		return Uri.Compare(target, site, UriComponents.SchemeAndServer, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) == 0;
	}

	private async void ActivationWeb_Navigating(object sender, WebNavigatingEventArgs e)
	{
		if (!IsSiteUrl(e.Url))
			return;
		var person = new
		{
			access_token = AppConstants.bearerToken.ToString(),
			token_type = "bearer",
			expires_in = 599,
			refresh_token = AppConstants.bearerToken.ToString(),
			expiresUTC = AppConstants.expiresUTC.AddDays(1),
			username = Models.Global.userdata.username,
			timeoutmsg = true

		};
		Cookie tokencookie = new Cookie("token", person.access_token);
		CookieJar.Add(new Uri(URLSource), tokencookie);
		string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(person).ToString();
		// Stores the serialized token under 'token', clicks elements with class btn-link through
		// $, sets an access_token cookie, and saves the app's current culture name under
		// 'ngStorage-culture'.
		var function2 = "localStorage.setItem('token',JSON.stringify(" + jsonString.ToString() + "));$('.btn-link').click();document.cookie = 'access_token = " + person.access_token + "';localStorage.setItem('ngStorage-culture',JSON.stringify('" + Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo.Name.ToString() + "'));";
		await ActivationWeb.EvaluateJavaScriptAsync(function2);
	}
	private async void ActivationWeb_Navigated(object sender, WebNavigatedEventArgs e)
	{
		try
		{


			// Runs on the first completed navigation even when it is off-site, because the site
			// check comes after it.
			if (loadCount == 0)
			{
				loadCount++;
				// Waits two seconds before redirecting.
				await Task.Delay(2000);

				// Navigating again raises Navigating and Navigated once more, so the token script
				// below runs on the reloaded page.
				var URLGo = "window.location='" + URLSource + "'";
				ActivationWeb.Eval(URLGo);
			}
			if (!IsSiteUrl(e.Url))
				return;
			var person = new
			{
				access_token = AppConstants.bearerToken.ToString(),
				token_type = "bearer",
				expires_in = 599,
				refresh_token = AppConstants.bearerToken.ToString(),
				expiresUTC = AppConstants.expiresUTC.AddDays(1),
				username = Models.Global.userdata.username,
				timeoutmsg = true

			};
			Cookie tokencookie = new Cookie("token", person.access_token);
			CookieJar.Add(new Uri(URLSource), tokencookie);
			string jsonString = Newtonsoft.Json.JsonConvert.SerializeObject(person).ToString();
			var function2 = "localStorage.setItem('token',JSON.stringify(" + jsonString.ToString() + "));$('.btn-link').click();document.cookie = 'access_token = " + person.access_token + "';localStorage.setItem('ngStorage-culture',JSON.stringify('"+Plugin.Multilingual.CrossMultilingual.Current.CurrentCultureInfo.Name.ToString() +"'));";
			await ActivationWeb.EvaluateJavaScriptAsync(function2);
		}
		catch (Exception)
		{
		}
	}

	async void getLanguage()
	{
		try
		{
			// Reparses the language list on every page construction and caches it on ApiUrl.
			AppConstants.ApiUrl.MultiLanguage = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Models.Language>>(AppConstants.ApiUrl.ApiLanguageJson);
			var value = AppConstants.ApiUrl.MultiLanguage;
			if (!String.IsNullOrEmpty(Models.Global.userdata.culture))
			{

				// Culture names are matched case-insensitively through ToLower; when none match,
				// FirstOrDefault gives null and the header keeps its XAML text.
				var translate = value.ToList().Where(x => x.CultureName.ToLower() == Models.Global.userdata.culture.ToLower()).FirstOrDefault();
				AppConstants.ApiUrl.SelectedCultureTrans = translate;
				if (AppConstants.ApiUrl.SelectedCultureTrans != null)
				{
					HeaderText.Text = AppConstants.ApiUrl.SelectedCultureTrans.ProfileEdit;
				}
			}
			else
			{
				Console.WriteLine("failed language");
			}

		}
		catch (Exception ex)
		{
			Console.WriteLine(ex);
		}
	}

	protected async override void OnAppearing()
	{
		base.OnAppearing();
		// Animates to 90% over 900 ms, then hides the bar whether or not the web page has finished
		// loading.
		await progressbar1.ProgressTo(0.9, 900, Easing.SpringIn);
		progressbar1.IsVisible = false;
	}
}
