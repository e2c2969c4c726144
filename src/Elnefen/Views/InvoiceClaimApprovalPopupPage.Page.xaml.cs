using System.Windows.Input;
using Mopups.Services;
using Mopups.Pages;
using ALNERIO.Achievo.ViewModels;
using ALNERIO.Achievo.Models;
using Sentry;
namespace ALNERIO.Achievo.Views;

#if ELNEFEN_ORIGINAL
[XamlCompilation(XamlCompilationOptions.Compile)]
#endif

public partial class InvoiceClaimApprovalPopupPage : PopupPage
{
    string invoiceNumber = " ";
    string claimedBy = " ";
    string claimDate = " ";
    string status = " ";
    string approvalLinkID = " ";
    string approverID = " ";
    string id;
    string remarks;

    Frame approvalFrame;
    TapGestureRecognizer BackBtn;
    Label InvoiceNumber;
    Label InvoiceDate;
    ListView invoiceApprovalListView;
    Grid RemarksContainer;
    Label RemarksSection;
    Image profileBtn;
    Label TheClaimedUser;
    Label TheClaimedDate;
    Button Status;
    Grid RejectionContainer;
    Grid TheRejectReasonSection;
    Entry rejectReason;
    Grid ButtonView;
    Button ApproveBtn;
    Button RejectBtn;
    Grid SingleButtonView;
    Button ApproveBtnSingle;
    Button RejectBtnSingle;

#if ELNEFEN_ORIGINAL
    public ICommand Showcase = new Command(execute: (() =>
    {
        VirtualShowcase.Init();
        VirtualShowcase.Steps.Add(new ShowcaseStepConfig(section: VirtualShowcase.ShowcaseSection.INVOICECLAIMPOPUPPAGE, stepNo: 1, stepName: "STEP1", targetView: new Frame(),
            tipView: new ContentView
            {
                Content = new StackLayout()
                {
                    Children =
                    {
                        new Label
                        {
                            Text = "Invoice Claim status will be displayed here.",
                            FontSize = 22,
                            FontAttributes = FontAttributes.Bold,
                            TextColor = Colors.White,
                        }
                    }
                }
            },
            description: "Invoice Claim status will be displayed here.",
            type: 0));

        VirtualShowcase.Start();
    }), canExecute: (() => VirtualShowcase.State == Enums.ShowcaseState.NotStarted));
    public InvoiceClaimApprovalPopupPage(int invoiceLinkId, int userLinkId, int approverLinkId, string claimedUser,
    string claimedDate, string claimStatus, string remarks, string status)
    {
        InitializeComponent();
        HasSystemPadding = false;

        // This replaces the bottom-anchored animation set in InitializeComponent, so the popup
        // scales in and out from the center.
        Animation = new Mopups.Animations.ScaleAnimation
        {
            PositionIn = Mopups.Enums.MoveAnimationOptions.Center,
            PositionOut = Mopups.Enums.MoveAnimationOptions.Center,
            ScaleIn = 1.2,
            ScaleOut = 0.8,
            DurationIn = 400,
            DurationOut = 300,
            EasingIn = Easing.SinOut,
            EasingOut = Easing.SinIn,
            HasBackgroundAnimation = true
        };

        // Which action views show is decided by flags on the shared repository instance, read once
        // here; setting them after the page is built has no effect on this instance.
        ButtonView.IsVisible = InvoiceClaimRepository.Instance.localInvoiceClaimApprovalPopUp.Action;
        TheRejectReasonSection.IsVisible = InvoiceClaimRepository.Instance.localInvoiceClaimApprovalPopUp.Action;

        SingleButtonView.IsVisible = InvoiceClaimRepository.Instance.localInvoiceClaimApprovalPopUp.Download;

        id = Preferences.Get(Utility.USERIDKEY, String.Empty);

        // Only the claimant is null-checked here. A non-null claimant shown with a null date
        // leaves the date label empty.
        if (claimedUser == null)
        {
            TheClaimedUser.Text = " ";
            TheClaimedDate.Text = " ";
        }
        else
        {
            TheClaimedUser.Text = claimedUser;
            TheClaimedDate.Text = claimedDate;
        }
        RemarksSection.Text = remarks?.ToUpper();
        Status.Text = status?.ToUpper();

        // Clear runs on the list the repository held before the reassignment below, so any other
        // holder of that list instance sees it emptied.
        InvoiceClaimRepository.Instance.LibraryClaimInformationList.Clear();

        // From here on the page and the repository share one list instance, the local list, not a
        // copy.
        InvoiceClaimRepository.Instance.LibraryClaimInformationList = InvoiceClaimRepository.Instance.localLibraryClaimInformationList;

        try
        {
            if (InvoiceClaimRepository.Instance.LibraryClaimInformationList.Count > 0)
            {               
                invoiceApprovalListView.ItemsSource = InvoiceClaimRepository.Instance.LibraryClaimInformationList;

                // Invoice number, claimant, status, date and remarks are all taken from the first
                // claim line. Later lines only appear in the list view.
                invoiceNumber = InvoiceClaimRepository.Instance.LibraryClaimInformationList.Count > 0 ? InvoiceClaimRepository.Instance.LibraryClaimInformationList[0].InvoiceNo : "";
                this.InvoiceNumber.Text = "" + invoiceNumber;
                claimedBy = InvoiceClaimRepository.Instance.LibraryClaimInformationList.Count > 0 ? InvoiceClaimRepository.Instance.LibraryClaimInformationList[0].InvoiceClaimedByUserNM : "";
                this.status = InvoiceClaimRepository.Instance.LibraryClaimInformationList.Count > 0 ? InvoiceClaimRepository.Instance.LibraryClaimInformationList[0].Status : "";
                claimDate = InvoiceClaimRepository.Instance.LibraryClaimInformationList.Count > 0 ? InvoiceClaimRepository.Instance.LibraryClaimInformationList[0].ClaimedOn : "";
                this.InvoiceDate.Text = "" + Utility.DateTimeToShortDateTimeFormat(claimDate);
                // This overwrites the remarks field, so an approve or reject sends the stored
                // remarks unless the approver finishes the reject-reason entry afterwards.
                this.remarks = InvoiceClaimRepository.Instance.LibraryClaimInformationList.Count > 0 ? InvoiceClaimRepository.Instance.LibraryClaimInformationList[0].Remarks : "";
                // PopUp passes no details: the labels it left blank are filled from the loaded line.
                if (claimedUser == null)
                {
                    TheClaimedUser.Text = claimedBy;
                    TheClaimedDate.Text = claimDate;
                }
                RemarksSection.Text = (remarks ?? this.remarks)?.ToUpper();
                Status.Text = (status ?? this.status)?.ToUpper();
            }
        }
        catch (Exception e)
        {
            Console.Write(e.StackTrace);
        }     

    }
#endif

#if ELNEFEN_ORIGINAL
    /// <summary>
    /// Approve handler. Both approve buttons share it, and the loader call disables every action
    /// button so a second tap cannot send another save while one is running.
    /// </summary>
    private async void Button_Clicked(object sender, EventArgs e)
    {
        try
        {
            // The fields start as a single space and keep it when no claim lines were loaded, so
            // this branch means there is no claim to save. It hides this page and reloads the
            // pending-approval list instead.
            if ((claimedBy == " ") && status == " ")
            {
                IsVisible = false;
                await LibraryInvoiceApprovalPopUpPage.PopUp();

                await InvoiceClaimRepository.Instance.GetLibraryPendingApprovalListService(id, Config.VERSIONCODE);
            }
            else
            {
                loader(true);

                // The final argument is the action code: "A" here and "R" in the reject handler. A
                // result containing "SUCCESS" counts as saved, and any other text is shown to the
                // user as it is.
                var invoiceClaimResult = await new InvoiceClaimRepository().SaveInvoiceClaimService(invoiceNumber, claimedBy, claimDate, status, remarks, approvalLinkID, approverID, "A");

                if (invoiceClaimResult.Contains("SUCCESS"))
                {
                    await MopupService.Instance.PopAsync();

                    await LibraryInvoicePopUpPage.PopUp();
                }
                else
                {
                    await App.Current.MainPage.DisplayAlert("Alert", invoiceClaimResult, "OK");
                }

                loader(false);

            }
        }
        catch (Exception ex)
        {
            loader(false);
            SentrySdk.CaptureMessage($"Approve InvoiceClaim Fail Approval | Mopup");
            SentrySdk.CaptureException(ex);
            await App.Current.MainPage.DisplayAlert("Alert", $"{ex.Message.ToString()}|Something went wrong while processing approval", "OK");
        }
    }

    private async void Button_Clicked_1(object sender, EventArgs e)
    {
        try
        {
            if (claimedBy == " " && status == " ")
            {
                IsVisible = false;

                await LibraryInvoiceApprovalPopUpPage.PopUp();

                await InvoiceClaimRepository.Instance.GetLibraryPendingApprovalListService(id, Config.VERSIONCODE);
                
            }
            else
            {
                loader(true);

                // Rejecting requires remarks. When none are set, the first child of the reason
                // section (its title label) slides sideways and nothing is sent.
                if (remarks != null)
                {
                    var invoiceClaimResult = await new InvoiceClaimRepository().SaveInvoiceClaimService(invoiceNumber, claimedBy, claimDate, status, remarks, approvalLinkID, approverID, "R");
                    if (invoiceClaimResult.Contains("SUCCESS"))
                    {
                        await MopupService.Instance.PopAsync();
                        await LibraryInvoicePopUpPage.PopUp();
                    }
                    else
                    {
                        await App.Current.MainPage.DisplayAlert("Alert", invoiceClaimResult, "OK");
                    }

                    loader(false);
                }
                else
                {
                    loader(false);
                    ((VisualElement)TheRejectReasonSection.Children[0]).TranslateTo(50, 0, 100, Easing.BounceIn);
                }

            }

        }
        catch (Exception ex)
        {
            loader(false);
            SentrySdk.CaptureMessage($"Approve InvoiceClaim Fail Rejection | Mopup page");
            SentrySdk.CaptureException(ex);
            await App.Current.MainPage.DisplayAlert("Alert", "Something went wrong while processing rejection", "OK");
        }
    }
#endif


    /// <summary>
    /// Passing true disables all four action buttons, and false enables them again, whichever
    /// button row is currently visible.
    /// </summary>
    private void loader(bool load)
    {
        if (load)
        {
            ApproveBtn.IsEnabled = false;
            RejectBtn.IsEnabled = false;
            ApproveBtnSingle.IsEnabled = false;
            RejectBtnSingle.IsEnabled = false;
        }
        else
        {
            ApproveBtn.IsEnabled = true;
            RejectBtn.IsEnabled = true;
            ApproveBtnSingle.IsEnabled = true;
            RejectBtnSingle.IsEnabled = true;
        }
    }

#if ELNEFEN_ORIGINAL
    /// <summary>
    /// Closing pops this page and then reopens the invoice list popup, passing false.
    /// </summary>
    private async void BackBtn_Tapped(object? sender, TappedEventArgs e)
    {
        await MopupService.Instance.PopAsync();

        await LibraryInvoicePopUpPage.PopUp(false);
    }
#endif

#if ELNEFEN_ORIGINAL
    /// <summary>
    /// Remarks change only when the entry's Completed event fires, which is when the user submits
    /// it from the keyboard. Text typed without submitting is never sent.
    /// </summary>
    private void RejectReason_Completed(object? sender, EventArgs e)
    {
        try
        {
            remarks = rejectReason.Text;
        }
        catch (Exception ex)
        {

        }
        
    }

    /// <summary>
    /// Opens the page with placeholder ids and null claim details. The header and claim fields are
    /// then filled from the first line of the repository's local list.
    /// </summary>
    public async static Task PopUp()
    {
        await MopupService.Instance.PushAsync(new InvoiceClaimApprovalPopupPage(1, 1, 1, null, null, null, null, null));
    }

    /// <summary>
    /// The report view reads the invoice kind and number from preferences, so both values have to
    /// be stored before the view is shown.
    /// </summary>
    private async void TapGestureRecognizer_Tapped_1(object? sender, TappedEventArgs e)
    {
        Preferences.Set("ReportPrint_IsLibraryInvoice", true);

        Preferences.Set("ReportPrint_LibraryInvoiceNo", invoiceNumber);

        await ((App)Application.Current).ShowReportPrintView();

    }
#endif

    private static object FindStaticResource(string key) => Application.Current.Resources[key];

    /// <summary>
    /// Each button gets its style from the application resources by key, so a missing key makes the
    /// cast fail while the page is being built.
    /// </summary>
    private static Button CreateActionButton(string styleKey, string text, EventHandler clicked)
    {
        var button = new Button
        {
            Style = (Style)FindStaticResource(styleKey),
            Text = text,
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(10, 0, 10, 0)
        };
        button.Clicked += clicked;
        return button;
    }

    /// <summary>
    /// Item template of the claim lines (InvoiceProduct rows): the product name, then the quantity
    /// on the left and the value on the right, each shown only while its field is enabled.
    /// </summary>
    private static ViewCell LoadDataTemplate()
    {
        Label CreateLineLabel(string text, string path, string visiblePath)
        {
            var label = new Label { Text = text, TextColor = Color.FromArgb("#113264"), FontSize = 13 };
            if (path != null)
                label.SetBinding(Label.TextProperty, path);
            label.SetBinding(VisualElement.IsVisibleProperty, visiblePath);
            return label;
        }
        var productName = new Label { FontAttributes = FontAttributes.Bold, TextColor = Color.FromArgb("#113264"), FontSize = 17 };
        productName.SetBinding(Label.TextProperty, "ProductName");
        var quantityGrid = new Grid { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Start, ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Auto) } };
        quantityGrid.Add(CreateLineLabel("Qty:", null, "IsQuantityEnabled"), 0, 0);
        quantityGrid.Add(CreateLineLabel(null, "quantity", "IsQuantityEnabled"), 1, 0);
        var valueGrid = new Grid { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.EndAndExpand, ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) } };
        valueGrid.Add(CreateLineLabel("Value:", null, "IsValueEnabled"), 0, 0);
        valueGrid.Add(CreateLineLabel(null, "valueInCurrency", "IsValueEnabled"), 1, 0);
        var linesGrid = new Grid { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.FillAndExpand, ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) } };
        linesGrid.Add(quantityGrid, 0, 0);
        linesGrid.Add(valueGrid, 3, 0);
        Grid.SetColumnSpan(valueGrid, 2);
        var itemGrid = new Grid { VerticalOptions = LayoutOptions.CenterAndExpand, HorizontalOptions = LayoutOptions.Fill, RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }, ColumnDefinitions = { new ColumnDefinition(GridLength.Auto), new ColumnDefinition(GridLength.Star) } };
        itemGrid.Add(productName, 0, 0);
        itemGrid.Add(linesGrid, 0, 1);
        Grid.SetColumnSpan(linesGrid, 2);
        return new ViewCell
        {
            View = new Frame { VerticalOptions = LayoutOptions.Start, HorizontalOptions = LayoutOptions.Fill, BorderColor = Colors.LightGray, BackgroundColor = (Color)FindStaticResource("colorPale"), CornerRadius = 5, HasShadow = false, Margin = new Thickness(0, 0, 0, 10), Content = itemGrid }
        };
    }

    private void InitializeComponent()
    {
        HasSystemPadding = false;
        BackgroundColor = Color.FromArgb("#80000000");
        HasKeyboardOffset = false;
        Animation = new Mopups.Animations.ScaleAnimation
        {
            PositionIn = Mopups.Enums.MoveAnimationOptions.Bottom,
            PositionOut = Mopups.Enums.MoveAnimationOptions.Bottom,
            ScaleIn = 1.2,
            ScaleOut = 0.8,
            DurationIn = 400,
            DurationOut = 300,
            EasingIn = Easing.SinOut,
            EasingOut = Easing.SinIn,
            HasBackgroundAnimation = true
        };

        // Header: close button, invoice number and date
        var closeImage = new Image
        {
            Source = ImageSource.FromFile("icon_cross.svg"),
            WidthRequest = 40,
            HeightRequest = 40,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = Colors.Transparent
        };
        BackBtn = new TapGestureRecognizer();
        BackBtn.Tapped += BackBtn_Tapped;
        closeImage.GestureRecognizers.Add(BackBtn);

        InvoiceNumber = new Label
        {
            TextColor = Color.FromArgb("#113564"),
            FontSize = 20,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        InvoiceDate = new Label
        {
            TextColor = Color.FromArgb("#4D84B2"),
            FontSize = 13,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        var invoiceHeader = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(6, 0, 6, 0),
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        invoiceHeader.Add(InvoiceNumber, 0, 0);
        invoiceHeader.Add(InvoiceDate, 0, 1);

        var headerGrid = new Grid
        {
            Margin = new Thickness(0, 0, 0, 10),
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            ColumnDefinitions = { new ColumnDefinition(new GridLength(35)), new ColumnDefinition(GridLength.Star) }
        };
        headerGrid.Add(closeImage, 0, 0);
        headerGrid.Add(invoiceHeader, 1, 0);

        var headerSeparator = new BoxView
        {
            BackgroundColor = Colors.DarkGray,
            HeightRequest = 1,
            WidthRequest = 0,
            HorizontalOptions = LayoutOptions.FillAndExpand
        };

        // Claim lines
        invoiceApprovalListView = new ListView
        {
            SeparatorVisibility = SeparatorVisibility.None,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalScrollBarVisibility = ScrollBarVisibility.Never,
            VerticalOptions = LayoutOptions.Fill,
            HasUnevenRows = true,
            ItemTemplate = new DataTemplate(LoadDataTemplate)
        };
        var listContainer = new Grid
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Fill,
            RowDefinitions = { new RowDefinition(GridLength.Auto) }
        };
        listContainer.Add(invoiceApprovalListView, 0, 0);

        // Remarks and download
        var remarksTitle = new Label
        {
            Text = "Remarks:",
            FontSize = 14,
            FontFamily = "Metropolis-SemiBold"
        };
        RemarksSection = new Label
        {
            FontSize = 15,
            FontFamily = "Metropolis-Regular",
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.FillAndExpand
        };
        Grid.SetRow(RemarksSection, 1);
        var remarksBorder = new Border
        {
            HeightRequest = 50,
            WidthRequest = 150,
            Content = new ScrollView { Content = RemarksSection }
        };
        RemarksContainer = new Grid
        {
            IsVisible = true,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.Start,
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        RemarksContainer.Add(remarksTitle, 0, 0);
        RemarksContainer.Add(remarksBorder, 0, 1);

        var downloadImage = new Image
        {
            Source = ImageSource.FromFile("downloadnew.png"),
            WidthRequest = 35,
            HeightRequest = 35,
            HorizontalOptions = LayoutOptions.CenterAndExpand,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = Colors.Transparent
        };
        var downloadTap = new TapGestureRecognizer();
        downloadTap.Tapped += TapGestureRecognizer_Tapped_1;
        downloadImage.GestureRecognizers.Add(downloadTap);
        var downloadLabel = new Label
        {
            Text = "Download Invoice",
            FontFamily = "Metropolis-Regular"
        };
        var downloadGrid = new Grid
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.EndAndExpand,
            Margin = new Thickness(0, -10, 0, 0),
            RowDefinitions = { new RowDefinition(new GridLength(35)), new RowDefinition(GridLength.Auto) }
        };
        downloadGrid.Add(downloadImage, 0, 0);
        downloadGrid.Add(downloadLabel, 0, 1);

        var remarksRow = new Grid
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, 10, 0, 10),
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Auto) }
        };
        remarksRow.Add(RemarksContainer, 0, 0);
        remarksRow.Add(downloadGrid, 1, 0);

        var detailsSeparator = new BoxView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.DarkGray,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 1
        };

        // Claimant
        var claimedByTitle = new Label
        {
            Text = "Claimed By",
            FontFamily = "Metropolis-SemiBold",
            Margin = new Thickness(0, 0, 0, 6)
        };
        profileBtn = new Image
        {
            WidthRequest = 50,
            HeightRequest = 50,
            HorizontalOptions = LayoutOptions.Start,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            BackgroundColor = Colors.Transparent
        };
        TheClaimedUser = new Label
        {
            FontSize = 16,
            FontAttributes = FontAttributes.Bold,
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        TheClaimedUser.SetAppThemeColor(Label.TextColorProperty, (Color)FindStaticResource("colorBlack"), (Color)FindStaticResource("colorWhite"));
        TheClaimedDate = new Label
        {
            TextColor = (Color)FindStaticResource("colorLightGray_2"),
            FontSize = 13,
            FontFamily = "Metropolis-SemiBold",
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.StartAndExpand
        };
        Status = new Button
        {
            HorizontalOptions = LayoutOptions.EndAndExpand,
            VerticalOptions = LayoutOptions.EndAndExpand,
            Style = (Style)FindStaticResource("statusButton"),
            CornerRadius = 20,
            HeightRequest = 30,
            Padding = new Thickness(8),
            FontSize = 12
        };
        var claimantDetails = new Grid
        {
            VerticalOptions = LayoutOptions.CenterAndExpand,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Margin = new Thickness(10, 8, 10, 8),
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        claimantDetails.Add(TheClaimedUser, 0, 0);
        claimantDetails.Add(TheClaimedDate, 0, 1);
        claimantDetails.Add(Status);

        var claimantRow = new Grid
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Fill,
            ColumnDefinitions = { new ColumnDefinition(new GridLength(50)), new ColumnDefinition(GridLength.Star) }
        };
        claimantRow.Add(profileBtn, 0, 0);
        claimantRow.Add(claimantDetails, 1, 0);

        var claimedBySection = new Grid
        {
            Margin = new Thickness(0),
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Padding = new Thickness(0),
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        claimedBySection.Add(claimedByTitle, 0, 0);
        claimedBySection.Add(claimantRow, 0, 1);

        var detailsGrid = new Grid
        {
            VerticalOptions = LayoutOptions.StartAndExpand,
            HorizontalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, 10, 0, 0),
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(new GridLength(20)),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        detailsGrid.Add(listContainer, 0, 0);
        detailsGrid.Add(remarksRow, 0, 1);
        detailsGrid.Add(detailsSeparator, 0, 2);
        detailsGrid.Add(claimedBySection, 0, 3);

        // Rejection reason and actions
        var rejectionSeparator = new BoxView
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            BackgroundColor = Colors.DarkGray,
            VerticalOptions = LayoutOptions.Start,
            HeightRequest = 1,
            Margin = new Thickness(0, 0, 0, 5)
        };
        var rejectReasonTitle = new Label { Text = "Remarks (*-Mandatory if Rejected)" };
        rejectReason = new Entry
        {
            Placeholder = "Remarks",
            TextTransform = TextTransform.None
        };
        rejectReason.Completed += RejectReason_Completed;
        TheRejectReasonSection = new Grid
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.Fill,
            Padding = new Thickness(0, 10, 0, 0),
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        TheRejectReasonSection.Add(rejectReasonTitle, 0, 0);
        TheRejectReasonSection.Add(rejectReason, 0, 1);

        ApproveBtn = CreateActionButton("DisableApproveButton", "Approve", Button_Clicked);
        RejectBtn = CreateActionButton("DisableRejectButton", "Reject", Button_Clicked_1);
        ButtonView = new Grid
        {
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }
        };
        ButtonView.Add(ApproveBtn, 0, 0);
        ButtonView.Add(RejectBtn, 1, 0);

        ApproveBtnSingle = CreateActionButton("DisableApproveButton", "Approve", Button_Clicked);
        RejectBtnSingle = CreateActionButton("DisableRejectButton", "Reject", Button_Clicked_1);
        SingleButtonView = new Grid
        {
            VerticalOptions = LayoutOptions.End,
            HorizontalOptions = LayoutOptions.Fill,
            ColumnDefinitions = { new ColumnDefinition(GridLength.Star), new ColumnDefinition(GridLength.Star) }
        };
        SingleButtonView.Add(ApproveBtnSingle, 0, 0);
        SingleButtonView.Add(RejectBtnSingle, 1, 0);

        RejectionContainer = new Grid
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        RejectionContainer.Add(rejectionSeparator, 0, 0);
        RejectionContainer.Add(TheRejectReasonSection, 0, 0);
        RejectionContainer.Add(ButtonView, 0, 1);
        RejectionContainer.Add(SingleButtonView, 0, 1);

        var contentGrid = new Grid
        {
            VerticalOptions = LayoutOptions.Start,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions =
            {
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)
            }
        };
        contentGrid.Add(headerGrid, 0, 0);
        contentGrid.Add(headerSeparator, 0, 1);
        contentGrid.Add(detailsGrid, 0, 2);
        contentGrid.Add(RejectionContainer, 0, 3);

        var outerGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.FillAndExpand,
            RowDefinitions = { new RowDefinition(GridLength.Auto), new RowDefinition(GridLength.Auto) }
        };
        outerGrid.Add(contentGrid, 0, 0);

        approvalFrame = new Frame
        {
            HasShadow = false,
            HorizontalOptions = LayoutOptions.FillAndExpand,
            VerticalOptions = LayoutOptions.EndAndExpand,
            CornerRadius = 8,
            Content = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children = { outerGrid }
            }
        };

        Content = approvalFrame;
    }
}
