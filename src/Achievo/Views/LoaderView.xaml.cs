namespace ALNERIO.Achievo.Views;

/// <summary>
/// Busy overlay shown over a page while its view model works; pages bind IsVisible to the
/// view model's IsLoaderVisible.
/// </summary>
public partial class LoaderView : ContentView
{
    public LoaderView()
    {
        InitializeComponent();
    }
}
