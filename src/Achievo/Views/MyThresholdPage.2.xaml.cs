/*
 * Code-behind for a ReactiveUI page that creates its own view model, binds it, loads threshold
 * data and selects the first combo box entry. When a picker selection changes, the page reloads
 * threshold data for the selected item and resets the threshold image to an embedded default. Taps
 * either grow or shrink the view model's message box, or flip the visibility of two sections. The
 * back button closes the modal page. Most handlers catch exceptions and write them to debug
 * output.
 */
using System.Diagnostics;
using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;
using BarcodeScanner.Mobile;
using ZXing.Net.Maui.Controls;
using ALNERIO.Achievo.Models;

namespace ALNERIO.Achievo.Views;
[XamlCompilation(XamlCompilationOptions.Compile)]
public partial class MyThresholdPage : ReactiveContentPage<MyThresholdPageViewModel>
    {
        public int SiteId;
        #region Constructor
        public MyThresholdPage()
        {
            try
            {
                InitializeComponent();

                Setting register = new Setting();
                // The back button gets its image from application resources only when IsSelectRole
                // returns false; otherwise the image set in XAML stays.
                if(!register.IsSelectRole())
                {
                    backBtn.Source = (string)Application.Current.Resources["BackButtonImage"];
                }
                
                var sideBarMenuPage = new SideBarMenuPage(MenuType.Setting);

                this.ViewModel = new MyThresholdPageViewModel(this, false);

                // The binding context is the same view model instance, so XAML bindings and the
                // code here share its state.
                this.BindingContext = ViewModel;
                GetThresholdBased();

                // Selects the first entry once threshold data has been loaded.
                comboBox.SelectedIndex = 0;
            }
            catch(Exception ex)
            {
                Debug.WriteLine("Exception " + ex.Message + " " + ex.StackTrace);
            }
            
        }
        #endregion

        #region ControlClicks
        private async void ToggleMessage_Tapped(object sender, EventArgs e)
        {
            try
            {
                // A height of zero counts as collapsed: the box animates to 150 high, and any
                // other height animates back to zero.
                if (ViewModel.MessageBox.Height == 0)
                {
                    await ViewModel.MessageBox.LayoutTo(new Rect(ViewModel.MessageBox.X, ViewModel.MessageBox.Y, ViewModel.MessageBox.Width, 150));
                }
                else
                {
                    await ViewModel.MessageBox.LayoutTo(new Rect(ViewModel.MessageBox.X, ViewModel.MessageBox.Y, ViewModel.MessageBox.Width, 0));
                }
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception " + ex.Message + " " + ex.StackTrace);
            }
            
        }
        private void OnPickerSelectionChanged(object sender, EventArgs e)
        {
            try
            {
                var picker = (Picker)sender;

                // A null SelectedItem makes ToString throw; the empty catch then swallows it and
                // the image is left unchanged.
                var productCode = picker.SelectedItem;
                GetThresholdBased(productCode.ToString());
                var imageSource = ImageSource.FromResource("ALNERIO.Achievo.Images.default.png");
                ThresholdImage.Source = imageSource;
            }
            catch (Exception ex)
            {
                // ignored
            }

        }
        private async void GestureRecognizerTapped_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
        {

        }
        private async void backBtn_Clicked(object sender, EventArgs e)
        {
            // Passing false pops the modal page without animation.
            await Navigation.PopModalAsync(false);

        }
        private async void TapGestureRecognizer_Tapped(object sender, Microsoft.Maui.Controls.TappedEventArgs e)
        {

            try
            {
                //Visibility the Page
                gridFields.IsVisible = !gridFields.IsVisible;

                // Each visibility is flipped on its own, so the two sections only swap if one
                // started visible and the other hidden.
                PointsStructure.IsVisible = !PointsStructure.IsVisible;
            }
            catch (Exception exception)
            {
                Debug.WriteLine("Exception " + exception.Message + " " + exception.StackTrace);
            }


        }

        private async void comboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {

                var picker = (Picker)sender;

                var productCode = picker.SelectedItem;
                // As in OnPickerSelectionChanged, a null selection throws here, but this handler
                // logs the exception instead of ignoring it.
                GetThresholdBased(productCode.ToString());
                var imageSource = ImageSource.FromResource("ALNERIO.Achievo.Images.default.png");
                ThresholdImage.Source = imageSource;
            }
            catch (Exception ex)
            {
                Debug.WriteLine("Exception " + ex.Message + " " + ex.StackTrace);

            }

        }

        #endregion
    }
