/*
 * Backs a page where the user enters an activation code split across eight text fields and submits
 * it. Each segment and the two visibility flags raise change notifications through ReactiveUI, so
 * bound views update. Submitting first checks connectivity. It then requires all eight segments to
 * be non-empty, joins them into one code and sends it with the stored user name to the activation
 * service. A successful reply fills the global user records and opens the next page with the code;
 * any other reply is parsed as an error body and shown as a toast. The loader and content flags
 * are swapped while the request runs.
 */
using System;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using Microsoft.Maui.ApplicationModel;
using ALNERIO.Achievo.Views;
using ReactiveUI;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Constants;

using ALNERIO.Achievo.Models;
using Newtonsoft.Json;
using ALNERIO.Achievo.Service.Services.Networking;
using Microsoft.Maui.Controls;
using System.Net;

namespace ALNERIO.Achievo.ViewModels
{
    public class ActivationCodePageViewModel : ReactiveObject
    {
        /// <summary>
        /// Backing fields for the eight code segments; the submit logic reads these fields directly
        /// rather than the Step properties.
        /// </summary>
        private string step1;
        private string step2;
        private string step3;
        private string step4;
        private string step5;
        private string step6;
        private string step7;
        private string step8;
        /// <summary>
        /// Every assignment in this class sets these two flags to opposite values, so the spinner
        /// and the form are never shown together.
        /// </summary>
        private bool isLoaderVisible;
        private bool isContentVisible;

        public bool IsContentVisible
        {
            get { return isContentVisible; }
            set { this.RaiseAndSetIfChanged(ref isContentVisible, value); }
        }

        public bool IsLoaderVisible
        {
            get { return isLoaderVisible; }
            set { this.RaiseAndSetIfChanged(ref isLoaderVisible, value); }
        }

        /// <summary>
        /// RaiseAndSetIfChanged stores the value and raises PropertyChanged only when it differs
        /// from the current one.
        /// </summary>
        public string Step1
        {
            get { return step1; }
            set { this.RaiseAndSetIfChanged(ref step1, value); }
        }

        public string Step2
        {
            get { return step2; }
            set { this.RaiseAndSetIfChanged(ref step2, value); }
        }

        public string Step3
        {
            get { return step3; }
            set { this.RaiseAndSetIfChanged(ref step3, value); }
        }

        public string Step4
        {
            get { return step4; }
            set { this.RaiseAndSetIfChanged(ref step4, value); }
        }

        public string Step5
        {
            get { return step5; }
            set { this.RaiseAndSetIfChanged(ref step5, value); }
        }

        public string Step6
        {
            get { return step6; }
            set { this.RaiseAndSetIfChanged(ref step6, value); }
        }

        public string Step7
        {
            get { return step7; }
            set { this.RaiseAndSetIfChanged(ref step7, value); }
        }

        public string Step8
        {
            get { return step8; }
            set { this.RaiseAndSetIfChanged(ref step8, value); }
        }

        /// <summary>
        /// The button submit command
        /// </summary>
        public ReactiveCommand<Unit, Unit> TheSubmitCommand { get; }
        public ActivationCodePageViewModel()
        {
            // Initial Setting Page Load;
            IsLoaderVisible = false;
            // The page starts with the form visible and the spinner hidden.
            IsContentVisible = true;

            // Do in the command itself not in the observable pipeline
            TheSubmitCommand = ReactiveCommand.Create(() => { ExecuteSubmitCommand(); });
            // Subscribing to ThrownExceptions means an exception thrown while the command runs is
            // reported to Sentry, not rethrown by ReactiveUI.
            TheSubmitCommand.ThrownExceptions.Subscribe(ex => {

                Sentry.SentrySdk.CaptureException(ex);
            }); //else the app will crash with unhandled exception
        }

        /// <summary>
        /// Queues the whole submit flow and returns at once, so the command completes before the
        /// network call and UI updates run on the main thread.
        /// </summary>
        private IObservable<Unit> ExecuteSubmitCommand()
        {
           
            try
            {
                Task.Run(async () =>
                {
                    // Marshals back to the main thread because the steps below set bound
                    // properties, show toasts and navigate, all of which touch the UI.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Connectivity is checked before the fields, so with no network the
                        // connectivity toast is shown even when fields are empty.
                        if (NetworkConnector.CheckInternetConnectivity() == false)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Please check the internet connectivity and try again!");
                            return;
                        }
                        else
                        {
                            // Null and empty strings both count as missing; text made only of
                            // whitespace passes this check.
                            if (string.IsNullOrEmpty(step1) ||
                                string.IsNullOrEmpty(step2) ||
                                string.IsNullOrEmpty(step3) ||
                                string.IsNullOrEmpty(step4) ||
                                string.IsNullOrEmpty(step5) ||
                                string.IsNullOrEmpty(step6) ||
                                string.IsNullOrEmpty(step7) ||
                                string.IsNullOrEmpty(step8))
                            {
                                DependencyService.Get<IToast>().ShowToastMsg("Please enter all the fields");
                                return;
                            }
                            else
                            {
                                // Hide the form and show the spinner for the duration of the
                                // request.
                                IsLoaderVisible = true;
                                IsContentVisible = false;
                                // Segments are joined in order with no separator; for example,
                                // segments "1" through "8" give "12345678".
                                var ActivationCode = step1 + step2 + step3 + step4 + step5 + step6 + step7 + step8;

                                var email = AppConstants.Settings.CurrentUserName;
                                // The request is awaited inside the main-thread callback; the try
                                // block below covers only the handling of the response.
                                var response = await App.activationService.ActivateUser(email, ActivationCode);


                                try
                                {
                                    if (response.StatusCode == HttpStatusCode.OK)
                                    {
                                        AppConstants.Settings.CurrentUserName = email;

                                        // A 200 body is read as a User; its name and id go to
                                        // Global.userdata and its contact fields to
                                        // Global.UserInfo.
                                        var userinfo = JsonConvert.DeserializeObject<User>(response.Content);

                                        Models.Global.userdata.username = userinfo.userName;
                                        Models.Global.userdata.id = userinfo.id;

                                        Models.Global.UserInfo.Email = userinfo.Email;
                                        Models.Global.UserInfo.userName = userinfo.userName;
                                        Models.Global.UserInfo.FirstName = userinfo.FirstName;
                                        Models.Global.UserInfo.LastName = userinfo.LastName;
                                        Models.Global.UserInfo.MobileNumber = userinfo.MobileNumber;

                                        // The joined code is passed to the next page's
                                        // constructor.
                                        await Application.Current.MainPage.Navigation.PushAsync(new AccountActivationPage(ActivationCode));
                                    }
                                    else
                                    {
                                        // Any non-200 body is parsed as ValidateErrorResponse
                                        // before the status code is examined.
                                        ValidateErrorResponse errorResponse = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);

                                        if (response.StatusCode == HttpStatusCode.BadRequest)
                                        {
                                            // For a 400 reply, the ModelState lists are tried in a
                                            // fixed order and the first non-null one wins, showing
                                            // only its first message. For example, if both
                                            // MobileInvalid and EmailInvalid are set, the mobile
                                            // message is shown. If none is set, the top-level
                                            // Message is used.
                                            if (errorResponse.ModelState.UserInvalid != null)
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ModelState.UserInvalid[0]);
                                            }
                                            else if (errorResponse.ModelState.MobileInvalid != null)
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ModelState.MobileInvalid[0]);
                                            }
                                            else if (errorResponse.ModelState.EmailInvalid != null)
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ModelState.EmailInvalid[0]);
                                            }
                                            else if (errorResponse.ModelState.ParticipantNotActivated != null)
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ModelState.ParticipantNotActivated[0]);
                                            }
                                            else if (errorResponse.ModelState.ParticipantActivationActivationInvalid != null)
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ModelState.ParticipantActivationActivationInvalid[0]);
                                            }
                                            else
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(errorResponse.Message);
                                            }
                                        }
                                        else
                                        {
                                            // Any status other than 200 or 400 shows only the
                                            // top-level Message.
                                            DependencyService.Get<IToast>().ShowToastMsg(errorResponse.Message);
                                        }
                                    }
                                }
                                catch (Exception ex)
                                {
                                    // Errors while parsing or navigating are written to the
                                    // console and are not shown to the user; execution then
                                    // continues on to restore the form.
                                    Console.WriteLine(ex);
                                }
                                // Restore the form once the response has been handled, whatever
                                // its status.
                                IsLoaderVisible = false;
                                IsContentVisible = true;
                            }
                        }
                    });
                });

            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

            // Returns a single Unit that completes immediately.
            return Observable.Return(Unit.Default);

        }
    }
}
