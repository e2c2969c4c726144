/*
 * Drives an account activation screen: it fetches activation web content, lets the user set a
 * password, pick and answer a security question and accept the terms, then posts everything to the
 * activation service. The constructor checks connectivity and, only when online, starts SetWebUI
 * in the background and builds the commands. Each command reports thrown exceptions through
 * Sentry. The activate command first refreshes every validation message, rechecks the same rules
 * in AreSecurityInputsValid, and only then schedules ActivateAccountAsync on the main thread. Two
 * step commands swap which form section is shown and highlighted, and the rest toggle password
 * masking or open the terms link.
 */
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using System.Net.Http;
using Newtonsoft.Json;
using ALNERIO.Achievo.Constants;
using System.Reactive.Linq;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Service.Services;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Views;
using Sentry;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Graphics.Text;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// Every bindable property assigns through RaiseAndSetIfChanged, so the page is notified only
    /// when a setter stores a value different from the current one.
    /// </summary>
    public class AccountActivationPageViewModel : ReactiveObject
    {
        bool isContentVisible;
        public bool IsContentVisible
        {
            get => isContentVisible;
            set => this.RaiseAndSetIfChanged(ref isContentVisible, value);
        }

        /// <summary>
        /// IsLoaderVisible and IsContentVisible are always set as an opposite pair: the loader
        /// shows only while ActivateAccountAsync runs, and the content is hidden for that time.
        /// </summary>
        bool isLoaderVisible;
        public bool IsLoaderVisible
        {
            get => isLoaderVisible;
            set => this.RaiseAndSetIfChanged(ref isLoaderVisible, value);
        }

        /// <summary>
        /// PostActivationVisible and EditFormVisible are set opposite to each other by the
        /// constructor and both step commands. The visible section's color gets the highlight value
        /// and the hidden one gets light gray, so exactly one step appears active.
        /// </summary>
        bool postActivationVisible;
        public bool PostActivationVisible
        {
            get => postActivationVisible;
            set => this.RaiseAndSetIfChanged(ref postActivationVisible, value);
        }

        Color editFormColor;
        public Color EditFormColor
        {
            get => editFormColor;
            set => this.RaiseAndSetIfChanged(ref editFormColor, value);
        }

        Color postActivationColor;
        public Color PostActivationColor
        {
            get => postActivationColor;
            set => this.RaiseAndSetIfChanged(ref postActivationColor, value);
        }

        bool editFormVisible;
        public bool EditFormVisible
        {
            get => editFormVisible;
            set => this.RaiseAndSetIfChanged(ref editFormVisible, value);
        }
        bool isTandCChecked;
        public bool IsTandCChecked//these two values show check mark sign on the check boxes and colored
        {
            get => isTandCChecked;
            set => this.RaiseAndSetIfChanged(ref isTandCChecked, value);
        }

        bool isNotificationPreferrenceChecked; 
        public bool IsNotificationPreferrenceChecked
        {
            get => isNotificationPreferrenceChecked;
            set => this.RaiseAndSetIfChanged(ref isNotificationPreferrenceChecked, value);
        }

        /// <summary>
        /// These commands are assigned only when the constructor finds a connection; when offline,
        /// every one of them stays null.
        /// </summary>
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> BackButtonCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> EditFormCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ActivationFormCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> TandCCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ActivateAccountCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> PasswordVisibilityCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> ConfirmPasswordVisibilityCommand { get; }
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> WebNavigatedCommand { get; }

        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> WebNavigatingCommand { get; }


        /// <summary>
        /// The list is static, so every instance shares it, and a change to its contents shows in
        /// every page bound through SecurityQuestions.
        /// </summary>
        public static List<string> Questions = new List<string>() {
            "In what city were you born?",
            "What was the name of your first pet?",
            "What is your mother's maiden name?",
            "Where was your dad born?",
            "What was the make of your first car?"
        };
        /// <summary>
        /// The constructor assigns the shared Questions list by reference, not as a copy.
        /// </summary>
        List<string> securityQuestions;
        public List<string> SecurityQuestions
        {
            get => securityQuestions;
            set => this.RaiseAndSetIfChanged(ref securityQuestions, value);
        }

        string password;
        public string Password
        {
            get => password;
            set => this.RaiseAndSetIfChanged(ref password, value);
        }

        string confirmPassword;
        public string ConfirmPassword
        {
            get => confirmPassword;
            set => this.RaiseAndSetIfChanged(ref confirmPassword, value);
        }

        Color passwordValidityMessageColor;
        public Color PasswordValidityMessageColor
        {
            get => passwordValidityMessageColor;
            set => this.RaiseAndSetIfChanged(ref passwordValidityMessageColor, value);
        }

        string passwordValidityMessageText;
        public string PasswordValidityMessageText
        {
            get => passwordValidityMessageText;
            set => this.RaiseAndSetIfChanged(ref passwordValidityMessageText, value);
        }

        Color confirmPasswordValidityMessageColor;
        public Color ConfirmPasswordValidityMessageColor
        {
            get => confirmPasswordValidityMessageColor;
            set => this.RaiseAndSetIfChanged(ref confirmPasswordValidityMessageColor, value);
        }

        string confirmPasswordValidityMessageText;
        public string ConfirmPasswordValidityMessageText
        {
            get => confirmPasswordValidityMessageText;
            set => this.RaiseAndSetIfChanged(ref confirmPasswordValidityMessageText, value);
        }

        string passwordMismatchMessage;
        public string PasswordMismatchMessage
        {
            get => passwordMismatchMessage;
            set => this.RaiseAndSetIfChanged(ref passwordMismatchMessage, value);
        }

        string selectedSecQuestion;
        public string SelectedSecQuestion
        {
            get => selectedSecQuestion;
            set => this.RaiseAndSetIfChanged(ref selectedSecQuestion, value);
        }

        string secQuestionValidityMessage;
        public string SecQuestionValidityMessage
        {
            get => secQuestionValidityMessage;
            set => this.RaiseAndSetIfChanged(ref secQuestionValidityMessage, value);
        }

        string securityQuestionAnswer;
        public string SecurityQuestionAnswer
        {
            get => securityQuestionAnswer;
            set => this.RaiseAndSetIfChanged(ref securityQuestionAnswer, value);
        }

        string secAnswerValidityMessage;
        public string SecAnswerValidityMessage
        {
            get => secAnswerValidityMessage;
            set => this.RaiseAndSetIfChanged(ref secAnswerValidityMessage, value);
        }

        string tandCValidityMessage;
        public string TandCValidityMessage
        {
            get => tandCValidityMessage;
            set => this.RaiseAndSetIfChanged(ref tandCValidityMessage, value);
        }

        /// <summary>
        /// Set to true just before ActivateAccountAsync is scheduled; every outcome of that method,
        /// including the offline early return, sets it back to false.
        /// </summary>
        public bool isActivationInProgress;
        public bool IsActivationInProgress
        {
            get => isActivationInProgress;
            set => this.RaiseAndSetIfChanged(ref isActivationInProgress, value);
        }
        string activationCode;
        public string ActivationCode
        {
            get => activationCode;
            set => this.RaiseAndSetIfChanged(ref activationCode, value);
        }

        /// <summary>
        /// The image is chosen from the matching visibility flag: "download.png" while the flag is
        /// true and "eye_icon.png" while it is false.
        /// </summary>
        ImageSource passwordVisiblitySource;
        public ImageSource PasswordVisiblitySource
        {
            get => passwordVisiblitySource;
            set => this.RaiseAndSetIfChanged(ref passwordVisiblitySource, value);
        }

        ImageSource confirmPasswordVisiblitySource;
        public ImageSource ConfirmPasswordVisiblitySource
        {
            get => confirmPasswordVisiblitySource;
            set => this.RaiseAndSetIfChanged(ref confirmPasswordVisiblitySource, value);
        }

        /// <summary>
        /// Starts true together with "download.png"; the toggle command flips the flag and swaps
        /// the image in the same call, so the two stay in step.
        /// </summary>
        bool passwordVisiblity;
        public bool PasswordVisiblity
        {
            get => passwordVisiblity;
            set => this.RaiseAndSetIfChanged(ref passwordVisiblity, value);
        }

        bool confirmPasswordVisiblity;
        public bool ConfirmPasswordVisiblity
        {
            get => confirmPasswordVisiblity;
            set => this.RaiseAndSetIfChanged(ref confirmPasswordVisiblity, value);
        }
        /// <summary>
        /// Assigned by SetWebUI on the main thread once the activation web data has loaded; it
        /// stays null until then.
        /// </summary>
        HtmlWebViewSource source;
        public HtmlWebViewSource Source
        {
            get => source;
            set => this.RaiseAndSetIfChanged(ref source, value);
        }
        /// <summary>
        /// Sets the first step as active, masks both password fields and shows content instead of
        /// the loader. All of this happens before the connectivity check, so the page has a
        /// consistent state even when offline.
        /// </summary>
        public AccountActivationPageViewModel()
        {
            EditFormVisible = true;
            EditFormColor = Color.FromArgb("#762d74");

            PostActivationVisible = false;
            PostActivationColor = Colors.LightGray;

            SecurityQuestions = Questions;

            PasswordVisiblity = true;
            ConfirmPasswordVisiblity = true;

            PasswordVisiblitySource = "download.png";
            ConfirmPasswordVisiblitySource = "download.png";

            IsLoaderVisible = false;
            IsContentVisible = true;

            // Only when this check passes are the web content loaded and the commands created;
            // otherwise the user sees a toast and the page stays inert.
            if (NetworkConnector.CheckInternetConnectivity())
            {
                // Returns at once because the loading runs on a background task; Source and the
                // message colors are filled in later.
                SetWebUI();

                // Each lambda discards the IObservable that the Exceute method returns, so
                // ReactiveCommand.Create treats each command as a plain synchronous action.
                BackButtonCommand = ReactiveCommand.Create(() => { ExecuteBackButtonCommand(); });

                EditFormCommand = ReactiveCommand.Create(() => { ExecuteEditFormCommand(); });

                ActivationFormCommand = ReactiveCommand.Create(() => { ExceuteActivationFormCommand(); });

                TandCCommand = ReactiveCommand.Create(() => { ExceuteTandCCommand(); });

                ActivateAccountCommand = ReactiveCommand.Create(() => { ExceuteActivateAccountCommand(); });

                PasswordVisibilityCommand = ReactiveCommand.Create(() => { ExceutePasswordVisiblityCommand(); });

                ConfirmPasswordVisibilityCommand = ReactiveCommand.Create(() => { ExceuteConfirmPasswordVisiblityCommand(); });

                WebNavigatedCommand = ReactiveCommand.Create(() => { ExceuteWebNavigatedCommand(); });

                WebNavigatingCommand = ReactiveCommand.Create(() => { ExceuteWebNavigatingCommand(); });

                // Subscribing to ThrownExceptions hands a command's errors to Sentry. Without a
                // subscriber, ReactiveUI would pass them to its default exception handler.
                BackButtonCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                EditFormCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                ActivationFormCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                TandCCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                ActivateAccountCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                PasswordVisibilityCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                ConfirmPasswordVisibilityCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                WebNavigatedCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

                WebNavigatingCommand.ThrownExceptions.Subscribe(ex =>
                {
                    SentrySdk.CaptureException(ex);
                });

            }
            else
            {
                // The toast is the only feedback when offline; no web content is requested.
                DependencyService.Get<IToast>().ShowToastMsg("Please check the internet connectivity and try again!");
            }
        }



        void SetWebUI()
        {
            try
            {
                // Runs the network requests off the UI thread. Every property change that the page
                // binds to is pushed back through BeginInvokeOnMainThread further down.
                Task.Run(async () =>
                {
                    var response = await App.activationService.GetWebActivationUrl();

                    // When the response content shows cached offline data, the page cannot render,
                    // so the user is told and sent back to the previous page before any parsing
                    // happens.
                    if (NetworkConnector.CheckForOfflineData(response.Content))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                        NetworkConnector.NavigateToPreviousPage();
                        return;
                    }

                    // Any status other than OK ends the task silently, leaving Source unset.
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        ActivationWebResponse activationWebResponse;

                        try
                        {
                            activationWebResponse = JsonConvert.DeserializeObject<ActivationWebResponse>(response.Content);

                            // AppConstants.Web is shared static state, so it is created on first
                            // use rather than assumed to exist.
                            if (AppConstants.Web == null)
                            {
                                AppConstants.Web = new Models.WebResponse();
                            }

                            if (AppConstants.Web.loaderContent == null)
                            {
                                AppConstants.Web.loaderContent = new ActivationWebResponse();
                            }

                            // The deserialized response replaces whatever loaderContent held,
                            // including the empty object made just above.
                            AppConstants.Web.loaderContent = activationWebResponse;
                            // The HTML is fetched only after the activation URL response parsed
                            // successfully; a deserialization exception skips this request.
                            var activationResponse = await App.activationService.GetWebActivationHtml();

                            var activationWebHtml = activationResponse;
                            // Property changes bound to the page must happen on the main thread,
                            // so the rest of the update is marshalled there.
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                                // Stores an empty string rather than null when the response has no
                                // content, so readers of ActivationWebHtml never see null from
                                // this path.
                                AppConstants.Web.ActivationWebHtml = !string.IsNullOrEmpty(activationWebHtml.Content) ? activationWebHtml.Content : string.Empty;
                                // Derives the web view base URL by cutting "legal/privacypolicy"
                                // out of the privacy policy URL. A value ending in
                                // "/legal/privacypolicy" leaves the part before it, with its
                                // trailing slash. If InstanceInfoData or the URL is null, baseUrl
                                // is null.
                                var baseUrl = AppConstants.ApiUrl.InstanceInfoData?.PrivacyPolicyUrl?.Replace("legal/privacypolicy","");
                                // The page markup is a fixed literal. It defines
                                // preRegistrationCallBack to resolve with success true and empty
                                // error fields, and it does not embed the ActivationWebHtml stored
                                // above.
                                HtmlWebViewSource htmlWebViewSource = new HtmlWebViewSource
                                {
                                    BaseUrl = baseUrl,
                                    Html = "<html><head> <link href='https://api.selfreg.example/self-registration-api/selfRegCore.css' rel='stylesheet'/><script src='https://api.selfreg.example/self-registration-api/selfRegCore.bundle.js'></script><script>function preRegistrationCallBack(userDetails){  return new Promise(function (resolve, reject) { var success = {'success': true,'errorCode': '','responseMessage': '','customAttributes': '' };resolve(success); });};</script> </head><body><div id='selfRegistrationRoot'></div></body></html>"
                                };
                                Source = htmlWebViewSource;

                                // Resets the validation messages once the web content is ready, so
                                // the form starts without stale errors.
                                PasswordValidityMessageColor = Colors.Red;
                                ConfirmPasswordValidityMessageColor = Colors.Red;
                                PasswordMismatchMessage = string.Empty;

                                SecQuestionValidityMessage = string.Empty;
                                SecAnswerValidityMessage = string.Empty;
                            });
                        }
                        catch (Exception e)
                        {

                        }
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Pops the current page from the navigation stack on the main thread; the returned
        /// observable is ignored by the command wrapper.
        /// </summary>
        IObservable<System.Reactive.Unit> ExecuteBackButtonCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });

            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// Makes the edit step the active one by reapplying the same visibility and color values
        /// the constructor uses.
        /// </summary>
        IObservable<System.Reactive.Unit> ExecuteEditFormCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                EditFormVisible = true;
                EditFormColor = Color.FromHex("#762d74");

                PostActivationVisible = false;
                PostActivationColor = Colors.LightGray;

            });
            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// Mirror of ExecuteEditFormCommand: shows the post-activation section in the highlight
        /// color and grays out the edit section.
        /// </summary>
        IObservable<System.Reactive.Unit> ExceuteActivationFormCommand()
        {
            Device.BeginInvokeOnMainThread(async () =>
            {
                PostActivationVisible = true;
                PostActivationColor = Color.FromHex("#762d74");

                EditFormVisible = false;
                EditFormColor = Colors.LightGray;
            });

            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// Opens the privacy policy URL with the platform launcher, only when instance info exists
        /// and the URL is not blank. A malformed URL makes new Uri throw, which the command routes
        /// to Sentry.
        /// </summary>
        IObservable<System.Reactive.Unit> ExceuteTandCCommand()
        {
            if (AppConstants.ApiUrl.InstanceInfoData != null && !string.IsNullOrWhiteSpace(AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl))
            {

                Launcher.Default.OpenAsync(new Uri(AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl));
            }
            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// Validation runs twice on purpose: once to set the messages the user sees, once as a
        /// single yes or no that gates the service call.
        /// </summary>
        IObservable<System.Reactive.Unit> ExceuteActivateAccountCommand()
        {
            
            // Runs before the validity check so every message reflects the current inputs even
            // when activation goes ahead.
            ShowInputValidityMessages();

            //Start Actual POST service call.
            if (AreSecurityInputsValid())
            {                
                // Raised before scheduling so the page can show progress straight away; the
                // command itself returns without waiting for the service call.
                IsActivationInProgress = true;
                Device.InvokeOnMainThreadAsync(()=>ActivateAccountAsync());//call the web service in mainthread	
            }

            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// Sets one message per input: an empty string clears an error and text shows one. The
        /// password colors are red in both branches, so only the text changes.
        /// </summary>
        void ShowInputValidityMessages()
        {
            //Activation Status Messages Cleanup and UI

            if (StringUtil.IsValidPassword(Password))
            {
                PasswordValidityMessageColor = Colors.Red;
                PasswordValidityMessageText = string.Empty;
            }
            else
            {
                PasswordValidityMessageColor = Colors.Red;
                PasswordValidityMessageText = "Password minimum length 5 characters (at least one Alpha Numeric, at least one Special character, at least one Upper case, at least one Lower case as mandatory)";
            }
            if (StringUtil.IsValidPassword(ConfirmPassword))
            {
                ConfirmPasswordValidityMessageColor = Colors.Red;
                ConfirmPasswordValidityMessageText = string.Empty;
            }
            else
            {
                ConfirmPasswordValidityMessageColor = Colors.Red;
                ConfirmPasswordValidityMessageText = "Password minimum length 5 characters (at least one Alpha Numeric, at least one Special character, at least one Upper case, at least one Lower case as mandatory)";
            }

            // The mismatch message appears only when both fields have text; if either is blank,
            // the password validity messages cover it and the mismatch is cleared. For example,
            // "Abc#1x" against "Abc#1y" gives "The passwords don't match.", while "Abc#1x" against
            // an empty field gives no mismatch message.
            if (!string.IsNullOrWhiteSpace(Password) && !string.IsNullOrWhiteSpace(ConfirmPassword))
            {
                // The comparison is ordinal and case sensitive, so "Abc#1x" and "abc#1x" count as
                // a mismatch.
                if (Password.Equals(ConfirmPassword))
                {
                    PasswordMismatchMessage = string.Empty;
                }
                else
                {
                    PasswordMismatchMessage = "The passwords don't match.";
                }
            }
            else
            {
                PasswordMismatchMessage = string.Empty;
            }

            // A question is treated as chosen when SelectedSecQuestion holds any non-blank text;
            // it is not checked against the Questions list.
            if (string.IsNullOrWhiteSpace(SelectedSecQuestion))
            {
                SecQuestionValidityMessage = "Please select a security question.";
            }
            else
            {
                SecQuestionValidityMessage = string.Empty;
            }

            if (string.IsNullOrWhiteSpace(SecurityQuestionAnswer))
            {
                SecAnswerValidityMessage = "Please provide an answer.";
            }
            else
            {
                SecAnswerValidityMessage = string.Empty;
            }

            // Uses the same flag as the checkbox, so the message clears as soon as the box is
            // ticked and the command runs again.
            if (!IsTandCChecked)
            {
                TandCValidityMessage = "Please accept Terms & Conditions";
            }
            else
            {
                TandCValidityMessage = string.Empty;
            }
        }

        /// <summary>
        /// Repeats the checks of ShowInputValidityMessages as one condition: both passwords valid
        /// and equal, a question chosen, an answer given and the terms accepted. Any single failure
        /// returns false.
        /// </summary>
        bool AreSecurityInputsValid()
        {
            bool areValidInputs = false;
            if (StringUtil.IsValidPassword(Password) &&
                StringUtil.IsValidPassword(ConfirmPassword) &&
                Password.Equals(ConfirmPassword) &&
                !string.IsNullOrWhiteSpace(SelectedSecQuestion) &&
                !string.IsNullOrWhiteSpace(SecurityQuestionAnswer) && IsTandCChecked)
            {
                areValidInputs = true;
            }
            return areValidInputs;
        }


        /// <summary>
        /// Called through the main thread by the activate command; it awaits the service and then
        /// restores the loader and content flags whatever the outcome.
        /// </summary>
        async Task ActivateAccountAsync()
        {
            // Hides the form while the request runs, so it cannot be edited or submitted again
            // from the page.
            IsLoaderVisible = true;
            IsContentVisible = false;

            // Rechecks connectivity at submit time, since the connection may have dropped after
            // the page opened. On failure it undoes every flag set so far, so the form is usable
            // again.
            if (!NetworkConnector.CheckInternetConnectivity())
            {
                DependencyService.Get<IToast>().ShowToastMsg("Please check the internet connectivity and try again!");
                IsActivationInProgress = false;
                IsLoaderVisible = false;
                IsContentVisible = true;
                return;
            }
            // Sends the username and user details from Global together with the page inputs. The
            // two true flags and two empty strings are passed unchanged on every call.
            ServiceResponse response = await App.activationService.ActivateAsync(Global.userdata.username, ActivationCode, Global.UserInfo.Email, Global.UserInfo.FirstName, Global.UserInfo.LastName,
                               Global.UserInfo.MobileNumber, SelectedSecQuestion, SecurityQuestionAnswer, Password, ConfirmPassword, true, true,
                               String.Empty, String.Empty);
            // A null response and a non-OK status lead to the same retry message.
            if (response != null)
            {
                if (response.StatusCode.Equals(HttpStatusCode.OK)) //service response
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsActivationInProgress = false;

                        // On success, pushes a new LoginPage(false) rather than popping back, then
                        // confirms activation with a toast.
                        await Application.Current.MainPage.Navigation.PushAsync(new LoginPage(false));//navigate to landed page
                        //landing page is the new login page
                        DependencyService.Get<IToast>().ShowToastMsg("You are now active.");
                    });
                }
                else
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        IsActivationInProgress = false;
                        DependencyService.Get<IToast>().ShowToastMsg("Oops!! there was a problem. Please try again later.");
                    });
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(async () =>
                {
                    IsActivationInProgress = false;
                    DependencyService.Get<IToast>().ShowToastMsg("Oops!! there was a problem. Please try again later.");
                });
            }

            // Runs after the response is handled on every path that reaches it, so the loader is
            // hidden even when activation failed.
            IsLoaderVisible = false;
            IsContentVisible = true;
        }

        /// <summary>
        /// Each call flips the flag and picks the icon to match: starting from true with
        /// "download.png", one tap gives false with "eye_icon.png", and a second tap restores both.
        /// </summary>
        IObservable<System.Reactive.Unit> ExceuteConfirmPasswordVisiblityCommand()
        {
            ConfirmPasswordVisiblity = !ConfirmPasswordVisiblity;
            ConfirmPasswordVisiblitySource = ConfirmPasswordVisiblity ? "download.png" : "eye_icon.png";
            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// Same toggle as the confirm field, working on the main password field's own flag and
        /// image.
        /// </summary>
        IObservable<System.Reactive.Unit> ExceutePasswordVisiblityCommand()
        {
            PasswordVisiblity = !PasswordVisiblity;
            PasswordVisiblitySource = PasswordVisiblity ? "download.png" : "eye_icon.png";
            return Observable.Return(System.Reactive.Unit.Default);
        }

        /// <summary>
        /// Emits a single Unit and does nothing else when the web view reports that navigation
        /// finished.
        /// </summary>
        IObservable<System.Reactive.Unit> ExceuteWebNavigatedCommand()
        {
            return Observable.Return(System.Reactive.Unit.Default);
        }
        /// <summary>
        /// Emits a single Unit and does nothing else when the web view reports that navigation is
        /// starting.
        /// </summary>
        IObservable<System.Reactive.Unit> ExceuteWebNavigatingCommand()
        {
            return Observable.Return(System.Reactive.Unit.Default);
        }
    }

}
