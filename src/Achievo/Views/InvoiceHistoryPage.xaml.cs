/*
 * Builds the invoice history page in code: header, summary with chart, filter row and a grouped
 * invoice list.
 */
using ALNERIO.Achievo.ViewModels;
using Microcharts.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ALNERIO.Achievo.Views
{
    public partial class InvoiceHistoryContentPage : ReactiveUI.Maui.ReactiveContentPage<InvoiceHistoryContentPageModel>
    {
        /// <summary>
        /// Resource keys are looked up on the page first and then in the application resources.
        /// </summary>
        private void InitializeComponent()
        {
            object StaticResource(string key)
            {
                if (Resources.TryGetValue(key, out var value))
                    return value;
                return Application.Current.Resources[key];
            }

            NavigationPage.SetHasNavigationBar(this, false);

            var rootGrid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Star)
                }
            };

            // Header
            var headerGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 20, 20, 12),
                BackgroundColor = Colors.Transparent,
                RowDefinitions = { new RowDefinition(GridLength.Auto) },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            Back = new ImageButton
            {
                Source = ImageSource.FromFile("icon_cross.svg"),
                HorizontalOptions = LayoutOptions.Start,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Colors.Transparent
            };
            headerGrid.Add(Back, 0, 0);

            lblInvoice = new Label
            {
                Text = "Invoice",
                Padding = new Thickness(10, 0, 0, 0),
                TextColor = (Color)StaticResource("colorDarkRed"),
                FontSize = 18,
                FontFamily = "Metropolis-Medium",
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start
            };
            headerGrid.Add(lblInvoice, 1, 0);

            Scan = new TapGestureRecognizer();
            var scanImage = new Image
            {
                Source = ImageSource.FromFile("ic_barcode_trans.png"),
                IsVisible = false,
                HeightRequest = 60,
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Colors.Transparent
            };
            scanImage.GestureRecognizers.Add(Scan);
            headerGrid.Add(scanImage, 1, 0);

            AddCoupon = new TapGestureRecognizer { NumberOfTapsRequired = 1 };
            AddCoupon.Tapped += AddCoupon_Tapped;
            addcouponimg = new Image
            {
                IsVisible = false,
                Source = ImageSource.FromFile("ic_add_trans.png"),
                HeightRequest = 60,
                WidthRequest = 60,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                BackgroundColor = Colors.Transparent
            };
            addcouponimg.GestureRecognizers.Add(AddCoupon);
            headerGrid.Add(addcouponimg, 2, 0);

            rootGrid.Add(headerGrid, 0, 0);

            // Summary and chart
            var summaryGrid = new Grid
            {
                BackgroundColor = Color.FromArgb("#FDE9D2"),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(15, 10),
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            ClaimedInvoice = new Label
            {
                Text = "Claimed Invoice",
                TextColor = (Color)StaticResource("colorBlack"),
                Style = (Style)StaticResource("labelSmallBlack")
            };
            summaryGrid.Add(ClaimedInvoice, 0, 0);

            claimedInvoice = new Label
            {
                Padding = new Thickness(0, 25, 0, 0),
                FontSize = 30,
                Style = (Style)StaticResource("labelLargeFontDarkGray")
            };
            summaryGrid.Add(claimedInvoice, 0, 0);

            comboBox = new Picker
            {
                WidthRequest = 90,
                HorizontalTextAlignment = TextAlignment.Center,
                HorizontalOptions = LayoutOptions.Center,
                BackgroundColor = Colors.Transparent,
                FontSize = 21,
                FontFamily = "Metropolis-SemiBold",
                TextColor = Colors.Black
            };
            comboBox.SelectedIndexChanged += comboBox_SelectedIndexChanged;
            var pickerLayout = new StackLayout
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 50,
                WidthRequest = 90
            };
            pickerLayout.Children.Add(comboBox);
            summaryGrid.Add(pickerLayout, 1, 0);

            year = new Label
            {
                IsVisible = false,
                HorizontalTextAlignment = TextAlignment.End,
                VerticalTextAlignment = TextAlignment.Center,
                Style = (Style)StaticResource("labelSmallFontPoints")
            };
            summaryGrid.Add(year, 1, 0);

            var dropDownTap = new TapGestureRecognizer();
            dropDownTap.Tapped += TapGestureRecognizer_Tapped;
            var dropDownImage = new Image
            {
                IsVisible = false,
                Source = ImageSource.FromFile("icon_down.png"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
                WidthRequest = 20
            };
            dropDownImage.GestureRecognizers.Add(dropDownTap);
            summaryGrid.Add(dropDownImage, 2, 0);

            var graphTap = new TapGestureRecognizer();
            graphTap.Tapped += TapGestureRecognizer_Tapped_1;
            var graphImage = new Image
            {
                Source = ImageSource.FromFile("Graphactive.svg"),
                HeightRequest = 50,
                WidthRequest = 50
            };
            graphImage.GestureRecognizers.Add(graphTap);
            summaryGrid.Add(graphImage, 3, 0);

            var valueLabel = new Label
            {
                Text = "Value",
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start
            };
            summaryGrid.Add(valueLabel, 0, 1);

            swtchChart = new Switch
            {
                IsToggled = false,
                OnColor = (Color)StaticResource("primaryColor"),
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(0, -10),
                VerticalOptions = LayoutOptions.Start
            };
            summaryGrid.Add(swtchChart, 1, 1);

            var quantityLabel = new Label
            {
                Text = "Qty",
                FontSize = 15,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Start,
                Margin = new Thickness(-30, 0),
                VerticalOptions = LayoutOptions.Start
            };
            summaryGrid.Add(quantityLabel, 2, 1);

            ChartviewBar = new ChartView
            {
                IsVisible = true,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HeightRequest = 150
            };
            summaryGrid.Add(ChartviewBar, 0, 3);
            Grid.SetColumnSpan(ChartviewBar, 4);

            rootGrid.Add(summaryGrid, 0, 1);

            // Filter
            var filterGrid = new Grid
            {
                Padding = new Thickness(0, 0, 10, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                RowDefinitions = { new RowDefinition(GridLength.Auto) },
                ColumnDefinitions =
                {
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(new GridLength(25))
                }
            };

            Filter = new Label
            {
                Text = "Apply Filters",
                Style = (Style)StaticResource("labelSmallBlack"),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.EndAndExpand
            };
            filterGrid.Add(Filter, 0, 0);

            var filterTap = new TapGestureRecognizer();
            filterTap.Tapped += Filter_Tapped;
            var filterImage = new Image
            {
                Source = ImageSource.FromFile("filter.png"),
                HorizontalOptions = LayoutOptions.Start,
                HeightRequest = 25,
                WidthRequest = 25
            };
            filterImage.GestureRecognizers.Add(filterTap);
            filterGrid.Add(filterImage, 1, 0);

            rootGrid.Add(filterGrid, 0, 2);

            NoRecordLabel = new Label
            {
                FontSize = 15,
                FontFamily = "Metropolis-Bold",
                VerticalTextAlignment = TextAlignment.Center,
                IsVisible = false,
                HorizontalTextAlignment = TextAlignment.Center,
                Text = "No Records found"
            };
            rootGrid.Add(NoRecordLabel, 0, 3);

            // Invoice list
            invoiceHistoryListView = new ListView
            {
                IsVisible = true,
                SelectionMode = ListViewSelectionMode.None,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HasUnevenRows = true,
                SeparatorVisibility = SeparatorVisibility.None,
                IsGroupingEnabled = true
            };

            var groupHeaderTemplate = new DataTemplate();
            var groupHeaderLoader = new GroupHeaderTemplateLoader
            {
                parentValues = new object[] { groupHeaderTemplate, invoiceHistoryListView, rootGrid, this },
                root = this
            };
            groupHeaderTemplate.LoadTemplate = groupHeaderLoader.LoadDataTemplate;
            invoiceHistoryListView.GroupHeaderTemplate = groupHeaderTemplate;

            var itemTemplate = new DataTemplate();
            var itemLoader = new ItemTemplateLoader
            {
                parentValues = new object[] { itemTemplate, invoiceHistoryListView, rootGrid, this },
                root = this
            };
            itemTemplate.LoadTemplate = itemLoader.LoadDataTemplate;
            invoiceHistoryListView.ItemTemplate = itemTemplate;

            rootGrid.Add(invoiceHistoryListView, 0, 4);

            Content = rootGrid;
        }
    }
}
