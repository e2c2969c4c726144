/*
 * Builds in code the list cell for one invoice history entry. The cell has a gray separator line,
 * then a header with the invoice number and value, then the product name, quantity, a status
 * button and action icons. Colors and styles come from FindResource, which checks the page's
 * resources before the application's. Every shown value is a binding to the cell's binding
 * context, so the cell holds no data and shows whatever item the list assigns to it. Taps on the
 * challenge and resubmit icons go to the page's Challenge_Tapped and Resubmit_Tapped handlers.
 */
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Sentry;

namespace ALNERIO.Achievo.Views
{
    public partial class InvoiceHistoryContentPage : ReactiveUI.Maui.ReactiveContentPage<InvoiceHistoryContentPageModel>
    {
        /// <summary>
        /// Looks the key up in the page's own dictionary first, so a page entry shadows an
        /// application entry with the same key. It returns null when neither dictionary has the
        /// key.
        /// </summary>
        private object FindResource(string key)
        {
            if (Resources != null && Resources.TryGetValue(key, out var value))
                return value;
            // Reached only when the page has no entry for the key. It reuses the same out
            // variable.
            if (Application.Current?.Resources != null && Application.Current.Resources.TryGetValue(key, out value))
                return value;
            // Callers cast this result with (Color) or (Style). A cast of null to a reference type
            // gives null, so a missing key sets the property to null instead of throwing at the
            // cast.
            return null;
        }

        /// <summary>
        /// Each call builds a new, separate view tree. Cells share nothing except the resource
        /// values that FindResource returns.
        /// </summary>
        private ViewCell CreateInvoiceHistoryCell()
        {
            var cell = new ViewCell();

            // The outer grid stacks the 1-unit separator in row 0 above the content in row 1.
            var outerGrid = new Grid();
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            outerGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var separator = new BoxView
            {
                Color = Color.FromArgb("#ABABAB"),
                HeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetRow(separator, 0);
            outerGrid.Children.Add(separator);

            // The header and the detail grids each span both columns. The star/auto split only
            // applies inside those children's own grids.
            var contentGrid = new Grid();
            Grid.SetRow(contentGrid, 1);
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            contentGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            contentGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var headerGrid = new Grid();
            Grid.SetRow(headerGrid, 0);
            Grid.SetColumn(headerGrid, 0);
            Grid.SetColumnSpan(headerGrid, 2);
            // The star column gives the invoice number all the width left after the auto-sized
            // value label in column 1.
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            headerGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var invoiceNoLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = (Color)FindResource("colorDarkGray_2"),
                FontSize = 18,
                FontFamily = "Metropolis-Bold"
            };
            Grid.SetColumn(invoiceNoLabel, 0);
            // Binding paths are plain strings matched against the binding context's property
            // names, case included. Note that "DisplayInvoiceNo" and "valueInCurrency" use
            // different casing styles.
            invoiceNoLabel.SetBinding(Label.TextProperty, "DisplayInvoiceNo");
            headerGrid.Children.Add(invoiceNoLabel);

            var valueLabel = new Label
            {
                TextColor = (Color)FindResource("colorDarkGray_2"),
                FontSize = 15,
                FontFamily = "Metropolis-Bold",
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            Grid.SetColumn(valueLabel, 1);
            valueLabel.SetBinding(Label.TextProperty, "valueInCurrency");
            // The value text is shown only while the item's IsValueEnabled is true.
            valueLabel.SetBinding(VisualElement.IsVisibleProperty, "IsValueEnabled");
            headerGrid.Children.Add(valueLabel);

            contentGrid.Children.Add(headerGrid);

            var detailGrid = new Grid { RowSpacing = 0 };
            Grid.SetRow(detailGrid, 1);
            Grid.SetColumn(detailGrid, 0);
            Grid.SetColumnSpan(detailGrid, 2);
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // Row 1 has a fixed height of 20, set aside for the quantity line, between the
            // auto-sized product row and action row.
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(20) });
            detailGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            var productLabel = new Label
            {
                TextColor = (Color)FindResource("colorDarkGray_2"),
                FontSize = 15,
                FontFamily = "Metropolis-SemiBold"
            };
            Grid.SetRow(productLabel, 0);
            productLabel.SetBinding(Label.TextProperty, "ProductName");
            detailGrid.Children.Add(productLabel);

            var quantityGrid = new Grid
            {
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                RowSpacing = 0
            };
            Grid.SetRow(quantityGrid, 1);
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            quantityGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });

            var quantityCaptionLabel = new Label
            {
                Text = "Qty: ",
                Style = (Style)FindResource("labelForSalesTotalCount"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(quantityCaptionLabel, 0);
            // The caption and the number bind to the same IsQuantityEnabled flag, so "Qty: " and
            // its value show or hide together.
            quantityCaptionLabel.SetBinding(VisualElement.IsVisibleProperty, "IsQuantityEnabled");
            quantityGrid.Children.Add(quantityCaptionLabel);

            var quantityLabel = new Label
            {
                Style = (Style)FindResource("labelForSalesTotalCount"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.Center
            };
            Grid.SetColumn(quantityLabel, 1);
            quantityLabel.SetBinding(Label.TextProperty, "quantity");
            quantityLabel.SetBinding(VisualElement.IsVisibleProperty, "IsQuantityEnabled");
            quantityGrid.Children.Add(quantityLabel);

            detailGrid.Children.Add(quantityGrid);

            // The status button gets its style from the "statusButton" resource. Its image,
            // border, background, text color and text are all bound to the item further down.
            var statusButton = new Button
            {
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                BorderWidth = 1,
                FontSize = 10,
                FontFamily = "Metropolis-Bold",
                Style = (Style)FindResource("statusButton")
            };
            // The detail grid has one column, so the button spans the product and quantity rows
            // and sits at the right end, beside both of them.
            Grid.SetRow(statusButton, 0);
            Grid.SetRowSpan(statusButton, 2);
            statusButton.SetBinding(Button.ImageSourceProperty, "StatusImg");
            statusButton.SetBinding(Button.BorderColorProperty, "ButtonBorderColor");
            statusButton.SetBinding(VisualElement.BackgroundColorProperty, "FrameBgcolor");
            statusButton.SetBinding(Button.TextColorProperty, "StatusTextColor");
            statusButton.SetBinding(Button.TextProperty, "status");
            detailGrid.Children.Add(statusButton);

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
            // Row 2 holds four views on top of each other. The view-more label is start-aligned on
            // the left, and the two 25-wide icons are end-aligned on the right.
            Grid.SetRow(viewMoreLabel, 2);
            Grid.SetRowSpan(viewMoreLabel, 2);
            // ClassId holds the item's invoiceId, so the label element itself identifies which
            // invoice it belongs to.
            viewMoreLabel.SetBinding(Element.ClassIdProperty, "invoiceId");
            detailGrid.Children.Add(viewMoreLabel);

            var challengeImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 50, 0),
                HorizontalOptions = LayoutOptions.End,
                Source = ImageSource.FromFile("challenge.png"),
                HeightRequest = 25,
                WidthRequest = 25
            };
            Grid.SetRow(challengeImage, 2);
            Grid.SetRowSpan(challengeImage, 2);
            // ClassId carries the item's combineProductId, so the sender of a tap identifies the
            // row that was tapped.
            challengeImage.SetBinding(Element.ClassIdProperty, "combineProductId");
            challengeImage.SetBinding(VisualElement.IsVisibleProperty, "isChallengeActionEnabled");
            var challengeTap = new TapGestureRecognizer();
            // Each cell gets its own recognizer, wired to the page's shared Challenge_Tapped
            // handler.
            challengeTap.Tapped += Challenge_Tapped;
            challengeImage.GestureRecognizers.Add(challengeTap);
            detailGrid.Children.Add(challengeImage);

            var resubmitImage = new Image
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(0, 0, 20, 0),
                HorizontalOptions = LayoutOptions.End,
                Source = ImageSource.FromFile("resubmit.png"),
                HeightRequest = 25,
                WidthRequest = 25
            };
            Grid.SetRow(resubmitImage, 2);
            Grid.SetRowSpan(resubmitImage, 2);
            resubmitImage.SetBinding(Element.ClassIdProperty, "combineProductId");
            resubmitImage.SetBinding(VisualElement.IsVisibleProperty, "isResubmitActionEnabled");
            var resubmitTap = new TapGestureRecognizer();
            // Wired like the challenge tap, but to Resubmit_Tapped. Both icons carry the same
            // combineProductId.
            resubmitTap.Tapped += Resubmit_Tapped;
            resubmitImage.GestureRecognizers.Add(resubmitTap);
            detailGrid.Children.Add(resubmitImage);

            // The button starts hidden and has no visibility binding. Unlike the icons, it has no
            // tap recognizer, but it still gets the invoiceId in ClassId.
            var viewMoreButton = new Button
            {
                IsVisible = false,
                ContentLayout = new Button.ButtonContentLayout(Button.ButtonContentLayout.ImagePosition.Left, 5),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                BorderWidth = 1,
                Text = "ViewMore",
                FontSize = 8,
                FontFamily = "Metropolis-Bold"
            };
            Grid.SetRow(viewMoreButton, 2);
            Grid.SetRowSpan(viewMoreButton, 2);
            viewMoreButton.SetBinding(Element.ClassIdProperty, "invoiceId");
            detailGrid.Children.Add(viewMoreButton);

            contentGrid.Children.Add(detailGrid);
            outerGrid.Children.Add(contentGrid);

            // The outer grid becomes the whole visual content of the cell.
            cell.View = outerGrid;
            return cell;
        }
    }
}
