/*
 * Shows an article in a WebView, with a close button that pops this page from the main navigation
 * stack. The view model is built from the constructor's arguments, and its Source is bound one-way
 * to the WebView while the page is active. After each page load, script is injected into the page.
 */
using ReactiveUI.Maui;
using ReactiveUI;
using Microsoft.Maui.Controls;
using System;
using Microsoft.Maui.Storage;
using System.Reactive.Disposables;
using System.Threading.Tasks;
using ALNERIO.Achievo.ViewModels;
using ALNERIO.Achievo.Constants;
namespace ALNERIO.Achievo.Views;


public partial class ArticleContentPage : ReactiveContentPage<ArticleContentPageViewModel>
{
	public ArticleContentPage(string selecteID, string bannerID, string image, string description)
    {
        InitializeComponent();
        ViewModel = new ArticleContentPageViewModel(selecteID, bannerID, image, description);
        // Tying the binding to activation disposes it on deactivation; a binding error is only
        // written to the console.
        this.WhenActivated(disposable =>
        {
          try
          {
          
            this.OneWayBind(ViewModel, v => v.Source, v => v.ArticleWeb.Source).DisposeWith(disposable);
          }
          catch (Exception ex)
          {
              Console.WriteLine(ex);
          }

        });
    }

    private async void clsImage_Clicked(object sender, EventArgs e)
    {
         await App.Current.MainPage.Navigation.PopAsync();
    }

    private async void ArticleWeb_Navigated(object sender, WebNavigatedEventArgs e)
    {
            try
            {
                // Each load appends another div with this id, and nothing checks for an existing
                // one.
                string arg = $"document.body.innerHTML +='<div id=\"selfRegistrationRoot\"></div>';";

                 await ArticleWeb.EvaluateJavaScriptAsync(arg);

                string js = AppConstants.Web.ActivationWebHtml;
                await ArticleWeb.EvaluateJavaScriptAsync(js);
                await Task.Delay(6000);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

    }
}
