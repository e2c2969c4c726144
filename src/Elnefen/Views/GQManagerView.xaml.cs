/*
 * A ReactiveUI page bound to GQManagerViewModel, whose constructor only loads the XAML layout.
 */
using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

public partial class GQManagerView : ReactiveContentPage<GQManagerViewModel>
{
    public GQManagerView()
    {
        InitializeComponent();
    }
}
