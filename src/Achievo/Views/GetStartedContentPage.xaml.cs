/*
 * A ReactiveUI page creates its own view model and, while the page is active, binds the view
 * model's item collection to a carousel and its start command to a button. The bindings live only
 * for one activation.
 */
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls.StyleSheets;
using Plugin.Multilingual;
using ReactiveUI;
using ReactiveUI.Maui;
using System;
using System.Reactive.Disposables;
using System.Resources;

namespace ALNERIO.Achievo.Views;


public partial class GetStartedContentPage : ReactiveContentPage<GetStartedContentPageViewModel>
{
    public GetStartedContentPage()
    {
        try
        {
            InitializeComponent();
            ViewModel = new GetStartedContentPageViewModel();

            // Each binding is tied to the activation's disposable, so it is disposed on
            // deactivation and re-created on the next activation.
            this.WhenActivated(disposable =>
            {

                try
                {

                    // The binding is one-way, so a new Items value replaces the carousel's
                    // ItemsSource, and the carousel never writes back.
                    this.OneWayBind(ViewModel,
                   x => x.Items,
                   x => x.carouselView.ItemsSource).DisposeWith(disposable);

                    this.OneWayBind(ViewModel,
                    x => x.GetStartCommand,
                    x => x.getStartBtn.Command).DisposeWith(disposable);
                }
                catch (Exception ex)
                {

                    Console.WriteLine(ex);
                }
            });
        }
        catch (Exception)
        {

        }
    }
}
