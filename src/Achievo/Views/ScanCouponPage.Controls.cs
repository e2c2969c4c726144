using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Shapes;
using ZXing.Net.Maui.Controls;

namespace ALNERIO.Achievo.Views;

/// <summary>
/// The named controls of the page and the loaders of its list templates. InitializeComponent
/// (ScanCouponPage.Layout.xaml.cs) builds and assigns every control and creates the loaders under
/// these names. Each LoadDataTemplate call builds a new cell.
/// </summary>
public partial class ScanCouponPage
{
    private ImageButton Back;
    private Label TitleText;
    private Button DoneBtn;
    private Label ScanTabTextActive;
    private TapGestureRecognizer ScanTabClickedActive;
    private Label ScanTabInactive;
    private TapGestureRecognizer ScanTabClicked;
    private BoxView ScanTabBoxView;
    private Label EnterCodeTabTextActive;
    private TapGestureRecognizer EnterCodeTabClickedActive;
    private Label EnterCodeTabTextInactive;
    private TapGestureRecognizer EnterCodeTabClicked;
    private BoxView EnterCodeTabBoxView;
    private Grid ScanClaimGrid;
    private Grid scanStack;
    private CameraBarcodeReaderView CouponScanView;
    private StackLayout expandScanimg;
    private StackLayout CollapseScanimg;
    private Label AddedCodesForScan;
    private ListView scanCodeResultList;
    private Grid EnterCodeTitle;
    private Entry couponCode;
    private Button EntryCouponButton;
    private ListView CouponCodeListView;
    private Button BtnSubmit;
    private LoaderView loaderView;
    private StackLayout expandEntryCoupon;
    private StackLayout CollapsedEntryCoupon;
    private Label AddedCodesForEnterCode;
    private ListView couponCodeResultList;

    /// <summary>
    /// Item of the scan tab's result list (ScanCouponPageViewModel.CouponClaimResult).
    /// </summary>
    private sealed class pq
    {
        /// <summary>The template, the list and the layouts around it, innermost first, ending with the page.</summary>
        internal object[] parentValues;
        internal ScanCouponPage root;

        internal object LoadDataTemplate() => root.CreateClaimResultCell();
    }

    /// <summary>
    /// Item of the enter-code tab's list of codes waiting to be submitted
    /// (ScanCouponPageViewModel.CouponCodeList).
    /// </summary>
    private sealed class pr
    {
        internal object[] parentValues;
        internal ScanCouponPage root;

        internal object LoadDataTemplate() => root.CreateCouponCodeCell();
    }

    /// <summary>
    /// Item of the enter-code tab's result list (ScanCouponPageViewModel.CouponClaimResult).
    /// </summary>
    private sealed class ps
    {
        internal object[] parentValues;
        internal ScanCouponPage root;

        internal object LoadDataTemplate() => root.CreateClaimResultCell();
    }

    /// <summary>
    /// One claimed coupon (Claim.ClaimResult): its status icon, code, status and points, framed in
    /// the status colours, with a cross that removes it from the list.
    /// </summary>
    private ViewCell CreateClaimResultCell()
    {
        var grid = new Grid
        {
            Padding = new Thickness(10),
            ColumnSpacing = 10,
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto },
                new ColumnDefinition { Width = GridLength.Auto }
            },
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        var statusIcon = new Image { HeightRequest = 20, WidthRequest = 20, VerticalOptions = LayoutOptions.Center };
        statusIcon.SetBinding(Image.SourceProperty, "ImgSrc");
        Grid.SetRowSpan(statusIcon, 2);
        grid.Children.Add(statusIcon);

        var codeLabel = new Label { FontSize = 16, FontFamily = "Metropolis-SemiBold" };
        codeLabel.SetBinding(Label.TextProperty, "couponId");
        Grid.SetColumn(codeLabel, 1);
        grid.Children.Add(codeLabel);

        var statusLabel = new Label { FontSize = 13, FontFamily = "Metropolis-Regular" };
        statusLabel.SetBinding(Label.TextProperty, "status");
        statusLabel.SetBinding(Label.TextColorProperty, "statusColor");
        Grid.SetColumn(statusLabel, 1);
        Grid.SetRow(statusLabel, 1);
        grid.Children.Add(statusLabel);

        var pointsLabel = new Label { FontSize = 16, FontFamily = "Metropolis-SemiBold", VerticalOptions = LayoutOptions.Center };
        pointsLabel.SetBinding(Label.TextProperty, "points");
        Grid.SetColumn(pointsLabel, 2);
        Grid.SetRowSpan(pointsLabel, 2);
        grid.Children.Add(pointsLabel);

        // The image's BindingContext is the row's ClaimResult, which RemoveCouponResult_Tapped reads.
        var removeImage = new Image { Source = "icon_cross.svg", HeightRequest = 20, WidthRequest = 20, VerticalOptions = LayoutOptions.Center };
        var removeTap = new TapGestureRecognizer();
        removeTap.Tapped += RemoveCouponResult_Tapped;
        removeImage.GestureRecognizers.Add(removeTap);
        Grid.SetColumn(removeImage, 3);
        Grid.SetRowSpan(removeImage, 2);
        grid.Children.Add(removeImage);

        var border = new Border
        {
            Margin = new Thickness(10, 5),
            StrokeThickness = 1,
            StrokeShape = new RoundRectangle { CornerRadius = 8 },
            Content = grid
        };
        border.SetBinding(Border.StrokeProperty, "CouponBorderColor");
        border.SetBinding(VisualElement.BackgroundColorProperty, "CouponBgColor");

        return new ViewCell { View = border };
    }

    /// <summary>
    /// One code waiting to be submitted (Claim.CouponCode), with a cross that removes it.
    /// </summary>
    private ViewCell CreateCouponCodeCell()
    {
        var grid = new Grid
        {
            Padding = new Thickness(0, 5),
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Auto }
            }
        };

        var codeLabel = new Label { FontSize = 16, FontFamily = "Metropolis-SemiBold", VerticalOptions = LayoutOptions.Center };
        codeLabel.SetBinding(Label.TextProperty, "Coupon");
        grid.Children.Add(codeLabel);

        // The image's BindingContext is the row's CouponCode, which RemoveCoupon_Tapped reads.
        var removeImage = new Image { Source = "icon_cross.svg", HeightRequest = 20, WidthRequest = 20, VerticalOptions = LayoutOptions.Center };
        var removeTap = new TapGestureRecognizer();
        removeTap.Tapped += RemoveCoupon_Tapped;
        removeImage.GestureRecognizers.Add(removeTap);
        Grid.SetColumn(removeImage, 1);
        grid.Children.Add(removeImage);

        return new ViewCell { View = grid };
    }
}
