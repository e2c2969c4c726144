using ALNERIO.Achievo.ViewModels;
using Maui.DataGrid;
using System.Reactive.Disposables;
using System;
using static Microsoft.Maui.ApplicationModel.Permissions;
using System.Reactive.Subjects;
using ALNERIO.Achievo.Models;
using Sentry;
using Microsoft.Maui.Handlers;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Media;
#if ANDROID
using Android.Graphics.Drawables;
#endif
using ALNERIO.Achievo.Constants;

namespace ALNERIO.Achievo.Views;

public partial class HomePage 
{
    uint duration = 100;
    double openY = Device.RuntimePlatform == "Android" ? 50 : 60; // Android, else iOS
    bool isBackdropTapEnabled = true;
    double lastPanY;
    public HomePage(bool IsFirstTimeLogin, bool ShowFingerPrintPopUp = false, bool isCachedData = false, bool updatecheck = true)
    {
        
        InitializeComponent();
        ViewModel = new HomeViewModel(IsFirstTimeLogin, ShowFingerPrintPopUp, isCachedData);

        BindingContext = ViewModel;




        //Set the Colors for Menu
        if(AppConstants.ApiUrl.InstanceInfoData != null)
        {
            if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor))
            {
                Microsoft.Maui.Controls.Application.Current.Resources["primaryColor"] = Microsoft.Maui.Graphics.Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor);
            }
            if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor))
            {
                Microsoft.Maui.Controls.Application.Current.Resources["secondaryColor"] = Microsoft.Maui.Graphics.Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor);
            }
            if (!string.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor))
            {
                Microsoft.Maui.Controls.Application.Current.Resources["tertiaryColor"] = Microsoft.Maui.Graphics.Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor);
            }

        }
        

        this.WhenActivated(disposable =>
        {
            try
            {
                this.Bind(ViewModel, vm => vm.UploadInvoice, v => v.UploadInvoice.Text).DisposeWith(disposable);


                this.Bind(ViewModel, vm => vm.UploadScan, v => v.UploadScan.Text).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.SelExistFile, v => v.SelExistFile.Text).DisposeWith(disposable);


               
                this.Bind(ViewModel, vm => vm.ViewInvoiceAll, v => v.ViewInvoiceAll.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RewardsDescription, v => v.RewardsDescription.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.CheckOutLabelHeader, v => v.CheckOutLabelHeader.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TheHomeText, v => v.TheHomeText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.HomeTextColor, v => v.TheHomeText.TextColor).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TheContestText, v => v.TheContestText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.ContestTextColor, v => v.TheContestText.TextColor).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TheRewardsText, v => v.TheRewardsText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.RewardsTextColor, v => v.TheRewardsText.TextColor).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TheTrainingText, v => v.TheTrainingText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TrainingTextColor, v => v.TheTrainingText.TextColor).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.TheContestTextHeader, v => v.TheContestTextHeader.Text).DisposeWith(disposable);
              
                this.Bind(ViewModel, vm => vm.NewsHeaderText, v => v.NewsHeaderText.Text).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.BalancePoints, v => v.BalancePoints.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ProfileCommand, v => v.profileBtn.Command!).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.RedeemButtonCommand, v => v.RedeemBtns.Command!).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.PointsSummaryDisplay, v => v.pointsSummary.Text).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowRewardsPage, v => v.isRewardsPage.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowRewardsPage, v => v.isRewardsPage.IsVisible).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowHomePage, v => v.isHomePage.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowHomePage, v => v.isHomePage.IsVisible).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.ShowContestPage, v => v.isContestPage.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ShowContestPage, v => v.isContestPage.IsVisible).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.TheProgramLogo, v => v.TheLogo.Source).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.IconBackForViewAll, v => v.IconBackForViewAll.Command!).DisposeWith(disposable);
               
                this.OneWayBind(ViewModel, vm => vm.ShowContestLoader, v => v.contestLoader.IsVisible).DisposeWith(disposable);


                this.OneWayBind(ViewModel, vm => vm.ShowContestFullViewLoader, v => v.contestFullViewLoader.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsLoaderVisible, v => v.loaderView.IsVisible).DisposeWith(disposable);
                this.Bind(ViewModel, vm => vm.IsContentVisible, v => v.ContentBlk.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.IsPopupVisible, v => v.popupView.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.TheShowHomePageCommand, v => v.showHomePageLabel.Command!).DisposeWith(disposable);
  
                this.Bind(ViewModel, vm => vm.ProfileImage, v => v.profileBtn.Source!).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.ProfileImage, v => v.profileBtn.Source!).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.TheUserName, v => v.userName.Text).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.Menu1Visibility, v => v.Menu1.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.Menu2Visibility, v => v.Menu2.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.Menu3Visibility, v => v.Menu3.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.Menu4Visibility, v => v.Menu4.IsVisible).DisposeWith(disposable);


                this.OneWayBind(ViewModel, vm => vm.Items, v => v.bannerCarousel.ItemsSource).DisposeWith(disposable);
                this.OneWayBind(ViewModel, vm => vm.CarouselPosition, v => v.bannerCarousel.Position).DisposeWith(disposable);


                this.OneWayBind(ViewModel, vm => vm.ItemsContest, v => v.contestCarousel.ItemsSource).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ItemsMostRedeemed, v => v.TheCheckThisOutItems.ItemsSource).DisposeWith(disposable);

                this.OneWayBind(ViewModel, vm => vm.ShowContestLabel, v => v.TheContestLabel.IsVisible).DisposeWith(disposable);
  
                this.OneWayBind(ViewModel, vm => vm.IsMostRedeemVisible, v => v.TheCheckThisOutLabel.IsVisible).DisposeWith(disposable);

                this.Bind(ViewModel, vm => vm.RedeemBtnText, v => v.RedeemBtns.Text).DisposeWith(disposable);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        });
    }

}
