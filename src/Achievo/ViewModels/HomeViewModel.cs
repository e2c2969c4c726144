/*
 * Holds the bindable state for a home screen: text labels, icon paths, visibility flags for
 * sections and loaders, carousel collections, a points summary and a donut chart. Almost every
 * public property wraps a private field and goes through ReactiveUI's RaiseAndSetIfChanged, which
 * stores the new value and notifies bound views only when it differs from the current one. Setting
 * the same value again therefore raises no notification. Two private getters read platform
 * preferences on every access instead of caching them. Commands and the chart are exposed without
 * change notification, and the commands can only be assigned during construction.
 */
using ReactiveUI;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services;
using System.Reactive.Linq;
using System.Reactive;
using ALNERIO.Achievo.Constants;
using Microcharts;
using SkiaSharp;
using Microsoft.Maui.ApplicationModel;
using System.Collections.ObjectModel;
using ALNERIO.Achievo.ComponentData;

namespace ALNERIO.Achievo.ViewModels
{
    public partial class HomeViewModel : ReactiveObject
    {
        /// <summary>
        /// Plain auto-property with no change notification, so a view bound to it will not refresh
        /// when it is reassigned; it suits values read in code rather than shown on screen.
        /// </summary>
        public string bearerToken { get; set; }
        /// <summary>
        /// These string backing fields have no initializer, so they stay null until their property
        /// is first set, even though they are declared non-nullable; bindings will show empty text
        /// until then.
        /// </summary>
        private string _UploadInvoice;
        private string _UploadScan;
        private string _SelExistFile;
        private string _ViewInvoiceAll;
        private string _CheckOutLabelHeader;
        private string _RedeemBtnText;
        private string _RewardsDescription;
        private string _TheHomeText;
        private string _TheContestText;
        private string _TheRewardsText;
        private string _TheTrainingText;
        private string _TheContestTextHeader;
        private string _NewsHeaderText;
        private string _BalancePoints;
        /// <summary>
        /// Nullable backing fields such as this one and viewAll start as null, and their properties
        /// are declared string? to match.
        /// </summary>
        private string? article;
        private string? viewAll;
        /// <summary>
        /// The visibility flags below all start as false, because bool fields default to false;
        /// each section, popup or label stays hidden until its property is set to true.
        /// </summary>
        private bool isLoaderVisible;
        private bool isContentVisible;
        private bool isPopupVisible;
        private bool isFirstTimeLogin;
        private bool showContestLabel;
        private bool showNewsLabel;
        private bool showBannerSection;
        private bool showTrainingHubLabel;
        private bool showContestPage;
        private bool showRewardsPage;
        private bool showTrainingHubPage;
        /// <summary>
        /// The carousel index starts at 0, the first item. It is set explicitly, although an int
        /// field would default to 0 anyway.
        /// </summary>
        private int _CarouselPosition = 0;
        /// <summary>
        /// Declared non-nullable here, but the PointsData property exposes it as PointsSummary?,
        /// and nothing here assigns it, so readers must expect null before the first set.
        /// </summary>
        private PointsSummary pointsData;
        private bool isPrimaryMenuConfigured = false;
        private bool isMostRedeemVisible = false;
        private bool isMostRedeemAPIInvoked;
        private bool isNoContentTextVisible;
        private bool contestFullView;
        private bool showFullView;
        private bool menu1Visibility;
        private bool menu2Visibility;
        private bool menu3Visibility;
        private bool menu4Visibility;
        private bool showContestFullViewLoader;
        private bool showCMSLabel;
        private byte[] transferImageForGQasBytes;
        private byte[] transferImageForLeagueBytes;
        private byte[] transferImageForPromotionBytes;
        /// <summary>
        /// The collection fields start as null rather than empty; a view bound to one of them sees
        /// no items until a collection instance is assigned through its property.
        /// </summary>
        private ObservableCollection<ComponentData.CmsData.ImageData> _data;
        private ObservableCollection<Models.MenuModel.MenuItem> _menuItems;
        private bool isPageLoaded;
        private ObservableCollection<BannerCarousel> _items;
        private ObservableCollection<BannerCarousel> _itemsNews;
        private ObservableCollection<CMSCaurosel> _itemsCMS;
        private ObservableCollection<ContestCarousel> _itemsContest;
        private ObservableCollection<MostRedeemedItems> _itemsMostRedeemed;
        private ObservableCollection<HubPageCarousel> _itemsHubPage;
        private string comboBoxWaterMark;
        private object? comboBoxSelectedItem;
        private string? tier;
        /// <summary>
        /// Service reference with no initializer; it is null until assigned.
        /// </summary>
        private MenuService menuPageService;
        public bool ShowRewardsPage
        {
            get => showRewardsPage;
            set => this.RaiseAndSetIfChanged(ref showRewardsPage, value);
        }
        public bool ShowCMSLabel
        {
            get => showCMSLabel;
            set => this.RaiseAndSetIfChanged(ref showCMSLabel, value);
        }
        public bool ShowBannerSection
        {
            get => showBannerSection;
            set => this.RaiseAndSetIfChanged(ref showBannerSection, value);
        }
        /// <summary>
        /// The setter goes through RaiseAndSetIfChanged like the others. For example, moving from 0
        /// to 2 notifies the view, but setting 2 again while already at 2 raises nothing.
        /// </summary>
        public int CarouselPosition
        {
            get => _CarouselPosition;
            set
            {
                this.RaiseAndSetIfChanged(ref _CarouselPosition, value);
            }
        }
        public bool ShowContestFullViewLoader
        {
            get => showContestFullViewLoader;
            set => this.RaiseAndSetIfChanged(ref showContestFullViewLoader, value);
        }
        /// <summary>
        /// Loader flags like this one are separate from the content flags, so a view can show a
        /// spinner and hide content independently; each must be switched back to false explicitly.
        /// </summary>
        public bool ShowContestLoader
        {
            get => showContestLoader;
            set => this.RaiseAndSetIfChanged(ref showContestLoader, value);
        }
        public bool ShowBannerLoader
        {
            get => showBannerLoader;
            set => this.RaiseAndSetIfChanged(ref showBannerLoader, value);
        }
        public bool ShowTrainingHubPage
        {
            get => showTrainingHubPage;
            set => this.RaiseAndSetIfChanged(ref showTrainingHubPage, value);
        }

        public bool Menu4Visibility
        {
            get => menu4Visibility;
            set => this.RaiseAndSetIfChanged(ref menu4Visibility, value);
        }

        public bool Menu3Visibility
        {
            get => menu3Visibility;
            set => this.RaiseAndSetIfChanged(ref menu3Visibility, value);
        }

        public bool Menu2Visibility
        {
            get => menu2Visibility;
            set => this.RaiseAndSetIfChanged(ref menu2Visibility, value);
        }

        public bool Menu1Visibility
        {
            get => menu1Visibility;
            set => this.RaiseAndSetIfChanged(ref menu1Visibility, value);
        }

        public bool IsNoContentTextVisible
        {
            get => isNoContentTextVisible;
            set => this.RaiseAndSetIfChanged(ref isNoContentTextVisible, value);
        }
        /// <summary>
        /// Public flag with notification. Being a field-backed bool, it reads false until something
        /// sets it.
        /// </summary>
        public bool IsMostRedeemAPIInvoked
        {
            get => isMostRedeemAPIInvoked;
            set => this.RaiseAndSetIfChanged(ref isMostRedeemAPIInvoked, value);
        }
        /// <summary>
        /// ContestFullView and ShowFullView are independent booleans. Setting one does not change
        /// the other, so any rule that only one is true at a time must be kept by the callers.
        /// </summary>
        public bool ContestFullView
        {
            get => contestFullView;
            set => this.RaiseAndSetIfChanged(ref contestFullView, value);
        }
        public bool ShowFullView
        {
            get => showFullView;
            set => this.RaiseAndSetIfChanged(ref showFullView, value);
        }
        /// <summary>
        /// Colour values are kept as nullable strings and passed to the view as they are; nothing
        /// here parses or checks them.
        /// </summary>
        public string? HomeTextColor
        {
            get => homeTextColor;
            set => this.RaiseAndSetIfChanged(ref homeTextColor, value);
        }
        public string TheHomeText
        {
            get => _TheHomeText;
            set => this.RaiseAndSetIfChanged(ref _TheHomeText, value);
        }
        public string RedeemBtnText
        {
            get => _RedeemBtnText;
            set => this.RaiseAndSetIfChanged(ref _RedeemBtnText, value);
        }
        public string RewardsDescription
        {
            get => _RewardsDescription;
            set => this.RaiseAndSetIfChanged(ref _RewardsDescription, value);
        }
        public string ViewInvoiceAll
        {
            get => _ViewInvoiceAll;
            set => this.RaiseAndSetIfChanged(ref _ViewInvoiceAll, value);
        }
        public string SelExistFile
        {
            get => _SelExistFile;
            set => this.RaiseAndSetIfChanged(ref _SelExistFile, value);
        }
        public string UploadInvoice
        {
            get => _UploadInvoice;
            set => this.RaiseAndSetIfChanged(ref _UploadInvoice, value);
        }
        public string UploadScan
        {
            get => _UploadScan;
            set => this.RaiseAndSetIfChanged(ref _UploadScan, value);
        }
        public string CheckOutLabelHeader
        {
            get => _CheckOutLabelHeader;
            set => this.RaiseAndSetIfChanged(ref _CheckOutLabelHeader, value);
        }
        public string TheContestText
        {
            get => _TheContestText;
            set => this.RaiseAndSetIfChanged(ref _TheContestText, value);
        }
        public string TheRewardsText
        {
            get => _TheRewardsText;
            set => this.RaiseAndSetIfChanged(ref _TheRewardsText, value);
        }
        public string TheTrainingText
        {
            get => _TheTrainingText;
            set => this.RaiseAndSetIfChanged(ref _TheTrainingText, value);
        }
        public string TheContestTextHeader
        {
            get => _TheContestTextHeader;
            set => this.RaiseAndSetIfChanged(ref _TheContestTextHeader, value);
            
        }
        public string NewsHeaderText
        {
            get => _NewsHeaderText;
            set => this.RaiseAndSetIfChanged(ref _NewsHeaderText, value);

        }
        /// <summary>
        /// The four menu icon properties pair by number with Menu1Visibility to Menu4Visibility,
        /// but each pair is set separately; the shown code does not link an icon to its flag.
        /// </summary>
        public string? FirstMenuIcon
        {
            get => firstMenuIcon;
            set => this.RaiseAndSetIfChanged(ref firstMenuIcon, value);
        }

        public string? SecondMenuIcon
        {
            get => secondMenuIcon;
            set => this.RaiseAndSetIfChanged(ref secondMenuIcon, value);
        }

        public string? ThirdMenuIcon
        {
            get => thirdMenuIcon;
            set => this.RaiseAndSetIfChanged(ref thirdMenuIcon, value);
        }

        public string? FourthMenuIcon
        {
            get => fourthMenuIcon;
            set => this.RaiseAndSetIfChanged(ref fourthMenuIcon, value);
        }

        /// <summary>
        /// Nullable text; a view bound to it receives null until a value is set.
        /// </summary>
        public string? Article
        {
            get => article;
            set => this.RaiseAndSetIfChanged(ref article, value);
        }
        /// <summary>
        /// The balance is held as a string rather than a number, so any formatting happens before
        /// it is assigned here.
        /// </summary>
        public string BalancePoints
        {
            get => _BalancePoints;
            set => this.RaiseAndSetIfChanged(ref _BalancePoints, value);
        }
        public string? ContestTextColor
        {
            get => contestTextColor;
            set => this.RaiseAndSetIfChanged(ref contestTextColor, value);
        }
        public string? RewardsTextColor
        {
            get => rewardsTextColor;
            set => this.RaiseAndSetIfChanged(ref rewardsTextColor, value);
        }
        public string? TrainingTextColor
        {
            get => trainingTextColor;
            set => this.RaiseAndSetIfChanged(ref trainingTextColor, value);
        }
        public string? TrainingIcon
        {
            get => trainingIcon;
            set => this.RaiseAndSetIfChanged(ref trainingIcon, value);
        }
        public string? RewardsIcon
        {
            get => rewardsIcon;
            set => this.RaiseAndSetIfChanged(ref rewardsIcon, value);
        }
        /// <summary>
        /// Assigning a new collection raises a property change for menu. Adding to or removing from
        /// the existing collection is reported through ObservableCollection's own CollectionChanged
        /// event instead, and does not pass through this setter.
        /// </summary>
        public ObservableCollection<Models.MenuModel.MenuItem> menu
        {
            get
            { return _menuItems; }
            set { this.RaiseAndSetIfChanged(ref _menuItems, value); }
        }
        public string? HomeIcon
        {
            get => homeIcon;
            set => this.RaiseAndSetIfChanged(ref homeIcon, value);
        }

        public string? AboutIcon
        {
            get => aboutIcon;
            set => this.RaiseAndSetIfChanged(ref aboutIcon, value);
        }

        public string? ClaimHistoryIcon
        {
            get => claimHistoryIcon;
            set => this.RaiseAndSetIfChanged(ref claimHistoryIcon, value);
        }

        public string? ContactUsIcon
        {
            get => contactUsIcon;
            set => this.RaiseAndSetIfChanged(ref contactUsIcon, value);
        }

        public string? HowToEarnIcon
        {
            get => howToEarnIcon;
            set => this.RaiseAndSetIfChanged(ref howToEarnIcon, value);
        }

        public string? HowToRedeemIcon
        {
            get => howToRedeemIcon;
            set => this.RaiseAndSetIfChanged(ref howToRedeemIcon, value);
        }

        public string? PhotoContestIcon
        {
            get => photoContestIcon;
            set => this.RaiseAndSetIfChanged(ref photoContestIcon, value);
        }

        public string? PrivacyPolicyIcon
        {
            get => privacyPolicyIcon;
            set => this.RaiseAndSetIfChanged(ref privacyPolicyIcon, value);
        }

        public string? ScanIcon
        {
            get => scanIcon;
            set => this.RaiseAndSetIfChanged(ref scanIcon, value);
        }

        public string? UploadPhotoIcon
        {
            get => uploadPhotoIcon;
            set => this.RaiseAndSetIfChanged(ref uploadPhotoIcon, value);
        }

        public string? ContestIcon
        {
            get => contestIcon;
            set => this.RaiseAndSetIfChanged(ref contestIcon, value);
        }
        public string? Contest
        {
            get => _Contest;
            set => this.RaiseAndSetIfChanged(ref _Contest, value);
        }
        public string? Rewards
        {
            get => _Rewards;
            set => this.RaiseAndSetIfChanged(ref _Rewards, value);
        }
        /// <summary>
        /// Lower-case property name kept as is; bindings must use this exact spelling.
        /// </summary>
        public string? training
        {
            get => _training;
            set => this.RaiseAndSetIfChanged(ref _training, value);
        }
        public string? ViewAll
        {
            get => viewAll;
            set => this.RaiseAndSetIfChanged(ref viewAll, value);
        }
        public bool IsMostRedeemVisible
        {
            get => isMostRedeemVisible;
            set => this.RaiseAndSetIfChanged(ref isMostRedeemVisible, value);
        }
        /// <summary>
        /// The public name differs from its backing field userName, so bindings use TheUserName,
        /// not UserName.
        /// </summary>
        public string? TheUserName
        {
            get => userName;
            set => this.RaiseAndSetIfChanged(ref userName, value);
        }
        public bool ShowContestPage
        {
            get => showContestPage;
            set => this.RaiseAndSetIfChanged(ref showContestPage, value);
        }
        public bool ShowHomePage
        {
            get => showHomePage;
            set => this.RaiseAndSetIfChanged(ref showHomePage, value);
        }
        /// <summary>
        /// Nullable to match the summary's possible absence; bound views should handle null until a
        /// summary is assigned.
        /// </summary>
        public PointsSummary? PointsData
        {
            get => pointsData;
            set => this.RaiseAndSetIfChanged(ref pointsData, value);
        }
        public bool ShowContestLabel
        {
            get => showContestLabel;
            set => this.RaiseAndSetIfChanged(ref showContestLabel, value);
        }
        public bool ShowNewsLabel
        {
            get => showNewsLabel;
            set => this.RaiseAndSetIfChanged(ref showNewsLabel, value);
        }
        public bool ShowTrainingHubLabel
        {
            get => showTrainingHubLabel;
            set => this.RaiseAndSetIfChanged(ref showTrainingHubLabel, value);
        }
        /// <summary>
        /// Notifying flag; it reads false until set, so first-time behaviour only applies once
        /// something sets it to true.
        /// </summary>
        public bool IsFirstTimeLogin
        {
            get => isFirstTimeLogin;
            set => this.RaiseAndSetIfChanged(ref isFirstTimeLogin, value);
        }
        /// <summary>
        /// Holds a MAUI ImageSource rather than raw bytes, so a view can bind to it directly.
        /// </summary>
        public ImageSource? TheProgramLogo
        {
            get => theProgramLogo;
            set => this.RaiseAndSetIfChanged(ref theProgramLogo, value);
        }
        public bool IsPageLoaded
        {
            get => isPageLoaded;
            set => this.RaiseAndSetIfChanged(ref isPageLoaded, value);
        }
        /// <summary>
        /// Opacity is a double that views normally treat as 0 for transparent up to 1 for opaque;
        /// nothing here clamps values outside that range.
        /// </summary>
        public double ImageOverlayOpacity
        {
            get => _imageOverlayOpacity;
            set => this.RaiseAndSetIfChanged(ref _imageOverlayOpacity, value);
        }
        /// <summary>
        /// As with menu, swapping in a whole new collection notifies through this setter, while
        /// changing items inside the current collection is reported only by the collection itself.
        /// Items and ItemsNews use the same element type but are kept as separate collections.
        /// </summary>
        public ObservableCollection<BannerCarousel> Items
        {
            get => _items;
            set => this.RaiseAndSetIfChanged(ref _items, value);
        }
        public ObservableCollection<BannerCarousel> ItemsNews
        {
            get => _itemsNews;
            set => this.RaiseAndSetIfChanged(ref _itemsNews, value);
        }
        
        public ObservableCollection<CMSCaurosel> ItemsCMS
        {
            get => _itemsCMS;
            set => this.RaiseAndSetIfChanged(ref _itemsCMS, value);
        }
        
        public ObservableCollection<ContestCarousel> ItemsContest
        {
            get => _itemsContest;
            set => this.RaiseAndSetIfChanged(ref _itemsContest, value);
        }
        public ObservableCollection<MostRedeemedItems> ItemsMostRedeemed
        {
            get => _itemsMostRedeemed;
            set => this.RaiseAndSetIfChanged(ref _itemsMostRedeemed, value);
        }
        public ObservableCollection<HubPageCarousel> ItemsHubPage
        {
            get => _itemsHubPage;
            set => this.RaiseAndSetIfChanged(ref _itemsHubPage, value);
        }
        /// <summary>
        /// Placeholder text for a combo box; like the other non-nullable strings, it is null until
        /// assigned.
        /// </summary>
        public string ComboBoxWaterMark
        {
            get => comboBoxWaterMark;
            set => this.RaiseAndSetIfChanged(ref comboBoxWaterMark, value);
        }
        public bool IsPopupVisible
        {
            get => isPopupVisible;
            set => this.RaiseAndSetIfChanged(ref isPopupVisible, value);
        }
        public string? PointsSummaryDisplay
        {
            get => pointsSummaryDisplay;
            set => this.RaiseAndSetIfChanged(ref pointsSummaryDisplay, value);
        }
        /// <summary>
        /// Typed as object so any item type from the combo box can be held; callers must cast it to
        /// the expected type before use.
        /// </summary>
        public object? ComboBoxSelectedItem
        {
            get => comboBoxSelectedItem;
            set => this.RaiseAndSetIfChanged(ref comboBoxSelectedItem, value);
        }
        /// <summary>
        /// IsContentVisible and IsLoaderVisible are separate flags; switching one does not flip the
        /// other, so both must be set to show a loader in place of content.
        /// </summary>
        public bool IsContentVisible
        {
            get => isContentVisible;
            set => this.RaiseAndSetIfChanged(ref isContentVisible, value);
        }
        public bool IsLoaderVisible
        {
            get => isLoaderVisible;
            set => this.RaiseAndSetIfChanged(ref isLoaderVisible, value);
        }
        public string? Tier
        {
            get => tier;
            set => this.RaiseAndSetIfChanged(ref tier, value);
        }
        
        /// <summary>
        /// Reads the stored username from MAUI Preferences on every access. If no value is stored
        /// under the settings key, the Global userdata username is returned instead. That fallback
        /// expression is evaluated on every call, whether or not a stored value exists.
        /// </summary>
        private string DeviceUsername
        {
            get
            {
                return Microsoft.Maui.Storage.Preferences.Get(Constants.AppConstants.Settings.Username, Models.Global.userdata.username);
            }
        }
        
        /// <summary>
        /// Returns the preference stored under AppStrings.IsFPAllowed, defaulting to true when the
        /// key has never been written, so a fresh install reads true. The value is re-read on every
        /// access, so changes to the preference are seen at once.
        /// </summary>
        private bool isLocallyFalse
        {
            get
            {
                return Preferences.Get(AppStrings.IsFPAllowed, true);
            }
        }

        /// <summary>
        /// Declared non-nullable, but the backing field is not initialized here, so bindings may
        /// see null before an image is assigned.
        /// </summary>
        public ImageSource ProfileImage
        {
            get => profileImage;
            set => this.RaiseAndSetIfChanged(ref profileImage, value);
        }

        /// <summary>
        /// Private auto-property without notification; changing it does not update any view by
        /// itself.
        /// </summary>
        private bool isServerFPEnabled { get; set; }
        /// <summary>
        /// Each command takes and returns Unit, so it carries no parameter or result and only
        /// signals that an action ran. Being get-only auto-properties, they can only be assigned in
        /// a constructor or an initializer, and they are null until then.
        /// </summary>
        public ReactiveCommand<Unit, Unit> ProfileCommand { get; }
        public ReactiveCommand<Unit, Unit> HubItemCommand { get; }
        public ReactiveCommand<Unit, Unit> TheViewAllCommand { get; }
        public ReactiveCommand<Unit, Unit> IconBackForViewAll { get; }
        public ReactiveCommand<Unit, Unit> TheShowHomePageCommand { get; }
        public ReactiveCommand<Unit, Unit> TheShowContestPageCommand { get; }
        public ReactiveCommand<Unit, Unit> TheShowRewardsPageCommand { get; }
        public ReactiveCommand<Unit, Unit> TheShowTrainingHubPageCommand { get; }
        public ReactiveCommand<Unit, Unit> AddInvoiceCommand { get; }
        public ReactiveCommand<Unit, Unit> RedeemButtonCommand { get; }
        public ReactiveCommand<Unit, Unit> ScanCouponCommand { get; }
        /// <summary>
        /// The setter is private and raises no notification, so replacing the chart after a view
        /// has bound to it will not refresh that view. Only code inside this class can assign it.
        /// </summary>
        public DonutChart Chart { get; private set; }
    }
}
