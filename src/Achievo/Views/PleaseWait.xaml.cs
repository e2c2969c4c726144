namespace ALNERIO.Achievo.Views;

/// <summary>
/// Placeholder root shown while a stored session is restored at start-up; the home or login page
/// is pushed on top of it.
/// </summary>
public partial class PleaseWait : ContentPage
{
    public PleaseWait()
    {
        InitializeComponent();
    }
}
