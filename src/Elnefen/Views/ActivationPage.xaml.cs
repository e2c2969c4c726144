/*
 * Drives an activation screen where the user picks user name, mobile number or email as the
 * identifier, types a value, and can tick a box to request an OTP. The constructor creates its own
 * view model and, each time the page activates, binds its properties and commands to the controls,
 * disposing those bindings on deactivation. Each radio handler resets the entry for its mode and
 * records the mode in AppConstants.Settings.ActivateType. The checkbox handler keeps the OTP box
 * ticked only when validation passes for the current mode, and sets the button caption to match.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.ViewModels;
using Newtonsoft.Json;
using ReactiveUI;
using ReactiveUI.Maui;
using Microsoft.Maui.Controls.Xaml;
using System.Reactive.Disposables;
using System.Text.RegularExpressions;
using Plugin.Multilingual;
using System.Resources;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class ActivationPage : ReactiveContentPage<ActivationPageViewModel>
{
	public bool otpVerfication;
	public bool noOTPVerification = true;

    public ActivationPage()
    {
        InitializeComponent();
		// The view model is assigned before WhenActivated so the bindings below have a source when
		// activation runs.
		this.ViewModel = new ActivationPageViewModel();

        this.WhenActivated(disposable =>
        {
            this.OneWayBind(ViewModel, x => x.TheProgramLogo, x => x.logo.Source).DisposeWith(disposable); ;
            this.Bind(ViewModel, x => x.UserNameText, x => x.UserNameText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.MobileNumberText, x => x.MobileNumberText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.EmailText, x => x.EmailText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.OTPDescriptionText, x => x.OTPDescriptionText.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.BtnActivateCodeValidate, x => x.BtnActivateCodeValidate.Text).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.InputText, x => x.TheUserInput.Text).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.InputText, x => x.TheUserInput.Text).DisposeWith(disposable);
           

            this.Bind(ViewModel, x => x.EmailChecked, x => x.TheEmail.IsChecked).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.EmailChecked, x => x.TheEmail.IsChecked).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.MobileNumberChecked, x => x.TheMobileNumber.IsChecked).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.MobileNumberChecked, x => x.TheMobileNumber.IsChecked).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.UserNameChecked, x => x.TheUserName.IsChecked).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.UserNameChecked, x => x.TheUserName.IsChecked).DisposeWith(disposable);

            this.Bind(ViewModel, x => x.IsCheckboxChecked, x => x.checkboxOTP.IsChecked).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.IsCheckboxChecked, x => x.checkboxOTP.IsChecked).DisposeWith(disposable);
            this.Bind(ViewModel, x => x.IsCheckboxVisible, x => x.OTPBlk.IsVisible).DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.IsCheckboxVisible, x => x.OTPBlk.IsVisible).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.IsLoaderVisible, x => x.loaderView.IsVisible).DisposeWith(disposable);
			this.Bind(ViewModel, x => x.IsContentVisible, x => x.ContentBlk.IsVisible).DisposeWith(disposable);

			// The button's action comes from the view model command, while its caption is also
			// bound and changed by the checkbox handler.
			this.OneWayBind(ViewModel, x => x.TheActivateCodeCommand, x => x.BtnActivateCodeValidate.Command).DisposeWith(disposable);
			this.OneWayBind(ViewModel, x => x.TheBackButtonCommand, x => x.BtnBack.Command).DisposeWith(disposable);

			// Makes user name the selected mode on every activation; the two-way binding above
			// pushes this into UserNameChecked.
			TheUserName.IsChecked = true;
		});
    }

    /// <summary>
    /// Prepares the entry for a user ID: clears it, uses a text keyboard, shows the translated
    /// label, and stores "username" as the mode.
    /// </summary>
    public void radioButtons_UserNameChanged(object sender, EventArgs e)
    {
        if (sender is RadioButton radio)
        {
            TheUserInput.Text = "";
            TheUserInput.Keyboard = Keyboard.Text;
            textLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.UserIDTrans;
            // Unticking OTP on a mode change means the new value must pass validation again before
            // an OTP can be requested.
            checkboxOTP.IsChecked = false;
            AppConstants.Settings.ActivateType = "username";
        }
    }
    public void radioButtons_MobileNumberChanged(object sender, EventArgs e)
    {
        if (sender is RadioButton radio)
        {
            TheUserInput.Text = "";
            // A numeric keyboard suits the ten-digit rule enforced in validation.
            TheUserInput.Keyboard = Keyboard.Numeric;
            textLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.MobileNumberTrans;
            checkboxOTP.IsChecked = false;
            AppConstants.Settings.ActivateType = "mobile";
        }
    }
    public void radioButtons_EmailChanged(object sender, EventArgs e)
    {
        if (sender is RadioButton radio)
        {
            TheUserInput.Text = "";
            TheUserInput.Keyboard = Keyboard.Email;
            textLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.EmailTrans;
            checkboxOTP.IsChecked = false;
            AppConstants.Settings.ActivateType = "email";
        }
    }

    /// <summary>
    /// When the box is ticked, validation runs first. For example, with mobile mode and input
    /// "12345", validation fails on length, shows a toast, and the box is unticked again. If this
    /// handler is attached to that box, the untick re-enters here and sets "Continue".
    /// </summary>
    public void checkbox_CheckedChanged(object sender, EventArgs e)
    {
        if (sender is CheckBox checkbox && checkbox.IsChecked)
        {
            bool valid = validation();
            if (valid == false)
            {
                checkboxOTP.IsChecked = false;
                return;
            }
            BtnActivateCodeValidate.Text = "Send OTP";
        }
        else
        {
            BtnActivateCodeValidate.Text = "Continue";
        }
    }

    /// <summary>
    /// Checks TheUserInput.Text against whichever mode is checked, in the order mobile, email, user
    /// name. The first failing rule shows a toast through IToast and returns false. If no mode is
    /// checked, it returns true.
    /// </summary>
    public bool validation()
    {
        // Accepts a local part of letters, digits, underscore, hyphen or dot, then either a
        // bracketed dotted-number prefix or dotted labels, ending in 2 to 4 letters or 1 to 3
        // digits, with an optional closing bracket.
        Regex emailRegex = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}" + @"\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\" + @".)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        Regex mobileNumberRegex = new Regex(@"^[0-9]{10}$");
        if (TheMobileNumber.IsChecked)
        {
            if (string.IsNullOrEmpty(TheUserInput.Text))
            {
                DependencyService.Get<IToast>().ShowToastMsg("Mobile Number is mandatory");
                return false;
            }
            // Length is measured on the untrimmed text, but the regex below sees trimmed text. So
            // a space plus nine digits passes this length check and then fails the digits-only
            // match.
            if (TheUserInput.Text.Length != 10)
            {
                DependencyService.Get<IToast>().ShowToastMsg("Mobile Number should contain 10 digit");
                return false;
            }
            if (!mobileNumberRegex.IsMatch(TheUserInput.Text.Trim()))
            {
                DependencyService.Get<IToast>().ShowToastMsg("Mobile Number should contain only numbers");
                return false;
            }
        }
        else if (TheEmail.IsChecked)
        {
            if (string.IsNullOrEmpty(TheUserInput.Text))
            {
                DependencyService.Get<IToast>().ShowToastMsg("Email ID is mandatory");
                return false;
            }
            if (!emailRegex.IsMatch(TheUserInput.Text.Trim()))
            {
                DependencyService.Get<IToast>().ShowToastMsg("Please enter a valid Email ID");
                return false;
            }
        }
        else if (TheUserName.IsChecked)
        {
            // Only emptiness is checked for a user ID, so whitespace-only input passes.
            if (string.IsNullOrEmpty(TheUserInput.Text))
            {
                DependencyService.Get<IToast>().ShowToastMsg("User ID is mandatory");
                return false;
            }
          
        }

        return true;
    }

}
