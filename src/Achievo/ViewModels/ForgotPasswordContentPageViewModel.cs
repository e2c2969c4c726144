/*
 * Drives the forgot-password page. On construction it loads localized labels, shows the form and
 * hides the loader. Its command checks connectivity and that a username was entered, swaps the
 * form for a loader, and asks App.loginService to send a reset link. On an OK status it shows a
 * confirmation alert and pops the page, and otherwise it shows a toast. Label text comes from
 * static state in AppConstants.ApiUrl and the culture in Global.userdata.
 */
using System;
using ReactiveUI;
using System.Reactive;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.DependencyServices;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using ALNERIO.Achievo.Constants;
using Newtonsoft.Json;
using ALNERIO.Achievo.Models;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Sentry;
using System.Reactive.Linq;
namespace ALNERIO.Achievo.ViewModels
{
    public class ForgotPasswordContentPageViewModel : ReactiveObject
    {
        string username;
        bool isLoaderVisible;
        bool isContentVisible;
        /// <summary>
        /// IsContentVisible and IsLoaderVisible are always set as opposites, so only one of the
        /// form or the loader shows at a time.
        /// </summary>
        public bool IsContentVisible { get { return isContentVisible; } set { this.RaiseAndSetIfChanged(ref isContentVisible, value); } }
        public bool IsLoaderVisible { get { return isLoaderVisible; } set { this.RaiseAndSetIfChanged(ref isLoaderVisible, value); } }
        public string Username { get { return username; } set { this.RaiseAndSetIfChanged(ref username, value); } }

        private string _BtnSendResetLink;
        public string BtnSendResetLink { get { return _BtnSendResetLink; } set { this.RaiseAndSetIfChanged(ref _BtnSendResetLink, value); } }

        private string _UserNameText;
        public string UserNameText { get { return _UserNameText; } set { this.RaiseAndSetIfChanged(ref _UserNameText, value); } }

        private string usernamePlaceHolder;
        public string UsernamePlaceHolder { get { return usernamePlaceHolder; } set { this.RaiseAndSetIfChanged(ref usernamePlaceHolder, value); } }

        private string descriptionText;
        public string DescriptionText { get { return descriptionText; } set { this.RaiseAndSetIfChanged(ref descriptionText, value); } }

        private string forgotPasswordText;
        public string ForgotPasswordText { get { return forgotPasswordText; } set { this.RaiseAndSetIfChanged(ref forgotPasswordText, value); } }

        public ReactiveCommand<Unit, Unit> TheSendPasswordResetLinkCommand { get; }


        public ForgotPasswordContentPageViewModel()
        {
            
            // getLanguage contains no await, so it runs to completion before the visibility flags
            // are set.
            getLanguage();
            IsLoaderVisible = false;
            IsContentVisible = true;
            // The delegate only schedules the work and discards the returned observable, so the
            // command finishes before the reset request is sent.
            TheSendPasswordResetLinkCommand = ReactiveCommand.Create(() =>
            {
                ExecuteSendPasswordResetLinkCommand();
            });

            // *** Observe errors from the ThrownExceptions as a way to capture
            // *** errors from ReactveCommand methods that could not execute
            TheSendPasswordResetLinkCommand.ThrownExceptions.Subscribe(ex => {
                // Only exceptions thrown while scheduling reach this subscription; failures inside
                // the queued work happen after the command has returned.
                SentrySdk.CaptureException(ex);
            });
        }
        /// <summary>
        /// Parses ApiLanguageJson into a list and finds the entry whose CultureName equals the
        /// user's culture, ignoring case. For example, "en-GB" matches "EN-gb". It then copies that
        /// entry's five translations into the label properties. If nothing matches, the labels stay
        /// unset. An empty culture or a parse error is only logged.
        /// </summary>
        private async void getLanguage()
        {
            try
            {
                // Every construction reparses the JSON and replaces the shared static list.
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);

                List<Language> list = AppConstants.ApiUrl.MultiLanguage;

                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    // The match, or null, is kept in the static SelectedCultureTrans as well as
                    // used for the labels here.
                    AppConstants.ApiUrl.SelectedCultureTrans = list.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();

                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        UserNameText = AppConstants.ApiUrl.SelectedCultureTrans.UserNameTrans;
                        BtnSendResetLink = AppConstants.ApiUrl.SelectedCultureTrans.SubmitTrans;
                        UsernamePlaceHolder = AppConstants.ApiUrl.SelectedCultureTrans.PlaceholderTrans;
                        DescriptionText = AppConstants.ApiUrl.SelectedCultureTrans.DescriptionLinkTrans;
                        ForgotPasswordText = AppConstants.ApiUrl.SelectedCultureTrans.ForgotPasswordTextTrans;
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
        private IObservable<Unit> ExecuteSendPasswordResetLinkCommand()
        {
            try
            {
                // Task.Run immediately hands the work back to the main thread, so the checks,
                // service call and UI updates all run there. The surrounding try/catch covers only
                // the scheduling.
                Task.Run(async () =>
                {
                    // main thread update
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Connectivity is checked before validation, so with no network the user
                        // never gets the username message.
                        if (!NetworkConnector.CheckInternetConnectivity())
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("Please check the internet connectivity and try again!");
                        }
                        else
                        {
                            // This reads the backing field behind Username, so a blank or
                            // whitespace-only entry is rejected before any request.
                            if (string.IsNullOrWhiteSpace(username))
                            {
                                DependencyService.Get<IToast>().ShowToastMsg("User Name is mandatory!");

                            }
                            else
                            {
                                // The form is hidden and the loader shown while the request is
                                // awaited. Both are restored after the response is handled.
                                IsLoaderVisible = true;
                                IsContentVisible = false;

                                ServiceResponse response = await App.loginService.initiatePasswordResetLink(username);

                                if (response != null)
                                {
                                    // The alert text is the same whether or not the username
                                    // exists. Dismissing it pops this page off the navigation
                                    // stack.
                                    if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                                    {
                                        await Application.Current.MainPage.DisplayAlert("Reset Initiated", "A ‘Reset Password’ notification has been sent to your registered email address and/or mobile number if your username has been found. Please follow the instructions within the email and/or mobile number to reset your password. If you do not receive the email or if you do not know your username please contact the website administrator.", "OK");
                                        await Application.Current.MainPage.Navigation.PopAsync();
                                    }
                                    else
                                    {
                                        DependencyService.Get<IToast>().ShowToastMsg("Password reset initiated failed. Please check the entered fields.");

                                    }
                                }
                                else
                                {
                                    // A null response gets a shorter generic failure toast than a
                                    // non-OK status does.
                                    DependencyService.Get<IToast>().ShowToastMsg("Password reset initiated failed.");
                                }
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
            // Returns a single completed Unit straight away, before the queued work has run.
            return Observable.Return(Unit.Default);

        }
    }
}
