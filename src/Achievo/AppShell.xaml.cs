/*
 * Shell for the app, with its navigation bar hidden throughout.
 */
namespace ALNERIO.Achievo;

public partial class AppShell : Shell
{
	public AppShell()
	{
		InitializeComponent();
		Shell.SetNavBarIsVisible(this, false);
	}
}
