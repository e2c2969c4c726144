using Microcharts.Maui;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace ALNERIO.Achievo.Views
{
    /// <summary>
    /// The named controls of the page and the loaders of its list templates. InitializeComponent
    /// (InvoiceHistoryPage.xaml.cs) builds and assigns every control and creates the loaders under
    /// these names. Each LoadDataTemplate call builds a new cell.
    /// </summary>
    public partial class InvoiceHistoryContentPage
    {
        private ImageButton Back;
        private Label lblInvoice;
        private TapGestureRecognizer Scan;
        private TapGestureRecognizer AddCoupon;
        private Image addcouponimg;
        private Label ClaimedInvoice;
        private Label claimedInvoice;
        private Picker comboBox;
        private Label year;
        private Switch swtchChart;
        private ChartView ChartviewBar;
        private Label Filter;
        private Label NoRecordLabel;
        private ListView invoiceHistoryListView;

        /// <summary>
        /// Group header: the claim day and its count (Claim.InvoiceHistoryList.dateTime, CountByDate).
        /// </summary>
        private sealed class GroupHeaderTemplateLoader
        {
            /// <summary>The template, the list and the layouts around it, innermost first, ending with the page.</summary>
            internal object[] parentValues;
            internal InvoiceHistoryContentPage root;

            internal object LoadDataTemplate()
            {
                var grid = new Grid
                {
                    BackgroundColor = Color.FromArgb("#EDEEF1"),
                    Padding = new Thickness(20, 10),
                    ColumnDefinitions =
                    {
                        new ColumnDefinition { Width = GridLength.Star },
                        new ColumnDefinition { Width = GridLength.Star }
                    }
                };

                var dateLabel = new Label { FontFamily = "Metropolis-Regular", HorizontalOptions = LayoutOptions.Start };
                dateLabel.SetBinding(Label.TextProperty, "dateTime");
                grid.Children.Add(dateLabel);

                var countLabel = new Label { FontFamily = "Metropolis-Regular", HorizontalOptions = LayoutOptions.End };
                countLabel.SetBinding(Label.TextProperty, "CountByDate");
                Grid.SetColumn(countLabel, 1);
                grid.Children.Add(countLabel);

                return new ViewCell { View = grid };
            }
        }

        /// <summary>
        /// One invoice (Claim.InvoiceHistory): a row per product of its ProductList, each drawn by
        /// CreateInvoiceHistoryCell, whose bindings are those of Claim.InvoiceProduct.
        /// </summary>
        private sealed class ItemTemplateLoader
        {
            /// <summary>The template, the list and the layouts around it, innermost first, ending with the page.</summary>
            internal object[] parentValues;
            internal InvoiceHistoryContentPage root;

            internal object LoadDataTemplate()
            {
                var products = new VerticalStackLayout { Padding = new Thickness(20, 0) };
                BindableLayout.SetItemTemplate(products, new DataTemplate(() =>
                {
                    // The row's view is taken out of its cell so that the layout can hold it.
                    var cell = root.CreateInvoiceHistoryCell();
                    var row = cell.View;
                    cell.View = null;
                    return row;
                }));
                products.SetBinding(BindableLayout.ItemsSourceProperty, "ProductList");
                return new ViewCell { View = products };
            }
        }
    }
}
