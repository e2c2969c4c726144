/*
 * Builds the coupon page in code: a title bar with close and Done controls, Scan and Enter Code
 * tabs, and a content grid whose scan panel and code-entry panel share row 0. Controls are
 * registered by name, wired to the page's handlers, and both panels bind IsEnabled to EnablePage.
 */
using System.Diagnostics.CodeAnalysis;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using ReactiveUI.Maui;
using ZXing.Net.Maui.Controls;

namespace ALNERIO.Achievo.Views;

public partial class ScanCouponPage : ReactiveContentPage<ScanCouponPageViewModel>
{
    /// <summary>
    /// MemberNotNull lets callers treat every listed field as assigned after this runs, so any new
    /// named control needs adding here. Resource looks a key up in the page's resources first, then
    /// in the application's.
    /// </summary>
    [MemberNotNull(
        nameof(Back), nameof(TitleText), nameof(DoneBtn),
        nameof(ScanTabTextActive), nameof(ScanTabClickedActive), nameof(ScanTabInactive), nameof(ScanTabClicked), nameof(ScanTabBoxView),
        nameof(EnterCodeTabTextActive), nameof(EnterCodeTabClickedActive), nameof(EnterCodeTabTextInactive), nameof(EnterCodeTabClicked), nameof(EnterCodeTabBoxView),
        nameof(ScanClaimGrid), nameof(scanStack), nameof(CouponScanView), nameof(expandScanimg), nameof(CollapseScanimg),
        nameof(AddedCodesForScan), nameof(scanCodeResultList), nameof(EnterCodeTitle), nameof(couponCode), nameof(EntryCouponButton),
        nameof(CouponCodeListView), nameof(BtnSubmit), nameof(loaderView), nameof(expandEntryCoupon), nameof(CollapsedEntryCoupon),
        nameof(AddedCodesForEnterCode), nameof(couponCodeResultList))]
    private void InitializeComponent()
    {
        object Resource(string key) =>
            Resources.TryGetValue(key, out var value) ? value : Application.Current.Resources[key];

        var accentColor = new Color(0.4627451f, 0.1764706f, 0.45490196f, 1f);

        Back = new ImageButton();
        TitleText = new Label();
        DoneBtn = new Button();
        ScanTabTextActive = new Label();
        ScanTabClickedActive = new TapGestureRecognizer();
        ScanTabInactive = new Label();
        ScanTabClicked = new TapGestureRecognizer();
        ScanTabBoxView = new BoxView();
        EnterCodeTabTextActive = new Label();
        EnterCodeTabClickedActive = new TapGestureRecognizer();
        EnterCodeTabTextInactive = new Label();
        EnterCodeTabClicked = new TapGestureRecognizer();
        EnterCodeTabBoxView = new BoxView();
        ScanClaimGrid = new Grid();
        scanStack = new Grid();
        CouponScanView = new CameraBarcodeReaderView();
        expandScanimg = new StackLayout();
        CollapseScanimg = new StackLayout();
        AddedCodesForScan = new Label();
        scanCodeResultList = new ListView();
        EnterCodeTitle = new Grid();
        couponCode = new Entry();
        EntryCouponButton = new Button();
        CouponCodeListView = new ListView(ListViewCachingStrategy.RecycleElement);
        BtnSubmit = new Button();
        loaderView = new LoaderView();
        expandEntryCoupon = new StackLayout();
        CollapsedEntryCoupon = new StackLayout();
        AddedCodesForEnterCode = new Label();
        couponCodeResultList = new ListView(ListViewCachingStrategy.RecycleElement);

        var nameScope = Microsoft.Maui.Controls.Internals.NameScope.GetNameScope(this) ?? new Microsoft.Maui.Controls.Internals.NameScope();
        Microsoft.Maui.Controls.Internals.NameScope.SetNameScope(this, nameScope);

        void Register(string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        Register("Back", Back);
        Register("TitleText", TitleText);
        Register("DoneBtn", DoneBtn);
        Register("ScanTabTextActive", ScanTabTextActive);
        Register("ScanTabClickedActive", ScanTabClickedActive);
        Register("ScanTabInactive", ScanTabInactive);
        Register("ScanTabClicked", ScanTabClicked);
        Register("ScanTabBoxView", ScanTabBoxView);
        Register("EnterCodeTabTextActive", EnterCodeTabTextActive);
        Register("EnterCodeTabClickedActive", EnterCodeTabClickedActive);
        Register("EnterCodeTabTextInactive", EnterCodeTabTextInactive);
        Register("EnterCodeTabClicked", EnterCodeTabClicked);
        Register("EnterCodeTabBoxView", EnterCodeTabBoxView);
        Register("ScanClaimGrid", ScanClaimGrid);
        Register("scanStack", scanStack);
        Register("CouponScanView", CouponScanView);
        Register("expandScanimg", expandScanimg);
        Register("CollapseScanimg", CollapseScanimg);
        Register("AddedCodesForScan", AddedCodesForScan);
        Register("scanCodeResultList", scanCodeResultList);
        Register("EnterCodeTitle", EnterCodeTitle);
        Register("couponCode", couponCode);
        Register("EntryCouponButton", EntryCouponButton);
        Register("CouponCodeListView", CouponCodeListView);
        Register("BtnSubmit", BtnSubmit);
        Register("loaderView", loaderView);
        Register("expandEntryCoupon", expandEntryCoupon);
        Register("CollapsedEntryCoupon", CollapsedEntryCoupon);
        Register("AddedCodesForEnterCode", AddedCodesForEnterCode);
        Register("couponCodeResultList", couponCodeResultList);

        NavigationPage.SetHasBackButton(this, false);

        var titleView = new StackLayout
        {
            Margin = new Thickness(0, 0, 0, 0),
            VerticalOptions = LayoutOptions.Start
        };
        var titleGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Start,
            Margin = new Thickness(0, 2, 0, 0),
            VerticalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(8, 8, 8, 10),
            RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = new GridLength(200) },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };

        Back.Source = ImageSource.FromFile("icon_cross.svg");
        Back.Clicked += Back_Clicked;
        Grid.SetRow(Back, 0);
        Grid.SetColumn(Back, 0);
        Back.HeightRequest = 35;
        Back.WidthRequest = 35;
        Back.HorizontalOptions = LayoutOptions.Start;
        Back.VerticalOptions = LayoutOptions.CenterAndExpand;
        Back.BackgroundColor = Colors.Transparent;
        titleGrid.Children.Add(Back);

        Grid.SetRow(TitleText, 0);
        Grid.SetColumn(TitleText, 1);
        TitleText.Text = "Add Coupon";
        TitleText.HorizontalOptions = LayoutOptions.StartAndExpand;
        TitleText.VerticalOptions = LayoutOptions.CenterAndExpand;
        TitleText.FontSize = 16;
        TitleText.TextColor = (Color)Resource("colorBlueSubHeading");
        TitleText.FontFamily = "Metropolis-SemiBold";
        titleGrid.Children.Add(TitleText);

        Grid.SetRow(DoneBtn, 0);
        Grid.SetColumn(DoneBtn, 3);
        DoneBtn.HeightRequest = 25;
        DoneBtn.WidthRequest = 105;
        DoneBtn.Text = "Done";
        DoneBtn.Style = (Style)Resource("DisableButton");
        DoneBtn.Margin = new Thickness(0, 0, 0, 0);
        DoneBtn.HorizontalOptions = LayoutOptions.End;
        titleGrid.Children.Add(DoneBtn);

        titleView.Children.Add(titleGrid);
        NavigationPage.SetTitleView(this, titleView);

        var rootGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, 0, 0, 0),
            RowSpacing = 0,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Star)
            }
        };

        var tabGrid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            IsVisible = true,
            HorizontalOptions = LayoutOptions.Fill,
            RowDefinitions = { new RowDefinition { Height = GridLength.Auto } },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        Grid.SetRow(tabGrid, 0);

        var scanTabGrid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            }
        };
        Grid.SetRow(scanTabGrid, 0);
        Grid.SetColumn(scanTabGrid, 0);

        ScanTabTextActive.Style = (Style)Resource("labelDarkGrayBold");
        ScanTabTextActive.TextColor = accentColor;
        ScanTabTextActive.Padding = new Thickness(8);
        ScanTabTextActive.Text = "Scan";
        Grid.SetRow(ScanTabTextActive, 0);
        ScanTabTextActive.HorizontalOptions = LayoutOptions.Center;
        ScanTabTextActive.GestureRecognizers.Add(ScanTabClickedActive);
        scanTabGrid.Children.Add(ScanTabTextActive);

        ScanTabInactive.Style = (Style)Resource("labelMediumDarkGray");
        ScanTabInactive.Padding = new Thickness(8);
        ScanTabInactive.SetAppTheme(Label.TextColorProperty, Resource("colorDarkGray_3"), Resource("colorWhite"));
        ScanTabInactive.Text = "Scan";
        Grid.SetRow(ScanTabInactive, 0);
        ScanTabInactive.HorizontalOptions = LayoutOptions.Center;
        ScanTabClicked.Tapped += ScanTabClicked_Tapped;
        ScanTabInactive.GestureRecognizers.Add(ScanTabClicked);
        scanTabGrid.Children.Add(ScanTabInactive);

        ScanTabBoxView.HeightRequest = 3;
        ScanTabBoxView.BackgroundColor = accentColor;
        Grid.SetRow(ScanTabBoxView, 1);
        ScanTabBoxView.VerticalOptions = LayoutOptions.Start;
        ScanTabBoxView.HorizontalOptions = LayoutOptions.FillAndExpand;
        scanTabGrid.Children.Add(ScanTabBoxView);

        tabGrid.Children.Add(scanTabGrid);

        var enterCodeTabGrid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            }
        };
        Grid.SetRow(enterCodeTabGrid, 0);
        Grid.SetColumn(enterCodeTabGrid, 1);

        EnterCodeTabTextActive.Style = (Style)Resource("labelDarkGrayBold");
        EnterCodeTabTextActive.Padding = new Thickness(8);
        EnterCodeTabTextActive.TextColor = accentColor;
        EnterCodeTabTextActive.Text = "Enter Code";
        Grid.SetRow(EnterCodeTabTextActive, 0);
        EnterCodeTabTextActive.HorizontalOptions = LayoutOptions.Center;
        EnterCodeTabClickedActive.Tapped += EnterCodeTabClicked_Tapped;
        EnterCodeTabTextActive.GestureRecognizers.Add(EnterCodeTabClickedActive);
        enterCodeTabGrid.Children.Add(EnterCodeTabTextActive);

        EnterCodeTabTextInactive.Style = (Style)Resource("labelMediumDarkGray");
        EnterCodeTabTextInactive.Padding = new Thickness(8);
        EnterCodeTabTextInactive.SetAppTheme(Label.TextColorProperty, Resource("colorDarkGray_3"), Resource("colorWhite"));
        EnterCodeTabTextInactive.Text = "Enter Code";
        Grid.SetRow(EnterCodeTabTextInactive, 0);
        EnterCodeTabTextInactive.HorizontalOptions = LayoutOptions.Center;
        EnterCodeTabClicked.Tapped += EnterCodeTabClicked_Tapped;
        EnterCodeTabTextInactive.GestureRecognizers.Add(EnterCodeTabClicked);
        enterCodeTabGrid.Children.Add(EnterCodeTabTextInactive);

        EnterCodeTabBoxView.HeightRequest = 3;
        EnterCodeTabBoxView.BackgroundColor = accentColor;
        Grid.SetRow(EnterCodeTabBoxView, 1);
        EnterCodeTabBoxView.VerticalOptions = LayoutOptions.Start;
        EnterCodeTabBoxView.HorizontalOptions = LayoutOptions.FillAndExpand;
        enterCodeTabGrid.Children.Add(EnterCodeTabBoxView);

        tabGrid.Children.Add(enterCodeTabGrid);
        rootGrid.Children.Add(tabGrid);

        var contentGrid = new Grid
        {
            VerticalOptions = LayoutOptions.FillAndExpand,
            HorizontalOptions = LayoutOptions.Fill,
            RowDefinitions = { new RowDefinition(GridLength.Star) }
        };
        Grid.SetRow(contentGrid, 1);

        Grid.SetRow(ScanClaimGrid, 0);
        ScanClaimGrid.SetBinding(VisualElement.IsEnabledProperty, new Binding("EnablePage"));
        ScanClaimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ScanClaimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ScanClaimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
        ScanClaimGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

        Grid.SetRow(scanStack, 0);
        CouponScanView.WidthRequest = 300;
        CouponScanView.HeightRequest = 400;
        CouponScanView.BarcodesDetected += TrianglecameraBarcodeReaderView_BarcodesDetected;
        CouponScanView.IsTorchOn = false;
        CouponScanView.IsDetecting = true;
        CouponScanView.VerticalOptions = LayoutOptions.Start;
        CouponScanView.Rotation = 90;
        scanStack.Children.Add(CouponScanView);
        ScanClaimGrid.Children.Add(scanStack);

        Grid.SetRow(expandScanimg, 1);
        expandScanimg.HorizontalOptions = LayoutOptions.Center;
        expandScanimg.VerticalOptions = LayoutOptions.Center;
        expandScanimg.Padding = new Thickness(5);
        var expandScanTap = new TapGestureRecognizer();
        expandScanTap.Tapped += ExpandScan_Tapped;
        expandScanimg.GestureRecognizers.Add(expandScanTap);
        var expandScanBar = new BoxView
        {
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest = 23,
            HeightRequest = 2
        };
        expandScanBar.SetAppTheme(VisualElement.BackgroundColorProperty, Resource("colorDarkGray_3"), Resource("colorWhite"));
        expandScanimg.Children.Add(expandScanBar);
        ScanClaimGrid.Children.Add(expandScanimg);

        Grid.SetRow(CollapseScanimg, 1);
        CollapseScanimg.HorizontalOptions = LayoutOptions.Center;
        CollapseScanimg.VerticalOptions = LayoutOptions.Center;
        CollapseScanimg.Padding = new Thickness(5);
        var collapseScanTap = new TapGestureRecognizer();
        collapseScanTap.Tapped += CollapseScan_Tapped;
        CollapseScanimg.GestureRecognizers.Add(collapseScanTap);
        CollapseScanimg.Children.Add(new Image
        {
            Source = ImageSource.FromFile("arrow_down.svg"),
            HeightRequest = 20,
            WidthRequest = 20
        });
        ScanClaimGrid.Children.Add(CollapseScanimg);

        Grid.SetRow(AddedCodesForScan, 2);
        AddedCodesForScan.Padding = new Thickness(10, 0, 0, 0);
        AddedCodesForScan.Text = "Added codes";
        AddedCodesForScan.TextColor = (Color)Resource("colorDarkGray_3");
        AddedCodesForScan.FontSize = 16;
        AddedCodesForScan.FontFamily = "Metropolis-Regular";
        ScanClaimGrid.Children.Add(AddedCodesForScan);

        scanCodeResultList.SelectionMode = ListViewSelectionMode.None;
        Grid.SetRow(scanCodeResultList, 3);
        scanCodeResultList.HorizontalOptions = LayoutOptions.FillAndExpand;
        scanCodeResultList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        scanCodeResultList.HorizontalScrollBarVisibility = ScrollBarVisibility.Never;
        scanCodeResultList.IsGroupingEnabled = false;
        scanCodeResultList.HasUnevenRows = true;
        scanCodeResultList.SeparatorVisibility = SeparatorVisibility.None;
        var scanCodeTemplate = new DataTemplate();
        scanCodeTemplate.LoadTemplate = new pq
        {
            parentValues = new object[] { scanCodeTemplate, scanCodeResultList, ScanClaimGrid, contentGrid, rootGrid, this },
            root = this
        }.LoadDataTemplate;
        scanCodeResultList.ItemTemplate = scanCodeTemplate;
        ScanClaimGrid.Children.Add(scanCodeResultList);

        contentGrid.Children.Add(ScanClaimGrid);

        Grid.SetRow(EnterCodeTitle, 0);
        EnterCodeTitle.VerticalOptions = LayoutOptions.FillAndExpand;
        EnterCodeTitle.SetBinding(VisualElement.IsEnabledProperty, new Binding("EnablePage"));
        EnterCodeTitle.RowDefinitions = new RowDefinitionCollection(
            new RowDefinition(GridLength.Auto),
            new RowDefinition(GridLength.Auto),
            new RowDefinition(GridLength.Star));

        var enterCodeGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Star }
            }
        };
        Grid.SetRow(enterCodeGrid, 0);

        var enterCodeStack = new StackLayout
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(20)
        };
        Grid.SetRow(enterCodeStack, 0);

        enterCodeStack.Children.Add(new Label
        {
            Text = "Coupon code",
            TextColor = (Color)Resource("colorDarkGray_2"),
            FontSize = 14,
            FontFamily = "Metropolis-Regular"
        });

        couponCode.HorizontalOptions = LayoutOptions.FillAndExpand;
        couponCode.TextChanged += couponCode_TextChanged;
        couponCode.TextColor = (Color)Resource("colorBlueSubHeading");
        couponCode.FontSize = 19;
        couponCode.FontFamily = "Metropolis-SemiBold";
        enterCodeStack.Children.Add(couponCode);

        EntryCouponButton.Text = "Add";
        EntryCouponButton.HorizontalOptions = LayoutOptions.StartAndExpand;
        EntryCouponButton.Style = (Style)Resource("DisableButton");
        EntryCouponButton.WidthRequest = 120;
        enterCodeStack.Children.Add(EntryCouponButton);

        CouponCodeListView.Margin = new Thickness(0, 10, 0, 0);
        CouponCodeListView.SeparatorVisibility = SeparatorVisibility.None;
        CouponCodeListView.HasUnevenRows = true;
        CouponCodeListView.Footer = "";
        var couponCodeTemplate = new DataTemplate();
        couponCodeTemplate.LoadTemplate = new pr
        {
            parentValues = new object[] { couponCodeTemplate, CouponCodeListView, enterCodeStack, enterCodeGrid, EnterCodeTitle, contentGrid, rootGrid, this },
            root = this
        }.LoadDataTemplate;
        CouponCodeListView.ItemTemplate = couponCodeTemplate;
        enterCodeStack.Children.Add(CouponCodeListView);

        BtnSubmit.Text = "Submit";
        BtnSubmit.HorizontalOptions = LayoutOptions.StartAndExpand;
        BtnSubmit.Style = (Style)Resource("DisableButton");
        BtnSubmit.Clicked += EntryCouponSubmission_Clicked;
        BtnSubmit.WidthRequest = 120;
        BtnSubmit.Margin = new Thickness(0, 16, 0, 0);
        enterCodeStack.Children.Add(BtnSubmit);

        Grid.SetRow(loaderView, 0);
        loaderView.BackgroundColor = Colors.Transparent;
        loaderView.VerticalOptions = LayoutOptions.FillAndExpand;
        loaderView.HorizontalOptions = LayoutOptions.FillAndExpand;
        enterCodeStack.Children.Add(loaderView);

        enterCodeGrid.Children.Add(enterCodeStack);

        Grid.SetRow(expandEntryCoupon, 1);
        expandEntryCoupon.HorizontalOptions = LayoutOptions.Center;
        expandEntryCoupon.VerticalOptions = LayoutOptions.Center;
        expandEntryCoupon.Padding = new Thickness(5);
        expandEntryCoupon.BackgroundColor = Colors.Transparent;
        var expandEntryTap = new TapGestureRecognizer();
        expandEntryTap.Tapped += ExpandEntryCoupon_Tapped;
        expandEntryCoupon.GestureRecognizers.Add(expandEntryTap);
        expandEntryCoupon.Children.Add(new BoxView
        {
            HorizontalOptions = LayoutOptions.Start,
            WidthRequest = 23,
            HeightRequest = 2,
            BackgroundColor = new Color(0.67058825f, 0.67058825f, 0.67058825f, 1f)
        });
        enterCodeGrid.Children.Add(expandEntryCoupon);

        Grid.SetRow(CollapsedEntryCoupon, 1);
        CollapsedEntryCoupon.BackgroundColor = Colors.Transparent;
        CollapsedEntryCoupon.HorizontalOptions = LayoutOptions.Center;
        CollapsedEntryCoupon.VerticalOptions = LayoutOptions.Center;
        CollapsedEntryCoupon.Padding = new Thickness(5);
        var collapsedEntryTap = new TapGestureRecognizer();
        collapsedEntryTap.Tapped += CollapsedEntryCoupon_Tapped;
        CollapsedEntryCoupon.GestureRecognizers.Add(collapsedEntryTap);
        CollapsedEntryCoupon.Children.Add(new Image
        {
            Source = ImageSource.FromFile("arrow_down.svg"),
            HeightRequest = 20,
            WidthRequest = 20
        });
        enterCodeGrid.Children.Add(CollapsedEntryCoupon);

        EnterCodeTitle.Children.Add(enterCodeGrid);

        Grid.SetRow(AddedCodesForEnterCode, 1);
        AddedCodesForEnterCode.Padding = new Thickness(10, 0, 0, 0);
        AddedCodesForEnterCode.Text = "Added codes";
        AddedCodesForEnterCode.TextColor = (Color)Resource("colorDarkGray_3");
        AddedCodesForEnterCode.FontSize = 16;
        AddedCodesForEnterCode.FontFamily = "Metropolis-Regular";
        EnterCodeTitle.Children.Add(AddedCodesForEnterCode);

        couponCodeResultList.SelectionMode = ListViewSelectionMode.None;
        Grid.SetRow(couponCodeResultList, 2);
        couponCodeResultList.HasUnevenRows = true;
        couponCodeResultList.SeparatorVisibility = SeparatorVisibility.None;
        couponCodeResultList.VerticalScrollBarVisibility = ScrollBarVisibility.Never;
        var couponCodeResultTemplate = new DataTemplate();
        couponCodeResultTemplate.LoadTemplate = new ps
        {
            parentValues = new object[] { couponCodeResultTemplate, couponCodeResultList, EnterCodeTitle, contentGrid, rootGrid, this },
            root = this
        }.LoadDataTemplate;
        couponCodeResultList.ItemTemplate = couponCodeResultTemplate;
        EnterCodeTitle.Children.Add(couponCodeResultList);

        contentGrid.Children.Add(EnterCodeTitle);
        rootGrid.Children.Add(contentGrid);

        Content = rootGrid;
    }
}
