namespace ALNERIO.Achievo.Views;

using Acr.UserDialogs;
using Microsoft.Maui.Controls.Xaml;
using ReactiveUI.Maui;
using ALNERIO.Achievo.ViewModels;

#if ELNEFEN_ORIGINAL
[XamlCompilation(XamlCompilationOptions.Compile)]
#endif
public partial class InvoiceApprovalContentPage : ReactiveContentPage<InvoiceApprovalContentPageViewModel>
{
#if ELNEFEN_ORIGINAL
    public InvoiceApprovalContentPage()
    {
        this.InitializeComponent();
    }

    private void CheckBox_CheckedChanged(object sender, CheckedChangedEventArgs e)
    {
        // The sender is passed on so the view model can read the checkbox's own state and its
        // ClassId, which is bound to checkBoxId.
        ViewModel.CheckBoxCheckedChanged(sender);
    }

    private void ViewSumTap_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // ClassId carries the row's invoice id. It must be copied to the view model before the
            // call below, which reads it.
            ViewModel.GetInvoiceId = ((Element)sender).ClassId;
            ViewModel.ViewToListTap();
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex);
            UserDialogs.Instance.Alert(Translate("INVOICESMSGANEFA16"), "Error");
        }
    }

    private void ViewMoreMultiple_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            // The label's ClassId is bound to the item's invoiceId, so the sender identifies which
            // invoice's details to open. It must be set before ViewMoreSingle runs.
            ViewModel.GetInvoiceId = ((Element)sender).ClassId;
            ViewModel.ViewMoreSingle();
        }
        catch (Exception ex)
        {
            Crashes.TrackError(ex);
            UserDialogs.Instance.Alert(Translate("INVOICESMSGANEFA16"), "Error");
        }
    }
#endif

    /// <summary>
    /// Page resources take precedence over application resources. A key found in neither yields
    /// null, and so does a value of the wrong type after the casts below.
    /// </summary>
    private object FindResource(string key)
    {
        if (Resources.TryGetValue(key, out var value))
        {
            return value;
        }

        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }

        return null;
    }

    private DataTemplate CreateInvoiceItemTemplate()
    {
        // The factory runs once for each cell, so every row gets its own controls and event
        // subscriptions.
        return new DataTemplate(() =>
        {
            var itemGrid = new Grid
            {
                RowSpacing = 2,
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star },
                    new ColumnDefinition { Width = GridLength.Star }
                }
            };

            var separator = new BoxView
            {
                BackgroundColor = Color.FromArgb("#ABABAB"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 0.75
            };
            // Row 0 holds only the separator, spanning all four columns above the entry.
            Grid.SetRow(separator, 0);
            Grid.SetColumn(separator, 0);
            Grid.SetColumnSpan(separator, 4);
            itemGrid.Children.Add(separator);

            var productNameLabel = new Label
            {
                FontSize = 15,
                FontFamily = "Metropolis-Regular",
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand
            };
            Grid.SetRow(productNameLabel, 1);
            // The product name takes columns 0–1 and the status badge takes columns 2–3.
            Grid.SetColumn(productNameLabel, 0);
            Grid.SetColumnSpan(productNameLabel, 2);
            productNameLabel.SetBinding(Label.TextProperty, "ProductName");
            productNameLabel.SetAppThemeColor(
                Label.TextColorProperty,
                FindResource("colorLightGraySMSInfo") as Color,
                FindResource("colorWhite") as Color);
            itemGrid.Children.Add(productNameLabel);

            var statusGrid = new Grid
            {
                Margin = new Thickness(0, 10, 0, 0),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetRow(statusGrid, 1);
            Grid.SetColumn(statusGrid, 2);
            Grid.SetColumnSpan(statusGrid, 2);

            var statusButton = new Button
            {
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 120,
                BorderWidth = 1,
                FontSize = 8,
                FontFamily = "Metropolis-Bold"
            };
            statusButton.SetBinding(Button.ImageSourceProperty, "StatusImg");
            statusButton.SetBinding(Button.BorderColorProperty, "ButtonBorderColor");
            statusButton.SetBinding(VisualElement.BackgroundColorProperty, "FrameBgColor");
            statusButton.SetBinding(Button.TextColorProperty, "StatusTextColor");
            statusButton.SetBinding(Button.TextProperty, "status");
            // Values set directly or bound on the button take precedence over setters in this
            // style.
            statusButton.Style = FindResource("statusButton") as Style;
            statusGrid.Children.Add(statusButton);
            itemGrid.Children.Add(statusGrid);

            var viewMoreLabel = new Label
            {
                Text = "view more...",
                TextDecorations = TextDecorations.Underline,
                TextColor = Color.FromArgb("#5C7AF7"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                FontSize = 11,
                FontFamily = "Metropolis-Bold"
            };
            // The view-more link and the checkbox share this cell. Their visibility comes from
            // different flags, ViewAllVisible and RejectContainerVisibles.
            Grid.SetRow(viewMoreLabel, 2);
            Grid.SetRowSpan(viewMoreLabel, 2);
            viewMoreLabel.SetBinding(VisualElement.IsVisibleProperty, "ViewAllVisible");
            viewMoreLabel.SetBinding(Element.ClassIdProperty, "invoiceId");
            var viewMoreTap = new TapGestureRecognizer();
            viewMoreTap.Tapped += ViewMoreMultiple_Tapped;
            viewMoreLabel.GestureRecognizers.Add(viewMoreTap);
            itemGrid.Children.Add(viewMoreLabel);

            var selectCheckBox = new CheckBox
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            Grid.SetRow(selectCheckBox, 2);
            Grid.SetRowSpan(selectCheckBox, 2);
            selectCheckBox.SetBinding(Element.ClassIdProperty, "checkBoxId");
            selectCheckBox.SetBinding(VisualElement.IsVisibleProperty, "RejectContainerVisibles");
            selectCheckBox.Color = FindResource("primaryColor") as Color;
            selectCheckBox.CheckedChanged += CheckBox_CheckedChanged;
            itemGrid.Children.Add(selectCheckBox);

            return new ViewCell { View = itemGrid };
        });
    }
}
