/*
 * Shows web content in a page: the view model, built from the id and payload, supplies Source,
 * which is bound one way to the web view while the page is active.
 */
using ReactiveUI;
using ReactiveUI.Maui;
using System.Reactive.Disposables;
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;

public partial class CMSPage : ReactiveContentPage<CMSPageViewModel>
{
    public CMSPage(string id, string payload)
    {
        InitializeComponent();
        PageTitle.Text = "CMS";
        ViewModel = new CMSPageViewModel(id, payload);

        this.WhenActivated(
            disposable =>
            {
                try
                {
                    this.OneWayBind(ViewModel, x => x.Source, x => x.CmsWeb.Source).DisposeWith(disposable);
                }
                catch (Exception)
                {
                }
            });
    }


    protected override async void OnAppearing()
    {
        base.OnAppearing();

        // Animates the bar to 90% over 900 ms, then hides it.
        await progressbar1.ProgressTo(0.9, 900, Easing.SpringIn);
        progressbar1.IsVisible = false;
    }

    private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // A tap returns to the previous page.
        await this.Navigation.PopAsync();
    }
}
