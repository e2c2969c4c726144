using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

/// <summary>
/// Profile menu: the member's details and points, the language picker, and the server-driven
/// menu. Every menu tap goes to ProfileMenuPageViewModel.ExecuteMenuGroupClickCommand by name.
/// </summary>
public partial class ProfileMenuPage : ReactiveContentPage<ProfileMenuPageViewModel>
{
    public ProfileMenuPage()
    {
        InitializeComponent();
        ViewModel = new ProfileMenuPageViewModel();
    }

    private async void backBtn_Clicked(object sender, EventArgs e)
    {
        await Navigation.PopAsync();
    }

    /// <summary>
    /// A group with sub-entries opens or closes (one group open at a time); a group without them is
    /// itself a menu entry and is opened.
    /// </summary>
    private void MenuGroup_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var menu = (sender as BindableObject)?.BindingContext as MenuViewModel;
            if (menu == null)
                return;
            if (menu.isExpandMenu)
                ViewModel.RefreshItemsCommand.Execute(menu);
            else
                ViewModel.ExecuteMenuGroupClickCommand(menu.Name);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void SubMenu_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var subMenu = (sender as BindableObject)?.BindingContext as SubMenuViewModel;
            if (subMenu != null)
                ViewModel.ExecuteMenuGroupClickCommand(subMenu.MenuName);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// ClassId of the tapped box holds the menu name bound from BoxMenu1Name or BoxMenu2Name.
    /// </summary>
    private void BoxMenu_Tapped(object sender, TappedEventArgs e)
    {
        try
        {
            var box = sender as Element;
            if (!string.IsNullOrEmpty(box?.ClassId))
                ViewModel.ExecuteMenuGroupClickCommand(box.ClassId);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    private void comboBox_SelectedIndexChanged(object sender, EventArgs e)
    {
        try
        {
            var comboValue = sender as Picker;
            ViewModel.SelectedLanguageCommand(comboValue.SelectedItem.ToString());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }
}
