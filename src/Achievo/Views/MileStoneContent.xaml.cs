/*
 * A page lists three fixed milestone rows and has a back button that pops the top page from the
 * app's main navigation stack. The page is its own binding context, so its XAML bindings read the
 * Milestones property. The constructor and the button handler both write any exception to the
 * console instead of letting it escape.
 */
using System.Collections.ObjectModel;

namespace ALNERIO.Achievo.Views;

public partial class MileStoneContent : ContentPage
{
    public class Milestone
    {
        public string Target { get; set; }
        public string Points { get; set; }
        public string Achievement { get; set; }
        public string Images { get; set; }
    }

    ObservableCollection<Milestone> _milestones;
    public ObservableCollection<Milestone> Milestones
    {
        get { return _milestones; }
        // The setter raises a change notification, so bindings attached before the collection is
        // assigned still pick it up.
        set { _milestones = value; OnPropertyChanged(nameof(Milestones)); }
    }
    public MileStoneContent()
	{
        try
        {
            InitializeComponent();

            // The binding context is set before Milestones is filled, which is why the setter's
            // notification is needed to refresh the view.
            BindingContext = this;

            Milestones = new ObservableCollection<Milestone>
            {
                new Milestone{ Target = "Target 1", Points = "1.5% of achievement", Achievement = "85% and <100%", Images = "achieved.png"},
                new Milestone{ Target = "Target 2", Points = "1.5% of achievement", Achievement = "100% and <105%", Images = "target.svg"},
                new Milestone{ Target = "Target 3", Points = "1.5% of achievement", Achievement = "105%", Images = "target.svg"},
            };
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }

    }

    private async void ImageButton_Clicked(System.Object sender, System.EventArgs e)
    {
        try
        {
            // This pops from the navigation of the application's main page rather than this page's
            // own Navigation property, and any exception is only logged.
            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
