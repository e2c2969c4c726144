/*
 * Drives the forgot-password screen: the constructor builds its own view model, and each time the
 * page activates it ties the view model's username, label texts, loader and content visibility to
 * the matching controls and hands the send-reset-link command to the button. Those bindings end
 * when the page deactivates, and a tap on the back control pops the page off the main page's
 * navigation stack.
 */
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls;
using ReactiveUI.Maui;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.Views;

public partial class ForgotPasswordContentPage : ReactiveContentPage<ForgotPasswordContentPageViewModel>
{
    public ForgotPasswordContentPage()
    {
        InitializeComponent();
        // The view model is assigned before activation so that every binding below has a source to
        // attach to.
        ViewModel = new ForgotPasswordContentPageViewModel();

        // Bindings are rebuilt on each activation and released through the disposable when the
        // page deactivates.
        this.WhenActivated(disposable =>
        {
            this.Bind(ViewModel, x => x.Username, x => x.txtUserName.Text)
              .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.UsernamePlaceHolder, x => x.txtUserName.Placeholder)
               .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.DescriptionText, x => x.DescriptionText.Text)
               .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.UserNameText, x => x.UserNameText.Text)
               .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.ForgotPasswordText, x => x.ForgotPasswordText.Text)
               .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.BtnSendResetLink, x => x.BtnSendResetLink.Text)
               .DisposeWith(disposable);

            this.OneWayBind(ViewModel, x => x.Username, x => x.txtUserName.Text)
               .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.IsLoaderVisible, x => x.loaderView.IsVisible)
                   .DisposeWith(disposable);

            this.Bind(ViewModel, x => x.IsContentVisible, x => x.ContentBlk.IsVisible)
              .DisposeWith(disposable);

            // commands
            this.OneWayBind(ViewModel, x => x.TheSendPasswordResetLinkCommand, x => x.BtnSendResetLink.Command)
               .DisposeWith(disposable);
        });
    }

    private async void BackBtn_Tapped(object sender, EventArgs e)
    {
        // Returns to the page beneath this one on the main page's navigation stack.
        await Application.Current.MainPage.Navigation.PopAsync();
    }
}
