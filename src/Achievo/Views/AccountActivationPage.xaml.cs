/*
 * Connects the account activation page to its view model. The constructor builds a fresh view
 * model, stores the activation code on it, and then, each time the page is activated, links
 * view-model properties to named controls. Two-way Bind covers values that either side may change:
 * visibility flags, tab colors, entry texts, checkboxes, picker selection and validation messages.
 * OneWayBind pushes commands, the security-question list and the web source from the view model to
 * the controls only. Every binding is added to the activation's disposable, so it is released on
 * deactivation and made again on the next activation.
 */
using ALNERIO.Achievo.ViewModels;
using Mopups.Interfaces;
using Mopups.Services;
using ReactiveUI;
using ReactiveUI.Maui;
using System.Reactive.Disposables;
using Plugin.Multilingual;

namespace ALNERIO.Achievo.Views;
public partial class AccountActivationPage : ReactiveContentPage<AccountActivationPageViewModel>
{
	/// <summary>
	/// The activation code must be passed in here, because it is written to the view model before
	/// any binding exists.
	/// </summary>
	public AccountActivationPage(string ActivationCode)
	{
        // This must run first so the named controls used in the bindings below are created before
        // they are referenced.
        InitializeComponent();
        // The page creates and owns its own view model instead of receiving one, so each new page
        // starts with independent state.
        ViewModel = new AccountActivationPageViewModel();
        ViewModel.ActivationCode = ActivationCode;
        // Called once per construction, unlike the bindings, which are rebuilt on every
        // activation.
        getLanguage();
        // This lambda runs on each activation, and DisposeWith ties every binding to that
        // activation's lifetime.
        this.WhenActivated(disposable =>
        {
            // Switching tabs works through these bindings: the view model's visibility flags
            // choose which panel shows, and its color properties highlight the matching tab.
            this.Bind(
                ViewModel,
                x=>x.PostActivationVisible,
                x => x.PostActivation.IsVisible)
            .DisposeWith(disposable);

            this.Bind(
                ViewModel,
               x => x.EditFormVisible,
              x => x.EditForm.IsVisible)
          .DisposeWith(disposable);

            this.Bind(
               ViewModel,
               x => x.PostActivationColor,
               x => x.AcrivationTab.BackgroundColor)
           .DisposeWith(disposable);

            this.Bind(
               ViewModel,
               x => x.EditFormColor,
               x => x.EditFormTab.BackgroundColor)
           .DisposeWith(disposable);

            // Commands go one way only, since controls never need to assign a command back to the
            // view model.
            this.OneWayBind(
               ViewModel,
               x => x.BackButtonCommand,
               x => x.backBtn.Command)
           .DisposeWith(disposable);

            this.OneWayBind(
              ViewModel,
              x => x.EditFormCommand,
              x => x.EditFormGesture.Command)
          .DisposeWith(disposable);

            this.OneWayBind(
              ViewModel,
              x => x.ActivationFormCommand,
              x => x.ActivationTabGesture.Command)
          .DisposeWith(disposable);

            // The picker gets its items from the view model, while the selected item is bound
            // two-way further down.
            this.OneWayBind(
              ViewModel,
              x => x.SecurityQuestions,
              x => x.SecQuestionPicker.ItemsSource)
          .DisposeWith(disposable);

            this.OneWayBind(
             ViewModel,
             x => x.TandCCommand,
             x => x.TandC.Command)
         .DisposeWith(disposable);

            this.Bind(
              ViewModel,
              x => x.TandCValidityMessage,
              x => x.TermsValidityLabel.Text)
          .DisposeWith(disposable);

            this.Bind(
              ViewModel,
              x => x.IsTandCChecked,
              x => x.CheckedTandC.IsChecked)
          .DisposeWith(disposable);

            this.Bind(
              ViewModel,
              x => x.IsNotificationPreferrenceChecked,
              x => x.CheckedNotificationPreferrence.IsChecked)
          .DisposeWith(disposable);

            this.OneWayBind(
            ViewModel,
            x => x.ActivateAccountCommand,
            x => x.ActivateButton.Command)
        .DisposeWith(disposable);

            // Password names both the view-model string and the entry control; the first selector
            // reads the view model and the second reads the page.
            this.Bind(
             ViewModel,
             x => x.Password,
             x => x.Password.Text)
         .DisposeWith(disposable);

            this.Bind(
             ViewModel,
             x => x.ConfirmPassword,
             x => x.ConfirmPassword.Text)
         .DisposeWith(disposable);

            this.Bind(
              ViewModel,
              x => x.PasswordValidityMessageColor,
              x => x.PasswordValidationError.TextColor)
          .DisposeWith(disposable);

            this.Bind(
             ViewModel,
             x => x.PasswordValidityMessageText,
             x => x.PasswordValidationError.Text)
         .DisposeWith(disposable);

            this.Bind(
              ViewModel,
              x => x.ConfirmPasswordValidityMessageColor,
              x => x.ConfirmPasswordValidationError.TextColor)
          .DisposeWith(disposable);

            this.Bind(
             ViewModel,
             x => x.ConfirmPasswordValidityMessageText,
             x => x.ConfirmPasswordValidationError.Text)
         .DisposeWith(disposable);

            this.Bind(
           ViewModel,
           x => x.PasswordMismatchMessage,
           x => x.PasswordMismatchError.Text)
       .DisposeWith(disposable);

            this.Bind(
             ViewModel,
             x => x.SelectedSecQuestion,
             x => x.SecQuestionPicker.SelectedItem)
         .DisposeWith(disposable);

            this.Bind(
          ViewModel,
          x => x.SecQuestionValidityMessage,
          x => x.SecQuestionValidityLabel.Text)
      .DisposeWith(disposable);

            this.Bind(
         ViewModel,
         x => x.SecurityQuestionAnswer,
         x => x.SecAnswerEntry.Text)
     .DisposeWith(disposable);

            this.Bind(
          ViewModel,
          x => x.SecAnswerValidityMessage,
          x => x.SecAnswerValidityLabel.Text)
      .DisposeWith(disposable);

            // One flag drives both IsRunning and IsVisible, so the indicator spins only while it
            // is shown.
            this.Bind(
          ViewModel,
          x => x.IsActivationInProgress,
          x => x.btnindicator.IsRunning)
      .DisposeWith(disposable);

            this.Bind(
           ViewModel,
           x => x.IsActivationInProgress,
           x => x.btnindicator.IsVisible)
       .DisposeWith(disposable);

            this.OneWayBind(
           ViewModel,
           x => x.PasswordVisibilityCommand,
           x => x.PasswordVisibility.Command)
       .DisposeWith(disposable);

            this.OneWayBind(
           ViewModel,
           x => x.ConfirmPasswordVisibilityCommand,
           x => x.ConfirmPasswordVisibility.Command)
       .DisposeWith(disposable);

            // The icon sources and the IsPassword bindings below work together: the visibility
            // commands change these view-model values, which both swap the icon and mask or unmask
            // the entry.
            this.Bind(
          ViewModel,
          x => x.PasswordVisiblitySource,
          x => x.PwdSource.Source)
      .DisposeWith(disposable);

            this.Bind(
         ViewModel,
         x => x.ConfirmPasswordVisiblitySource,
         x => x.ConfirmPwdSource.Source)
     .DisposeWith(disposable);

            this.Bind(
          ViewModel,
          x => x.PasswordVisiblity,
          x => x.Password.IsPassword)
      .DisposeWith(disposable);

            this.Bind(
         ViewModel,
         x => x.ConfirmPasswordVisiblity,
         x => x.ConfirmPassword.IsPassword)
     .DisposeWith(disposable);

            // Only the view model sets the web view's source.
            this.OneWayBind(
         ViewModel,
         x => x.Source,
         x => x.ActivationWeb.Source)
     .DisposeWith(disposable);

            // The loader and content visibility come from separate view-model flags, so the page
            // shows one or the other as those flags dictate.
            this.Bind(
        ViewModel,
        x => x.IsLoaderVisible,
        x => x.loaderView.IsVisible)
    .DisposeWith(disposable);

            this.Bind(
       ViewModel,
       x => x.IsContentVisible,
       x => x.ContentBlk.IsVisible)
   .DisposeWith(disposable);
        });
    }
}
