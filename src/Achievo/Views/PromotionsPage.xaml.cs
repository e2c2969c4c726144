/*
 * Swaps the view inside contentPresenter according to the picker's selected index, and applies the
 * picker's starting selection at construction by calling the same handler directly.
 */
using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;

public partial class PromotionsPage : ContentPage
{
    public PromotionsPage()
    {
        InitializeComponent();
        BindingContext = new PromotionsPageViewModel();
        // This needs InitializeComponent to run first so that picker and contentPresenter exist;
        // without this call, nothing is placed until the selection changes.
        OnPickerSelectedIndexChanged(this.picker, EventArgs.Empty);

    }
    public void OnPickerSelectedIndexChanged(object sender, EventArgs e)
    {
        var picker = (Picker)sender;
        int selectedIndex = picker.SelectedIndex;

        // Index -1 means nothing is selected and, like any index above 4, leaves the current
        // content as it is.
        if (selectedIndex != -1)
        {
            switch (selectedIndex)
            {
                case 0:
                    this.contentPresenter.Content = new ProgressDashboardPage();
                    break;
                case 1:
                    this.contentPresenter.Content = new PromotionsGamePage();
                    break;
                case 2:
                    this.contentPresenter.Content = new AboutPromotionPage();
                    break;
                case 3:
                    this.contentPresenter.Content = new PromotionsChartsPage();
                    break;
                case 4:
                    this.contentPresenter.Content = new PromotionsChartPage();
                    break;
            }
        }
    }
}
