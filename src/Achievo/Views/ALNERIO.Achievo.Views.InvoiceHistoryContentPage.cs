/*
 * Shows the user's invoice claim history and an optional bar chart, with a year picker holding the
 * current year and the two before it. The constructor applies translated labels, fills the picker,
 * creates the view model and, while the page is active, binds its commands, claimed total, invoice
 * list, no-record flag and chart to the controls. Tap handlers open the filter and challenge
 * popups through Mopups and reload the history when those popups disappear. State is shared with
 * other screens through AppConstants: the language list and chosen culture, the filter's cancelled
 * flag, getInvoiceId and the claim line items.
 */
using global::ReactiveUI;
using global::System.Reactive.Disposables;

namespace ALNERIO.Achievo.Views
{
    [global::Microsoft.Maui.Controls.Xaml.XamlCompilationAttribute(global::Microsoft.Maui.Controls.Xaml.XamlCompilationOptions.Compile)]
    public partial class InvoiceHistoryContentPage : global::ReactiveUI.Maui.ReactiveContentPage<global::ALNERIO.Achievo.ViewModels.InvoiceHistoryContentPageModel>
    {
        public InvoiceHistoryContentPage()
        {
            InitializeComponent();
            try
            {
                // Both casts assume MainPage is a NavigationPage; if it is not, or Current is
                // null, the exception is swallowed and the bar color is left unchanged.
                if (global::Microsoft.Maui.Controls.Application.Current.PlatformAppTheme == global::Microsoft.Maui.ApplicationModel.AppTheme.Dark)
                {
                    ((global::Microsoft.Maui.Controls.NavigationPage)global::Microsoft.Maui.Controls.Application.Current.MainPage).BarBackgroundColor = global::Microsoft.Maui.Graphics.Colors.White;
                }
                else
                {
                    ((global::Microsoft.Maui.Controls.NavigationPage)global::Microsoft.Maui.Controls.Application.Current.MainPage).BarBackgroundColor = global::Microsoft.Maui.Graphics.Colors.White;
                }
            }
            catch (global::System.Exception)
            {
            }

            // The chart starts visible, and TapGestureRecognizer_Tapped_1 flips it from there.
            ChartviewBar.IsVisible = true;

            // The header year comes from the device clock, so it rolls over on the first page
            // built in a new year.
            string currentYear = global::System.DateTime.Now.ToString("yyyy");
            year.Text = currentYear;
            // Runs after InitializeComponent, because it writes to named labels that exist only
            // once the XAML is loaded.
            getLanguage();

            // Items go oldest first, so for current year Y the picker lists Y-2, Y-1, Y and starts
            // on Y.
            global::System.Collections.Generic.List<string> years = new global::System.Collections.Generic.List<string>();
            string twoYearsAgo = global::System.DateTime.Now.AddYears(-2).ToString("yyyy");
            string lastYear = global::System.DateTime.Now.AddYears(-1).ToString("yyyy");
            string thisYear = global::System.DateTime.Now.ToString("yyyy");
            years.Add(twoYearsAgo);
            years.Add(lastYear);
            years.Add(thisYear);
            comboBox.ItemsSource = years;
            comboBox.SelectedItem = thisYear;

            // Created before WhenActivated so that every binding below has a view model to attach
            // to.
            ViewModel = new global::ALNERIO.Achievo.ViewModels.InvoiceHistoryContentPageModel();

            // The bindings marked with DisposeWith are removed when the page deactivates and
            // re-created on the next activation.
            this.WhenActivated(disposable =>
            {
                this.OneWayBind(ViewModel, x => x.BackButtonCommand, x => x.Back.Command).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.ScanCouponCommand, x => x.Scan.Command).DisposeWith(disposable);
                this.Bind(ViewModel, x => x.ClaimedInvoiceCurrency, x => x.claimedInvoice.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.ListOfInvoice, x => x.invoiceHistoryListView.ItemsSource).DisposeWith(disposable);
                // Any change of IsToggled, from the user, the two-way binding below or the year
                // picker, asks the view model to rebuild the chart data.
                swtchChart.Toggled += SwtchChart_Toggled;
                this.Bind(ViewModel, x => x.SwitchToggle, x => x.swtchChart.IsToggled);
                // NoRecordMessage is used as a visibility flag, not as text.
                this.Bind(ViewModel, x => x.NoRecordMessage, x => x.NoRecordLabel.IsVisible).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.BarChartValue, x => x.ChartviewBar.Chart).DisposeWith(disposable);
            });
        }

        private void SwtchChart_Toggled(object sender, global::Microsoft.Maui.Controls.ToggledEventArgs e)
        {
            ViewModel.ExecuteChartDataSet();
        }

        private void AddCoupon_Tapped(object sender, global::System.EventArgs e)
        {
            // Gives the shared claim line items a fresh empty collection before navigating, so the
            // next claim does not start with lines left over from an earlier one.
            global::ALNERIO.Achievo.Constants.AppConstants.ClaimItems.lineItems = new global::System.Collections.ObjectModel.ObservableCollection<global::ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.SalesLineItem>();
            ViewModel.ExecuteNavigateCommand();
        }

        private async void Filter_Tapped(object sender, global::System.EventArgs e)
        {
            try
            {
                FilterPage filterPage = new FilterPage("InvoiceHistory");
                // Subscribed before the push so that closing the popup always leads to
                // PopupPage_Disappearing.
                filterPage.Disappearing += PopupPage_Disappearing;
                await global::Mopups.Services.MopupService.Instance.PushAsync(filterPage, true);
            }
            catch (global::System.Exception ex)
            {
                global::System.Console.WriteLine(ex);
            }
        }

        private void PopupPage_Disappearing(object sender, global::System.EventArgs e)
        {
            // The filter popup signals a cancel through this shared flag, and in that case the
            // current list is kept without reloading.
            if (global::ALNERIO.Achievo.Constants.AppConstants.Settings.InvoiceHistoryFilter.isCancelledFilter)
            {
                return;
            }
            // Reloads with the view model's own InvoiceHistoryGUID and true, unlike the challenge
            // reload, which uses AppConstants.getInvoiceId and false.
            global::Microsoft.Maui.ApplicationModel.MainThread.BeginInvokeOnMainThread(() =>
            {
                ViewModel.GetClaimHistory(ViewModel.InvoiceHistoryGUID, true);
            });
        }

        private void TapGestureRecognizer_Tapped(object sender, global::System.EventArgs e)
        {
        }

        private void TapGestureRecognizer_Tapped_1(object sender, global::System.EventArgs e)
        {
            // Each tap flips the chart between shown and hidden.
            if (!ChartviewBar.IsVisible)
            {
                ChartviewBar.IsVisible = true;
                return;
            }
            ChartviewBar.IsVisible = false;
        }

        private void comboBox_SelectedIndexChanged(object sender, global::System.EventArgs e)
        {
            try
            {
                // Switches the chart off whenever a new year is picked; this fires Toggled only if
                // the switch was on.
                swtchChart.IsToggled = false;
                global::Microsoft.Maui.Controls.Picker picker = sender as global::Microsoft.Maui.Controls.Picker;
                // SelectedLanguageCommand receives the picked year text. A null SelectedItem or
                // view model throws, and the exception is only logged.
                ViewModel.SelectedLanguageCommand(picker.SelectedItem.ToString());
            }
            catch (global::System.Exception ex)
            {
                global::System.Console.WriteLine(ex);
            }
        }

        private async void Challenge_Tapped(object sender, global::Microsoft.Maui.Controls.TappedEventArgs e)
        {
            try
            {
                // The tapped Image's ClassId is passed on to the popup. A sender that is not an
                // Image throws a NullReferenceException, which is caught and logged.
                ChallengePopupPage challengePage = new ChallengePopupPage((sender as global::Microsoft.Maui.Controls.Image).ClassId, "Invoice");
                challengePage.Disappearing += ChallengePopupPage_Disappearing;
                await global::Mopups.Services.MopupService.Instance.PushAsync(challengePage, true);
            }
            catch (global::System.Exception ex)
            {
                global::System.Console.WriteLine(ex);
            }
        }

        private void ChallengePopupPage_Disappearing(object sender, global::System.EventArgs e)
        {
            // The challenge popup's outcome is picked up by reloading the history for
            // AppConstants.getInvoiceId.
            global::Microsoft.Maui.Controls.Device.BeginInvokeOnMainThread(() =>
            {
                ViewModel.GetClaimHistory(global::ALNERIO.Achievo.Constants.AppConstants.getInvoiceId, false);
            });
        }

        private void ImageButton_Clicked(object sender, global::System.EventArgs e)
        {
        }

        private void Resubmit_Tapped(object sender, global::Microsoft.Maui.Controls.TappedEventArgs e)
        {
            // The tapped image's ClassId is the row's "invoiceId,lineItemID", the form AddInvoicePage
            // splits when it loads the claim for resubmission.
            ViewModel.Resubmit((sender as global::Microsoft.Maui.Controls.Image).ClassId);
        }

        /// <summary>
        /// Puts the texts of the user's culture on the page's labels. With no culture, or none that
        /// matches, the labels keep their English texts.
        /// </summary>
        private void getLanguage()
        {
            try
            {
                // The language JSON is parsed again each time the page is built, and the result
                // replaces the shared MultiLanguage list.
                global::ALNERIO.Achievo.Constants.AppConstants.ApiUrl.MultiLanguage = global::Newtonsoft.Json.JsonConvert.DeserializeObject<global::System.Collections.Generic.List<global::ALNERIO.Achievo.Models.Language>>(global::ALNERIO.Achievo.Constants.AppConstants.ApiUrl.ApiLanguageJson);
                var languages = global::ALNERIO.Achievo.Constants.AppConstants.ApiUrl.MultiLanguage;
                if (!string.IsNullOrEmpty(global::ALNERIO.Achievo.Models.Global.userdata.culture))
                {
                    // Culture names are compared after lowering both sides, and the first match
                    // wins. No match leaves SelectedCultureTrans null, so the labels keep their
                    // XAML texts.
                    global::ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans = languages.Where(x => x.CultureName.ToLower() == global::ALNERIO.Achievo.Models.Global.userdata.culture.ToLower()).FirstOrDefault();
                    var translation = global::ALNERIO.Achievo.Constants.AppConstants.ApiUrl.SelectedCultureTrans;
                    if (translation != null)
                    {
                        lblInvoice.Text = translation.InvoiceTrans;
                        ClaimedInvoice.Text = translation.ClaimedInvoiceTrans;
                        Filter.Text = translation.ApplyFiltersTrans;
                        NoRecordLabel.Text = translation.NoRecordTrans;
                    }
                }
                else
                {
                    // An empty culture is only logged, and SelectedCultureTrans keeps whatever
                    // value it already had.
                    global::System.Console.WriteLine("failed language");
                }
            }
            catch (global::System.Exception ex)
            {
                global::System.Console.WriteLine(ex);
            }
        }
    }
}
