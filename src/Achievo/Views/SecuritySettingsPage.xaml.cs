/*
 * Builds the security settings page, creating its own view model, filling label and button text
 * once from AppConstants.ApiUrl.SelectedCultureTrans, and then wiring controls to the view model
 * with ReactiveUI bindings when the page activates. OneWayBind carries commands and the question
 * list from the view model to the controls, while Bind keeps entry text, picker selection, message
 * text and colors, icon sources and masking in sync. Every binding is added to the activation
 * disposable, so it is torn down on deactivation and recreated on the next activation.
 */
using ReactiveUI.Maui;
using ReactiveUI;
using ALNERIO.Achievo.ViewModels;
using System.Reactive.Disposables;
using ALNERIO.Achievo.Constants;

namespace ALNERIO.Achievo.Views;

public partial class SecuritySettingsPage : ReactiveContentPage<SecuritySettingsPageViewModel>
{
	public SecuritySettingsPage()
	{
        // InitializeComponent has to run first because it creates the named controls assigned
        // below; touching them earlier would hit null fields.
        InitializeComponent();
        // The view model is set before activation so the bindings registered in WhenActivated find
        // a non-null ViewModel to attach to.
        ViewModel = new SecuritySettingsPageViewModel();

        // The chained assignment gives the label and the button the same text; all these strings
        // are read once here, so a later culture change does not reach this page instance.
        lblChangePwd.Text = ChangePassword.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextChangePassword;
        PasswordSubSectionTitleLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SetPassword;
        CurrentPassword1PromptLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextCurrentPassword;
        Password1PromptLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextNewPassword;
        Password2PromptLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.ConfirmPassword;
        SecQuestionSubSectionTitleLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SetSecurityQuestion;
        SecQuestionPicker.Title = AppConstants.ApiUrl.SelectedCultureTrans.SelectASecurityQuestion;
        SecAnswerPromptLabel.Text = AppConstants.ApiUrl.SelectedCultureTrans.SecurityAnswer;
        UpdateSecurityQstn.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextBtnUpdate;

        // Bindings live only between activation and deactivation, which keeps the page from
        // holding subscriptions while it is not shown.
        this.WhenActivated(disposable =>
        {
            // The question list only flows into the picker; the user's choice comes back
            // separately through the two-way SelectedItem binding further down.
            this.OneWayBind(ViewModel, x => x.SecurityQuestions, x => x.SecQuestionPicker.ItemsSource)
                .DisposeWith(disposable);
            this.OneWayBind(ViewModel, x => x.BackButtonCommand, x => x.backBtn.Command)
            .DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.ChangePasswordCommand, x => x.ChangePassword.Command)
            .DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.SecQstnUpdateCommand, x => x.UpdateSecurityQstn.Command)
            .DisposeWith(disposable);

            // Two-way, so typed text reaches the view model and any value the view model sets,
            // such as a cleared field, shows up in the entry.
            this.Bind(ViewModel, x => x.Password, x => x.Password.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.ConfirmPassword, x => x.ConfirmPassword.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.CurrentPassword, x => x.CurrentPassword.Text)
            .DisposeWith(disposable);

            // These labels are never edited by the user, so in practice the validation color and
            // text only flow from the view model to the screen.
            this.Bind(ViewModel, x => x.CurrentPasswordValidityMessageColor, x => x.currentPasswordValidationError.TextColor)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.CurrentPasswordValidityMessageText, x => x.currentPasswordValidationError.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.PasswordValidityMessageColor, x => x.PasswordValidationError.TextColor)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.PasswordValidityMessageText, x => x.PasswordValidationError.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.ConfirmPasswordValidityMessageColor, x => x.ConfirmPasswordValidationError.TextColor)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.ConfirmPasswordValidityMessageText, x => x.ConfirmPasswordValidationError.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.PasswordMismatchMessage, x => x.PasswordMismatchError.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.SelectedSecQuestion, x => x.SecQuestionPicker.SelectedItem)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.SecQuestionValidityMessage, x => x.SecQuestionValidityLabel.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.SecurityQuestionAnswer, x => x.SecAnswerEntry.Text)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.SecAnswerValidityMessage, x => x.SecAnswerValidityLabel.Text)
            .DisposeWith(disposable);
            
            // Each eye button runs its own view model command; the matching icon and masking
            // bindings below are what make the change visible.
            this.OneWayBind(ViewModel, x => x.CurrentPasswordVisibilityCommand, x => x.CurrentPasswordVisibility.Command)
            .DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.PasswordVisibilityCommand, x => x.PasswordVisibility.Command)
            .DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.ConfirmPasswordVisibilityCommand, x => x.ConfirmPasswordVisibility.Command)
            .DisposeWith(disposable);

            // Image sources are bound per field, so each icon switches independently of the other
            // two entries.
            this.Bind(ViewModel, x => x.CurrentPasswordVisiblitySource, x => x.currentPwdSource.Source)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.PasswordVisiblitySource, x => x.PwdSource.Source)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.ConfirmPasswordVisiblitySource, x => x.ConfirmPwdSource.Source)
            .DisposeWith(disposable);

            // IsPassword set to true masks the characters, so a true value in the view model
            // property hides that entry's text.
            this.Bind(ViewModel, x => x.CurrentPasswordVisiblity, x => x.CurrentPassword.IsPassword)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.PasswordVisiblity, x => x.Password.IsPassword)
            .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.ConfirmPasswordVisiblity, x => x.ConfirmPassword.IsPassword)
            .DisposeWith(disposable);
        });
	}
}
