/*
 * Shows one threshold-based promotion. The constructor fills the static labels with text from the
 * selected culture, picks a header image and creates the view model from the promotion guid. Once
 * the page is activated, it binds the view model's picker data, counters, threshold rows and
 * points structure to the controls. The event handlers change only `ThresholdData`, showing or
 * hiding one row's tooltip at a time. Other handlers forward the product choice and the
 * points-table request to the view model, and the back button pops the page.
 */
using Acr.UserDialogs;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls;
using ReactiveUI;
using ReactiveUI.Maui;
using System;
using System.Linq;
using System.Reactive.Disposables;

namespace ALNERIO.Achievo.Views
{
    public partial class MyThresholdPage : ReactiveContentPage<MyThresholdPageViewModel>
    {
        /// <summary>
        /// `guid` is passed to the view model unchanged. When `selectedBgImage` is null, the
        /// bundled `contest_image_1.png` is shown instead.
        /// </summary>
        public MyThresholdPage(string guid, ImageSource selectedBgImage)
        {
            try
            {
                InitializeComponent();
                // The null-conditional means that when no culture translation is loaded, each of
                // these labels gets null text rather than throwing.
                GQManagerText.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans?.TextThresholdBasedPromotion;
                lblPointsEarned.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans?.TextPointsEarned;
                lblDaysLeft.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans?.DaysLeftTrans;
                lblSelectProduct.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans?.TextSelectProduct;
                lblPoinstStructure.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans?.TextPointsStructure;
                DescriptionText.Text = Constants.AppConstants.ApiUrl.SelectedCultureTrans?.TextDescription;
                if (selectedBgImage != null)
                {
                    ThresholdImage.Source = selectedBgImage;
                }
                else
                {
                    ThresholdImage.Source = "contest_image_1.png";
                }
                // The view model is assigned before `WhenActivated` so that every binding below
                // has a source when activation runs.
                ViewModel = new MyThresholdPageViewModel(guid);
                this.WhenActivated(disposable =>
                {
                    var TapGestureRecognizer = new TapGestureRecognizer();
                    TapGestureRecognizer.Tapped += GestureRecognizerTapped_Tapped;
                    this.OneWayBind(ViewModel, x => x.ComboBoxSelectedItem, x => x.comboBox.SelectedItem).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, x => x.ComboBoxData, x => x.comboBox.ItemsSource).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, x => x.PointsEarnedText, x => x.PointsEarned.Text).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, x => x.DaysLeftText, x => x.DaysLeft.Text).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, x => x.DaysEndText, x => x.DayEnd.Text).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, x => x.ThresholdData, x => x.ThresholdBased.ItemsSource).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, x => x.SKU, x => x.PointsStructure.ItemsSource).DisposeWith(disposable);

                    // These are two-way bindings, while those above flow only from view model to
                    // view. `ProductText` is bound to two controls, so an edit in either one
                    // reaches the other through the view model.
                    this.Bind(ViewModel, x => x.MinText, x => x.MinText.Text).DisposeWith(disposable);
                    this.Bind(ViewModel, x => x.MaxText, x => x.MaxText.Text).DisposeWith(disposable);
                    this.Bind(ViewModel, x => x.ProductText, x => x.DescriptionText.Text).DisposeWith(disposable);
                    this.Bind(ViewModel, x => x.ProductText, x => x.ProductText.Text).DisposeWith(disposable);
                });
            }
            catch (Exception ex)
            {
                // A failure anywhere in setup is only logged, so the page can still open with some
                // labels, the image or the bindings missing.
                Console.WriteLine(ex);
            }
        }
        private async void GestureRecognizerTapped_Tapped(object? sender, EventArgs e)
        {
            // The list is rebuilt only when some tooltip is showing. Assigning a new list, instead
            // of only changing the items in place, gives the bound `ItemsSource` a new value to
            // show.
            if (ViewModel.ThresholdData.Where(t => t.ToolTipVisible).Any())
            {
                ViewModel.ThresholdData = ViewModel.ThresholdData.Select(i =>
                {
                    i.ToolTipVisible = false;
                    return i;
                }).ToList();
            }
        }
        /// <summary>
        /// Changing the selection hides every open tooltip, with the same logic as the background
        /// tap.
        /// </summary>
        private void ThresholdBased_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (ViewModel.ThresholdData.Where(t => t.ToolTipVisible).Any())
                {
                    ViewModel.ThresholdData = ViewModel.ThresholdData.Select(i =>
                    {
                        i.ToolTipVisible = false;
                        return i;
                    }).ToList();
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private void Threshold_Tapped(object sender, EventArgs e)
        {
            // Get the selected object from the BindingContext
            if (sender is StackLayout stackLayout)
            {
                // The tapped row is found through its `BindingContext` and matched by value on
                // product, min, max and points, not by reference. Rows equal in all four fields
                // toggle together.
                var selectedProduct = stackLayout.BindingContext as MyThresholdPageViewModel.TheMenuList;
                ThresholdBased.ScrollTo(selectedProduct, position: ScrollToPosition.End);
                // Tapping the row whose tooltip is open hides it. Tapping another row shows its
                // tooltip and hides all the rest.
                ViewModel.ThresholdData = ViewModel.ThresholdData.Select(i =>
                {
                    if (i.product == selectedProduct.product && i.minQuantity == selectedProduct.minQuantity &&
                       i.maxQuantity == selectedProduct.maxQuantity && i.points == selectedProduct.points)
                    {
                        i.ToolTipVisible = !i.ToolTipVisible;
                    }
                    else
                    {
                        i.ToolTipVisible = false;
                    }
                    return i;
                }).ToList();
            }
        }
        private async void backBtn_Clicked(object sender, EventArgs e)
        {
            try
            {
                // This pops the top page of the main page's navigation stack. Any error is logged,
                // and the page stays open.
                await Application.Current.MainPage.Navigation.PopAsync();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
        private void ThresholdBased_Scrolled(object sender, ItemsViewScrolledEventArgs e)
        {

        }
        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            try
            {
                // Unlike the other handlers, a failure here also shows the user an alert.
                ViewModel.ExecutePointsTable();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                UserDialogs.Instance.Alert("error", "error", "ok");
            }
        }
        private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The picker's selected item is passed to the view model as a string. A null
                // selection throws, and the exception is caught and only logged.
                var picker = sender as Picker;
                ViewModel.SelectProduct(picker.SelectedItem.ToString());
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }
    }
}
