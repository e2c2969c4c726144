/*
 * Backs a security settings screen with three user actions: changing the password, setting a
 * security question with its answer, and going back. Three further toggles each flip a password
 * field's visibility flag together with its icon. Bindable state lives in properties that raise
 * change notifications through ReactiveUI, and each action is a ReactiveCommand whose reported
 * exceptions go to Sentry. The password and security question handlers validate the bound fields
 * on the main thread and write error text into the message properties. They call
 * App.secQstnService only when every check passes, and on an OK response they show a toast and
 * clear the inputs.
 */
using System;
using System.Collections.Generic;
using System.Net;
using ALNERIO.Achievo;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using Sentry;
using ALNERIO.Achievo.Util;
using ReactiveUI;
using Newtonsoft.Json;
using Microsoft.Maui.ApplicationModel;
using System.Reactive;
using System.Reactive.Linq;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// Used as a binding source: every public property setter goes through RaiseAndSetIfChanged, so
    /// a view is notified only when the new value differs from the stored one.
    /// </summary>
    public class SecuritySettingsPageViewModel : ReactiveObject
    {
       
        /// <summary>
        /// Static, so all instances share it; the constructor hands this list instance, not a copy,
        /// to SecurityQuestions, so a change through either reference is seen everywhere.
        /// </summary>
        public static List<string> Questions = new List<string>
        {
            "In what city were you born?",
            "What was the name of your first pet?",
            "What is your mother's maiden name?",
            "Where was your dad born?",
            "What was the make of your first car?"
        };
        List<string> securityQuestions;
        public List<string> SecurityQuestions
        {
            get => securityQuestions;
            set => this.RaiseAndSetIfChanged(ref securityQuestions, value);
        }
        #region properties
        /// <summary>
        /// Backing fields for the bound inputs and their validation messages. The Color fields stay
        /// unset until a failed check assigns red, and a later passing check clears only the text,
        /// leaving the color as it was.
        /// </summary>
        string password;
        string confirmPassword;
        string currentPassword;
        Color passwordValidityMessageColor;
        Color currentPasswordValidityMessageColor;
        string passwordValidityMessageText;
        string currentPasswordValidityMessageText;
        Color confirmPasswordValidityMessageColor;
        string confirmPasswordValidityMessageText;
        string passwordMismatchMessage;
        string selectedSecQuestion;
        string secQuestionValidityMessage;
        string securityQuestionAnswer;
        string secAnswerValidityMessage;
        #endregion

        public string Password
        {
            get
            {
                return password;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref password, value);
            }
        }
        public string ConfirmPassword
        {
            get
            {
                return confirmPassword;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref confirmPassword, value);
            }
        }
        public string CurrentPassword
        {
            get
            {
                return currentPassword;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref currentPassword, value);
            }
        }
        public Color PasswordValidityMessageColor
        {
            get
            {
                return passwordValidityMessageColor;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref passwordValidityMessageColor, value);
            }
        }
        public Color CurrentPasswordValidityMessageColor
        {
            get
            {
                return currentPasswordValidityMessageColor;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref currentPasswordValidityMessageColor, value);
            }
        }
        public string PasswordValidityMessageText
        {
            get
            {
                return passwordValidityMessageText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref passwordValidityMessageText, value);
            }
        }
        public string CurrentPasswordValidityMessageText
        {
            get
            {
                return currentPasswordValidityMessageText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref currentPasswordValidityMessageText, value);
            }
        }
        public Color ConfirmPasswordValidityMessageColor
        {
            get
            {
                return confirmPasswordValidityMessageColor;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref confirmPasswordValidityMessageColor, value);
            }
        }
        public string ConfirmPasswordValidityMessageText
        {
            get
            {
                return confirmPasswordValidityMessageText;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref confirmPasswordValidityMessageText, value);
            }
        }
        public string PasswordMismatchMessage
        {
            get
            {
                return passwordMismatchMessage;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref passwordMismatchMessage, value);
            }
        }
        public string SelectedSecQuestion
        {
            get
            {
                return selectedSecQuestion;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref selectedSecQuestion, value);
            }
        }
        public string SecQuestionValidityMessage
        {
            get
            {
                return secQuestionValidityMessage;
            }
            set
            {
               this.RaiseAndSetIfChanged(ref secQuestionValidityMessage, value);
            }
        }

        public string SecurityQuestionAnswer
        {
            get
            {
                return securityQuestionAnswer;
            }
            set
            {
               this.RaiseAndSetIfChanged(ref securityQuestionAnswer, value);
            }
        }
        public string SecAnswerValidityMessage
        {
            get
            {
                return secAnswerValidityMessage;
            }
            set
            {
               this.RaiseAndSetIfChanged(ref secAnswerValidityMessage, value);
            }
        }
        #region BoolProperties
        /// <summary>
        /// Each flag starts true and is flipped only by its toggle command, which also swaps the
        /// matching image source below.
        /// </summary>
        bool passwordVisiblity;
        bool currentPasswordVisiblity;
        bool confirmPasswordVisiblity;
        #endregion
        #region ImageSourceProperties
        ImageSource currentPasswordVisiblitySource;
        ImageSource passwordVisiblitySource;
        ImageSource confirmPasswordVisiblitySource;
        #endregion

        public bool PasswordVisiblity
        {
            get
            {
                return passwordVisiblity;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref passwordVisiblity, value);
            }
        }
        public bool CurrentPasswordVisiblity
        {
            get
            {
                return currentPasswordVisiblity;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref currentPasswordVisiblity, value);
            }
        }
        public bool ConfirmPasswordVisiblity
        {
            get
            {
                return confirmPasswordVisiblity;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref confirmPasswordVisiblity, value);
            }
        }
        public ImageSource CurrentPasswordVisiblitySource
        {
            get
            {
                return currentPasswordVisiblitySource;
            }
            set
            {
               this.RaiseAndSetIfChanged(ref currentPasswordVisiblitySource,value);
            }
        }

        public ImageSource PasswordVisiblitySource
        {
            get
            {
                return passwordVisiblitySource;
            }
            set
            {
               this.RaiseAndSetIfChanged(ref passwordVisiblitySource ,value);            
            }
        }

        public ImageSource ConfirmPasswordVisiblitySource
        {
            get
            {
                return confirmPasswordVisiblitySource;
            }
            set
            {
               
              this.RaiseAndSetIfChanged(ref confirmPasswordVisiblitySource,value);
            }
        }

        #region commands
        /// <summary>
        /// Each command wraps a void lambda, so the IObservable returned by the handler is
        /// discarded and execution ends when the handler returns.
        /// </summary>
        public ReactiveCommand<Unit,Unit> PasswordVisibilityCommand { get;}
        public ReactiveCommand<Unit,Unit> CurrentPasswordVisibilityCommand { get;}
        public ReactiveCommand<Unit,Unit> ConfirmPasswordVisibilityCommand { get;}
        public ReactiveCommand<Unit,Unit> SecQstnUpdateCommand { get;}
        public ReactiveCommand<Unit,Unit> ChangePasswordCommand { get;}
        public ReactiveCommand<Unit,Unit> BackButtonCommand { get;}
        #endregion
        public SecuritySettingsPageViewModel()
        {
            // Assigns the shared static list itself, so SecurityQuestions and Questions refer to
            // the same object.
            SecurityQuestions = Questions;
            // The string converts implicitly to an ImageSource, and the chained assignment passes
            // that one value on, so all three fields start with download.png, the icon the toggles
            // pair with a true flag.
            CurrentPasswordVisiblitySource = PasswordVisiblitySource = ConfirmPasswordVisiblitySource = "download.png";
            // All three flags start true to agree with the download.png icon set just above; the
            // toggle handlers rely on this pairing staying in step.
            CurrentPasswordVisiblity = PasswordVisiblity = ConfirmPasswordVisiblity = true;

            // ReactiveCommand.Create runs the given lambda when the command executes; the handler
            // methods return observables that these lambdas ignore.
            PasswordVisibilityCommand = ReactiveUI.ReactiveCommand.Create(() => { ExceutePasswordVisiblityCommand(); });
           ConfirmPasswordVisibilityCommand = ReactiveUI.ReactiveCommand.Create(() => { ExceuteConfirmPasswordVisiblityCommand(); });
            SecQstnUpdateCommand = ReactiveUI.ReactiveCommand.Create(() => { ExceuteSecQstnUpdateCommand(); });
           ChangePasswordCommand = ReactiveUI.ReactiveCommand.Create(() => { ExceuteChangePasswordCommand(); });
          CurrentPasswordVisibilityCommand = ReactiveUI.ReactiveCommand.Create(() => { ExceuteCurrentPasswordVisibilityCommand(); });
          BackButtonCommand = ReactiveUI.ReactiveCommand.Create(() => { ExecuteBackButtonCommand(); });

            
            // Subscribing to ThrownExceptions sends any exception a command reports to
            // SentrySdk.CaptureException, instead of leaving it to ReactiveUI's default unhandled
            // exception handling.
            PasswordVisibilityCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            ConfirmPasswordVisibilityCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            SecQstnUpdateCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            ChangePasswordCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            CurrentPasswordVisibilityCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            BackButtonCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));               
         }

        /// <summary>
        /// Pops the top page from the navigation stack of Application.Current.MainPage, cast to
        /// NavigableElement. The pop is queued on the main thread, so the returned observable
        /// completes before navigation happens.
        /// </summary>
        IObservable<Unit> ExecuteBackButtonCommand()
            {
               MainThread.BeginInvokeOnMainThread(async () => { await ((Microsoft.Maui.Controls.NavigableElement)Microsoft.Maui.Controls.Application.Current.MainPage).Navigation.PopAsync(); });
               return Observable.Return(Unit.Default);
            }
        /// <summary>
        /// Flips the flag, then picks the icon from its new value: true gives download.png, false
        /// gives eye_icon.png. Starting from the constructor's true, the first tap yields false
        /// with eye_icon.png, and the second restores true with download.png.
        /// </summary>
        IObservable<Unit> ExceuteConfirmPasswordVisiblityCommand()
        {
            ConfirmPasswordVisiblity = !ConfirmPasswordVisiblity;
            ConfirmPasswordVisiblitySource = ConfirmPasswordVisiblity ? (ImageSource)"download.png": (ImageSource)"eye_icon.png";     
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Same flip-then-pick pattern as the confirm toggle, applied to the current password
        /// field's flag and icon.
        /// </summary>
        IObservable<Unit> ExceuteCurrentPasswordVisibilityCommand()
        {
            CurrentPasswordVisiblity = !CurrentPasswordVisiblity;
            CurrentPasswordVisiblitySource = CurrentPasswordVisiblity ? (ImageSource)"download.png" : (ImageSource)"eye_icon.png";                  
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Same flip-then-pick pattern, applied to the new password field's flag and icon.
        /// </summary>
        IObservable<Unit> ExceutePasswordVisiblityCommand()
        {
            PasswordVisiblity = !PasswordVisiblity;
            PasswordVisiblitySource = PasswordVisiblity ? (ImageSource)"download.png" : (ImageSource)"eye_icon.png";                  
            return Observable.Return(Unit.Default);
         }

        /// <summary>
        /// Validates the selected question and answer, then sends them through
        /// UpdateSecurityQuestionAsync when a bearer token is set.
        /// </summary>
        IObservable<Unit> ExceuteSecQstnUpdateCommand()
        {
            try
            {
                // The checks and the service call run inside the queued lambda, so this method
                // returns before any validation happens.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Both checks run even when the first fails, so both messages can show at
                    // once; each passing branch clears its own message from an earlier attempt.
                    bool validAnswer = true;
                    // A whitespace-only answer such as "   " trims to length 0 and is rejected
                    // like null or empty; a non-blank answer is sent untrimmed.
                    if (string.IsNullOrEmpty(SecurityQuestionAnswer) || SecurityQuestionAnswer.Trim().Length == 0)
                    {
                        SecAnswerValidityMessage = "Security Answer should have at least one character";
                        validAnswer = false;
                    }
                    else
                    {
                        SecAnswerValidityMessage = string.Empty;
                    }
                    if (string.IsNullOrEmpty(SelectedSecQuestion))
                    {
                        SecQuestionValidityMessage = "This Field Is Mandatory";
                        validAnswer = false;
                    }
                    else
                    {
                        SecQuestionValidityMessage = string.Empty;
                    }
                    if (validAnswer)
                    {
                        // With no bearer token, valid input is left in place and nothing is sent
                        // or shown.
                        if (!string.IsNullOrEmpty(Constants.AppConstants.bearerToken))
                        {
                            var response = await App.secQstnService.UpdateSecurityQuestionAsync(SelectedSecQuestion, SecurityQuestionAnswer);
                            // Only an OK status shows the localized success toast and resets the
                            // form by clearing the selection to null and the answer to empty. Any
                            // other status leaves both in place without a message.
                            if (response.StatusCode.Equals(HttpStatusCode.OK))
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(Constants.AppConstants.ApiUrl.SelectedCultureTrans.SecurityQuestionSuccess);
                                SelectedSecQuestion = null;
                                SecurityQuestionAnswer = string.Empty;
                            }
                        }
                    }
                });
            }
            catch(Exception ex)
            {

            }
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Validates the current, new and confirm passwords and checks that new and confirm match.
        /// It then calls ChangePassword, reports the result by toast, and on success saves the new
        /// password to SecureStorage.
        /// </summary>
        IObservable<Unit> ExceuteChangePasswordCommand()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {

                    // Collects the three field checks; all three run before the early return, so
                    // every field's message is refreshed in one pass.
                    bool valid = true;
                    // Whitespace-only input counts as missing: "  " trims to length 0 and sets the
                    // red required message.
                    if (string.IsNullOrEmpty(CurrentPassword) || CurrentPassword.Trim().Length <= 0)
                    {
                        CurrentPasswordValidityMessageColor = Colors.Red;
                        CurrentPasswordValidityMessageText = "Old password is required";
                        valid = false;
                    }
                    else
                    {
                        CurrentPasswordValidityMessageText = string.Empty;
                    }
                    // The blank check comes first, then StringUtil.IsValidPassword, so at most one
                    // of the two messages is shown for this field.
                    if (string.IsNullOrEmpty(Password) || Password.Trim().Length <= 0)
                    {
                        PasswordValidityMessageColor = Colors.Red;
                        PasswordValidityMessageText = "New password is required";
                        valid = false;
                    }
                    else if (!string.IsNullOrEmpty(Password) && !StringUtil.IsValidPassword(Password))
                    {
                        PasswordValidityMessageColor = Colors.Red;
                        PasswordValidityMessageText = "Password minimum length 5 characters (at least one Alpha Numeric, at least one Special character, at least one Upper case, at least one Lower case as mandatory)";
                        valid = false;
                    }
                    else { PasswordValidityMessageText = string.Empty; }
                    // ConfirmPassword is only checked for being non-blank here; the equality test
                    // waits until all three fields pass.
                    if (string.IsNullOrEmpty(ConfirmPassword) || ConfirmPassword.Trim().Length <= 0)
                    {
                        ConfirmPasswordValidityMessageColor = Colors.Red;
                        ConfirmPasswordValidityMessageText = "Confirm new password must match new password";
                        valid = false;
                    }
                    else { ConfirmPasswordValidityMessageText = string.Empty; }

                    if (!valid)
                    {
                        return ;
                    }

                    // string.Equals compares ordinally and case-sensitively, so "Abc#12" and
                    // "abc#12" differ. In that case the mismatch text is shown under the confirm
                    // field and nothing is sent.
                    if (Password.Equals(ConfirmPassword))
                    {
                        PasswordValidityMessageText = string.Empty;
                        ConfirmPasswordValidityMessageText = string.Empty;
                    }
                    else
                    {
                        ConfirmPasswordValidityMessageColor = Colors.Red;
                        ConfirmPasswordValidityMessageText = "Confirm new password must match new password";
                        return ;
                    }
                    // Sends the username from Global.userdata along with the three inputs as
                    // typed, without trimming.
                    var response = await App.secQstnService.ChangePassword(Global.userdata.username, CurrentPassword, Password, ConfirmPassword);

                    if (response.StatusCode.Equals(HttpStatusCode.OK))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(Constants.AppConstants.ApiUrl.SelectedCultureTrans.PasswordChangedSuccess);
                        // ConfirmPassword equals Password at this point, so the new password is
                        // what gets saved in SecureStorage under the key "Password". The same key
                        // is then removed from Preferences, so that store keeps no entry under it.
                        await Microsoft.Maui.Storage.SecureStorage.Default.SetAsync("Password", ConfirmPassword);
                        Microsoft.Maui.Storage.Preferences.Remove("Password");
                        // The fields are cleared only after SetAsync has read ConfirmPassword;
                        // clearing them first would store an empty string.
                        CurrentPassword = string.Empty;
                        Password = string.Empty;
                        ConfirmPassword = string.Empty;
                    }
                    else if (response.StatusCode.Equals(HttpStatusCode.BadRequest))
                    {
                        // A 400 body is parsed into ValidateErrorResponse, and only the two
                        // ModelState lists below are examined. The same-as-old list takes
                        // precedence, and only the first message of the matched list is shown; if
                        // neither list is present, no toast appears.
                        var data = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);
                        string validateErrMsg = string.Empty;
                        if (data.ModelState.AccountsTheNewPasswordcannotBeSameAsOld != null)
                        {
                            validateErrMsg = data.ModelState.AccountsTheNewPasswordcannotBeSameAsOld[0];
                            DependencyService.Get<IToast>().ShowToastMsg(validateErrMsg);
                          

                        }
                        else if (data.ModelState.AccountsTheOldPasswordIsIncorrect != null)
                        {
                            validateErrMsg = data.ModelState.AccountsTheOldPasswordIsIncorrect[0];
                            DependencyService.Get<IToast>().ShowToastMsg(validateErrMsg);
                          

                        }

                    }
                    else
                    {
                        // Any status other than OK or BadRequest shows the localized
                        // PasswordInValid text.
                        DependencyService.Get<IToast>().ShowToastMsg(Constants.AppConstants.ApiUrl.SelectedCultureTrans.PasswordInValid);

                    }
                });
            }
            catch (Exception ex)
            {

            }
            // Returns as soon as the work is queued; the outcome reaches the user only through the
            // bound messages and toasts.
            return Observable.Return(Unit.Default);
        }
        }
    }
