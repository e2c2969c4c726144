/*
 * Drives the account activation screen: the user picks whether the entered identifier is a user
 * ID, mobile number or email, types it, and submits. On creation it applies instance branding,
 * loads translated labels and asks the activation service whether OTP-based activation is offered,
 * which decides whether the OTP checkbox is shown. Submitting validates the input for the chosen
 * mode and looks the account up through the login service. It then either sends an activation OTP
 * and opens OTPLoginPage, or opens ActivationCodePage, depending on the checkbox. Login type, user
 * name and user id are written to the shared AppConstants settings and Global.userdata, and the
 * loader and content flags are toggled around each network step.
 */
using System;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Platforms.Android.OTP;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ReactiveUI;
using Sentry;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// Bindable state comes through ReactiveObject; most properties use RaiseAndSetIfChanged, which
    /// raises a change only when the new value differs from the stored one.
    /// </summary>
    public class ActivationPageViewModel : ReactiveObject
    {
        /// <summary>
        /// The three mode flags act like radio buttons: setCheckBoxValue leaves exactly one true
        /// once any is checked. All start false; in that state validation accepts any input and
        /// LoginType becomes "username".
        /// </summary>
        bool userNameChecked = false;
        bool emailChecked = false;
        bool mobileNumberChecked = false;

        /// <summary>
        /// Raw entered identifier. Validation trims it only for the pattern checks, while the
        /// untrimmed value is what gets stored in settings and sent to the login service.
        /// </summary>
        string inputText;
        string _UserNameText;
        string _MobileNumberText;
        string _EmailText;
        string _OTPDescriptionText;
        string _BtnActivateCodeValidate;
        /// <summary>
        /// Written only by setCheckBoxValue and null until a mode property is first set;
        /// ChangeLabelText has no setter, so its change notification is raised there by hand.
        /// </summary>
        string changeLabelText;

        /// <summary>
        /// When true, submitting takes the OTP route (SendActivationOTPAsync, then OTPLoginPage);
        /// when false, a successful account lookup leads to ActivationCodePage.
        /// </summary>
        bool isCheckboxChecked;
        /// <summary>
        /// Set false while app settings load, then taken from the otpBasedActivation flag of a
        /// successful settings response; any other outcome leaves it false.
        /// </summary>
        bool isCheckboxVisible;
        /// <summary>
        /// Loader and content visibility are set as opposite pairs, except on the cached-data
        /// return in CheckAPPSettings and on a failed validation in ExecuteActivateCodeCommand,
        /// which leave them as they were.
        /// </summary>
        bool isLoaderVisible;
        bool isContentVisible;

        public bool IsContentVisible
        {
            get => isContentVisible;
            set => this.RaiseAndSetIfChanged(ref isContentVisible, value);
        }
        public bool IsLoaderVisible
        {
            get => isLoaderVisible;
            set => this.RaiseAndSetIfChanged(ref isLoaderVisible, value);
        }
        public bool IsCheckboxVisible
        {
            get => isCheckboxVisible;
            set => this.RaiseAndSetIfChanged(ref isCheckboxVisible, value);
        }
        public bool IsCheckboxChecked
        {
            get => isCheckboxChecked;
            set => this.RaiseAndSetIfChanged(ref isCheckboxChecked, value);
        }

        /// <summary>
        /// Backing field is the initialized theProgramLogo declared below the command properties.
        /// </summary>
        public Microsoft.Maui.Controls.ImageSource TheProgramLogo
        {
            get => theProgramLogo;
            set => this.RaiseAndSetIfChanged(ref theProgramLogo, value);
        }

        public string InputText
        {
            get => inputText;
            set => this.RaiseAndSetIfChanged(ref inputText, value);
        }
        public string UserNameText
        {
            get => _UserNameText;
            set => this.RaiseAndSetIfChanged(ref _UserNameText, value);
        }
        public string MobileNumberText
        {
            get => _MobileNumberText;
            set => this.RaiseAndSetIfChanged(ref _MobileNumberText, value);
        }
        public string EmailText
        {
            get => _EmailText;
            set => this.RaiseAndSetIfChanged(ref _EmailText, value);
        }
        public string OTPDescriptionText
        {
            get => _OTPDescriptionText;
            set => this.RaiseAndSetIfChanged(ref _OTPDescriptionText, value);
        }
        public string BtnActivateCodeValidate
        {
            get => _BtnActivateCodeValidate;
            set => this.RaiseAndSetIfChanged(ref _BtnActivateCodeValidate, value);
        }
        /// <summary>
        /// Each mode setter goes through setCheckBoxValue rather than RaiseAndSetIfChanged, so
        /// checking one mode clears the other two.
        /// </summary>
        public bool UserNameChecked
        {
            get => userNameChecked;
            set
            {
                setCheckBoxValue(value, "userNameChecked");
            }
        }
        public bool MobileNumberChecked
        {
            get => mobileNumberChecked;
            set
            {
                setCheckBoxValue(value, "mobileNumberChecked");
            }
        }
        public bool EmailChecked
        {
            get => emailChecked;
            set
            {
                setCheckBoxValue(value, "emailChecked");
            }
        }
        public string ChangeLabelText
        {
            get => changeLabelText;
        }

        /// <summary>
        /// Example: setting EmailChecked to true makes emailChecked true, the others false and the
        /// label "Email ID". Setting a flag to false changes no field, yet all four notifications
        /// still fire, so a bound view re-reads the stored value and an unchecked active mode shows
        /// as checked again. The str argument must be one of the three field names; any other
        /// string with value true clears all three flags.
        /// </summary>
        private void setCheckBoxValue(bool value, string str)
        {
            if (value)
            {
                userNameChecked = str == "userNameChecked" ? true : false;
                emailChecked = str == "emailChecked" ? true : false;
                mobileNumberChecked = str == "mobileNumberChecked" ? true : false;
            }

            // Priority is mobile, then email, then user ID, so with every flag false the label
            // reads "User ID".
            if (mobileNumberChecked)
                changeLabelText = "Mobile Number";
            else if (emailChecked)
                changeLabelText = "Email ID";
            else
                changeLabelText = "User ID";

            // All four are raised every time because a single change can flip up to three flags
            // and the label.
            this.RaisePropertyChanged(nameof(UserNameChecked));
            this.RaisePropertyChanged(nameof(EmailChecked));
            this.RaisePropertyChanged(nameof(MobileNumberChecked));
            this.RaisePropertyChanged(nameof(ChangeLabelText));
        }

        public ReactiveCommand<Unit, Unit> TheActivateCodeCommand { get; }
        public ReactiveCommand<Unit, Unit> TheBackButtonCommand { get; }

        /// <summary>
        /// The field initializer runs before the constructor body, so the bundled logo is already
        /// in place when instance info gives no logo URL.
        /// </summary>
        Microsoft.Maui.Controls.ImageSource theProgramLogo = Microsoft.Maui.Controls.ImageSource.FromFile("logo_icon.svg");
        public ActivationPageViewModel()
        {
            // LogoUrl must be an absolute URI for the Uri constructor to accept it. The property
            // setter raises a change for the remote logo, while the fallback branch writes the
            // field directly without a notification.
            if (AppConstants.ApiUrl.InstanceInfoData != null && !string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.LogoUrl))
            {
                TheProgramLogo = Microsoft.Maui.Controls.ImageSource.FromUri(new System.Uri(AppConstants.ApiUrl.InstanceInfoData.LogoUrl));
            }
            else
                theProgramLogo = "logo_icon.svg";

            // The shared "primaryColor" resource gets either the instance's color string or a
            // fixed fallback Color.
            if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData?.PrimaryColor))
            {
                Microsoft.Maui.Controls.Application.Current.Resources["primaryColor"] = AppConstants.ApiUrl.InstanceInfoData.PrimaryColor;
            }
            else
                Microsoft.Maui.Controls.Application.Current.Resources["primaryColor"] = Microsoft.Maui.Graphics.Color.FromArgb("#f7931e");

            // CheckAPPSettings is async void, so it runs only up to its first incomplete await and
            // returns. The commands and labels below are then set up while the settings request is
            // still pending.
            CheckAPPSettings();

            // The observables returned by the Execute methods are discarded, so each command
            // completes once its work is queued on the main thread, not when the navigation or
            // network calls finish.
            TheActivateCodeCommand = ReactiveCommand.Create(() =>
            {
                ExecuteActivateCodeCommand();
            });

            TheBackButtonCommand = ReactiveCommand.Create(() =>
            {
                ExecuteTheBackButtonCommand();
            });

            // ThrownExceptions only sees exceptions raised while the command body runs; errors
            // inside the queued main-thread callbacks do not pass through here.
            TheActivateCodeCommand.ThrownExceptions
              .Subscribe(ex =>
              {
                  SentrySdk.CaptureException(ex);
              });

            TheBackButtonCommand.ThrownExceptions
                .Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

            // getLanguage contains no await, so it completes before the constructor returns. It
            // sets SelectedCultureTrans, which CheckAPPSettings reads after its await and
            // validateUserInput reads on each submission.
            getLanguage();
        }

        /// <summary>
        /// Queues the pop on the main thread; the catch covers only the queuing call, because
        /// PopAsync runs later inside the callback. Returns an already-completed observable.
        /// </summary>
        IObservable<Unit> ExecuteTheBackButtonCommand()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync(); //this pop for custom back button
                });
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex);
            }
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Parses ApiLanguageJson into the shared MultiLanguage list, then picks the first entry
        /// whose CultureName equals Global.userdata.culture, compared after lowercasing both sides.
        /// Example: culture "EN-us" matches an entry named "en-US". With no match,
        /// SelectedCultureTrans becomes null and the label texts keep their earlier values; a parse
        /// failure is only written to the console.
        /// </summary>
        async void getLanguage()
        {
            try
            {
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<System.Collections.Generic.List<ALNERIO.Achievo.Models.Language>>(AppConstants.ApiUrl.ApiLanguageJson);
                System.Collections.Generic.List<Language> cultures = AppConstants.ApiUrl.MultiLanguage;

                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    AppConstants.ApiUrl.SelectedCultureTrans = cultures.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();

                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        UserNameText = AppConstants.ApiUrl.SelectedCultureTrans.UserNameTrans;
                        MobileNumberText = AppConstants.ApiUrl.SelectedCultureTrans.MobileNumberTrans;
                        EmailText = AppConstants.ApiUrl.SelectedCultureTrans.EmailTrans;
                        OTPDescriptionText = AppConstants.ApiUrl.SelectedCultureTrans.OTPDescription;
                        BtnActivateCodeValidate = AppConstants.ApiUrl.SelectedCultureTrans.btnOrgSubmitTrans;
                    }
                }
                else
                    System.Console.WriteLine("failed language");
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Shows only the loader and awaits the settings request, then takes one of three outcomes:
        /// no connection (toast, content shown), a cached response (toast, navigate back with the
        /// loader still on), or a live response whose otpBasedActivation flag sets checkbox
        /// visibility.
        /// </summary>
        private async void CheckAPPSettings()
        {
            try
            {
                IsLoaderVisible = true;
                IsContentVisible = false;
                IsCheckboxVisible = false;
                var response = await App.activationService.GetAppSettings();

                if (!NetworkConnector.CheckInternetConnectivity())
                {
                    // The toast text is read from SelectedCultureTrans; if no culture was
                    // selected, this dereference throws and the catch below restores the content
                    // view.
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InternetTrans);
                    // The loader is hidden and the content shown, as after a caught exception. On
                    // the cached-data return below the page is left instead.
                    IsLoaderVisible = false;
                    IsContentVisible = true;
                    return; // exit if no internet connection
                }
                else if (response != null && NetworkConnector.CheckForOfflineData(response.Content))
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                    NetworkConnector.NavigateToPreviousPage(); // exit if cached data is displayed
                    return;
                }
                else
                {
                    if (response != null)
                    {
                        // A null response or any status other than OK skips this block and leaves
                        // the checkbox hidden.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            var userList = JsonConvert.DeserializeObject<LanguageResponse>(response.Content);

                            if (userList != null)
                            {
                                IsCheckboxVisible = userList.otpBasedActivation;
                            }
                        }
                    }
                }
                IsLoaderVisible = false;
                IsContentVisible = true;
            }
            catch (Exception ex)
            {
                System.Console.WriteLine(ex);
                IsLoaderVisible = false;
                IsContentVisible = true;
            }
        }
        /// <summary>
        /// Checks inputText against the selected mode, shows a toast for the first rule that fails
        /// and returns false. With no mode selected it returns true without any check. Example:
        /// "98765 4321" has length 10, so it passes the length rule but fails the digits pattern
        /// and shows the "only numbers" message. " 123456789" also passes the length rule, and once
        /// trimmed to nine characters it fails the pattern the same way.
        /// </summary>
        private bool validateUserInput()
        {
            Regex rEmail = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
            Regex mobileNumber = new Regex(@"^[0-9]{10}$");

            if (mobileNumberChecked)
            {
                // The mobile messages are fixed English text, while the email and user ID messages
                // come from the selected culture's translations when one is selected.
                if (string.IsNullOrEmpty(inputText))
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Mobile Number is mandatory");
                    return false;
                }
                else if (inputText.Length != 10)
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Mobile Number should contain 10 digit");
                    return false;
                }
                else if (!mobileNumber.IsMatch(inputText.Trim()))
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Mobile Number should contain only numbers");
                    return false;
                }
            }
            else if (emailChecked)
            {
                if (string.IsNullOrEmpty(inputText))
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans?.EmailMandatory ?? "Email ID is mandatory");
                    return false;
                }
                else if (!rEmail.IsMatch(inputText.Trim()))
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans?.ValidEmailToast ?? "Please enter a valid Email ID");
                    return false;
                }
            }
            else if (userNameChecked)
            {
                // User ID mode only requires non-empty input.
                if (string.IsNullOrEmpty(inputText))
                {
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans?.userMandatory ?? "User ID is mandatory");  //"User ID is mandatory"
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Queues the whole submission on the main thread and returns at once. The callback first
        /// records LoginType ("email", "mobile", otherwise "username"), the raw input and LoginMode
        /// in settings, and these writes stand even when validation then fails. Once validation
        /// passes, it shows the loader, looks the account up and branches on isCheckboxChecked.
        /// </summary>
        private IObservable<Unit> ExecuteActivateCodeCommand()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () => //use this for UI changes from background thread
                {

                    AppConstants.Settings.LoginType = (emailChecked) ? "email" : (mobileNumberChecked) ? "mobile" : "username";
                    AppConstants.Settings.CurrentUserName = inputText;
                    AppConstants.Settings.LoginMode = "Activation";

                    // The SMS listener is created on every submission but started only after the
                    // activation OTP has been sent successfully.
                    ListenToSms _receiver = new ListenToSms();

                    // A failed validation returns from the callback before the loader is shown, so
                    // visibility is left untouched.
                    if (validateUserInput())
                    {
                        IsLoaderVisible = true;
                        IsContentVisible = false;

                        if (isCheckboxChecked)
                        {
                            #region check with user details

                            // Any exception in this branch is discarded by the empty catch that
                            // closes it, and execution continues to the loader reset at the end of
                            // the callback.
                            try
                            {
                                // Both branches begin with the same account lookup; on OK, the
                                // returned id and username are copied into Global.userdata before
                                // anything else is called.
                                var response = await App.loginService.GetUserAccountDetails(inputText, AppConstants.Settings.LoginType); //1

                                if (response.StatusCode == HttpStatusCode.OK)
                                {
                                    #region setting 
                                    AppConstants.Settings.CurrentUserName = inputText;
                                    var otpResponse = JsonConvert.DeserializeObject<AcctDetails>(response.Content.ToString());

                                    if (otpResponse != null)
                                    {
                                        Global.userdata.id = otpResponse.id.ToString();
                                        Global.userdata.username = otpResponse.username.ToString();
                                    }
                                    #endregion

                                    // Sent only after the lookup returned OK and Global.userdata
                                    // was updated.
                                    var responseMessage = await App.loginService.SendActivationOTPAsync();   //2
                                    if (responseMessage.StatusCode.Equals(HttpStatusCode.OK))
                                    {
                                        var OTPResponse = JsonConvert.DeserializeObject<OTPResponse>(responseMessage.Content.ToString());
                                        if (OTPResponse != null)
                                        {
                                            // The reference ID, OTPType, IsOTPActivate and the
                                            // secure-storage marker are all written, and the SMS
                                            // retriever started, before the push to OTPLoginPage.
                                            AppConstants.Settings.ActivateRefID = OTPResponse.ReferenceID;
                                        }

                                        AppConstants.OTPType = "Activation";
                                        _receiver.ListenToSmsRetriever();
                                        AppConstants.Settings.IsOTPActivate = true;
                                        await SecureStorage.SetAsync(Constants.AppStrings.IsUserActivation, "true");
                                        await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new OTPLoginPage("activation"));
                                    }
                                    else if (responseMessage.StatusCode == HttpStatusCode.BadRequest)
                                    {
                                        // The first non-null ModelState list, in this order,
                                        // supplies its first message; when none is set, the
                                        // top-level Message is shown.
                                        var Mobile = JsonConvert.DeserializeObject<ValidateErrorResponse>(responseMessage.Content);
                                        if (Mobile.ModelState.UserInvalid != null)
                                        {
                                            DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Mobile.ModelState.UserInvalid[0]);
                                        }
                                        else if (Mobile.ModelState.MobileInvalid != null)
                                        {
                                            DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Mobile.ModelState.MobileInvalid[0]);
                                        }
                                        else if (Mobile.ModelState.EmailInvalid != null)
                                        {
                                            DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Mobile.ModelState.EmailInvalid[0]);
                                        }
                                        else if (Mobile.ModelState.ParticipantNotActivated != null)
                                        {
                                            DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Mobile.ModelState.ParticipantNotActivated[0]);
                                        }
                                        else if (Mobile.ModelState.participantActivationUserApproval != null)
                                        {
                                            DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Mobile.ModelState.participantActivationUserApproval[0]);
                                        }
                                        else
                                        {
                                            DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Mobile.Message);
                                        }
                                    }
                                    else
                                    {
                                        DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("something went wrong");
                                    }
                                }
                                else if (response.StatusCode == HttpStatusCode.BadRequest)
                                {
                                    // For a failed lookup in the OTP branch, only the
                                    // participantActivationUserApproval message is shown; other
                                    // validation errors produce no toast.
                                    var Error = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);

                                    if (Error.ModelState.participantActivationUserApproval != null)
                                    {
                                        DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Error.ModelState.participantActivationUserApproval[0]);
                                    }
                                }
                                else
                                {
                                    // The final branch covers email mode and also the state where
                                    // no mode flag is set.
                                    if (mobileNumberChecked) { DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Please check the Mobile Number entered"); }
                                    else if (userNameChecked) { DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Please check the User ID entered"); }
                                    else { DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Please check the Email ID entered"); }
                                }
                            }
                            catch { }

                            #endregion
                        }
                        else
                        {
                            // A failure here is caught, so the loader is still hidden below.
                            try
                            {
                            // Non-OTP branch: on OK, after the same Global.userdata update,
                            // ActivationCodePage is pushed.
                            var response = await App.loginService.GetUserAccountDetails(inputText, AppConstants.Settings.LoginType); //1

                            if (response.StatusCode == HttpStatusCode.OK)
                            {
                                #region setting 
                                AppConstants.Settings.CurrentUserName = inputText;
                                var otpResponse = JsonConvert.DeserializeObject<AcctDetails>(response.Content.ToString());
                                if (otpResponse != null)
                                {
                                    Global.userdata.id = otpResponse.id.ToString();
                                    Global.userdata.username = otpResponse.username.ToString();
                                }
                                #endregion
                                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new ActivationCodePage());
                            }
                            else if (response.StatusCode == HttpStatusCode.BadRequest)
                            {
                                var Error = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);
                                // This chain checks ParticipantActivationActivationInvalid where
                                // the OTP branch checks participantActivationUserApproval, and it
                                // has no fallback to Message, so an error with none of these lists
                                // set shows no toast.
                                if (Error.ModelState.UserInvalid != null)
                                {
                                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Error.ModelState.UserInvalid[0]);
                                }
                                else if (Error.ModelState.MobileInvalid != null)
                                {
                                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Error.ModelState.MobileInvalid[0]);
                                }
                                else if (Error.ModelState.EmailInvalid != null)
                                {
                                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Error.ModelState.EmailInvalid[0]);
                                }
                                else if (Error.ModelState.ParticipantNotActivated != null)
                                {
                                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Error.ModelState.ParticipantNotActivated[0]);
                                }
                                else if (Error.ModelState.ParticipantActivationActivationInvalid != null)
                                {
                                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg(Error.ModelState.ParticipantActivationActivationInvalid[0]);
                                }
                            }
                            else
                            {
                                if (mobileNumberChecked) { DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Please check the Mobile Number entered"); }
                                else if (userNameChecked) { DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Please check the User ID entered"); }
                                else { DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("Please check the Email ID entered"); }
                            }
                            }
                            catch (Exception ex)
                            {
                                System.Console.WriteLine(ex);
                            }
                        }
                    }
                    else
                    {
                        return;
                    }

                    // Reached after either branch, including after a successful push, so the
                    // content is shown again and the loader hidden.
                    IsLoaderVisible = false;
                    IsContentVisible = true;
                });// closing MainThread
            }
            catch(Exception ex)
            {
                System.Console.WriteLine(ex);
            }

            // Returns an already-completed observable; the queued callback may still be running.
            return Observable.Return(Unit.Default);
        }
    }
}
