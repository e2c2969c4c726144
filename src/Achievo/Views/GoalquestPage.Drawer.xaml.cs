/*
 * Drives a bottom-sheet drawer: the tap, add, close and pan handlers all lead to OpenDrawer or
 * CloseDrawer, which slide OpenGoal vertically and then restyle the accordion header to match. The
 * pan handler turns off backdrop taps while a drag runs, and lastPanY carries the drag distance to
 * the completed event, which uses it to pick open or closed.
 */
namespace ALNERIO.Achievo.Views;

public partial class GoalquestPage 
{
    /// <summary>
    /// Bottom-sheet state: the sheet slides in to openY and out to 560 over duration ms; lastPanY
    /// holds the drag distance of the current pan, and backdrop taps are ignored while a pan runs.
    /// </summary>
    uint duration = 250;
    double openY = 0;
    double lastPanY = 0;
    bool isBackdropTapEnabled = true;

    /// <summary>
    /// The sheet is hidden and the header reset only after the slide-out animation finishes, so the
    /// sheet stays on screen while it moves away.
    /// </summary>
    async Task CloseDrawer()    {
       
       await Task.WhenAll(
            OpenGoal.TranslateTo(0, 560, duration, Easing.SinOut)
            );

        OpenGoal.IsVisible = false;
        AdjustFrame.HeightRequest = 40;
        GoalSelectedAccordion.BackgroundColor = Color.FromArgb("FFFFFF");
        GoalSelectedLabel.TextColor = Color.FromArgb("#7c7c7c");
        AccordionArrow.Source = "arrow_down.png";
    }
    /// <summary>
    /// This also switches the flag image to orange, which CloseDrawer does not change back.
    /// </summary>
    async Task OpenDrawer()
    {

        await Task.WhenAll(
            OpenGoal.TranslateTo(0, openY, duration, Easing.SinOut)
            );
        OpenGoal.IsVisible = true;
        AdjustFrame.HeightRequest = 220;
        imageFlag.Source = "flag_orange.png";
        GoalSelectedLabel.TextColor = Color.FromArgb("#FFFFFF");
        GoalSelectedAccordion.BackgroundColor = Color.FromArgb("f7931e");
        AccordionArrow.Source = "arrow_up.png";
    }
    
    private async void TapGestureRecognizer_Tapped(object sender, EventArgs e)
    {
        // OpenGoal's visibility serves as the open/closed state, so a tap toggles the drawer.
        if (OpenGoal.IsVisible)
        {
            if(isBackdropTapEnabled)
                await CloseDrawer();
        }
        else
        {
            await OpenDrawer();
        }
    }
    private async void PanGestureRecognizer_PanUpdated(Object sender, PanUpdatedEventArgs e)
    {
        if (e.StatusType == GestureStatus.Running)
        {
            isBackdropTapEnabled = false;
           
            lastPanY = e.TotalY;
            // Only downward drags move the sheet, but lastPanY still records upward ones, and a
            // negative value snaps the sheet open.
            if (e.TotalY > 0)
                OpenGoal.TranslationY = openY + e.TotalY;
           
        }
        else if (e.StatusType == GestureStatus.Completed)
        {
            // A drag of 80 snaps the sheet back open, while a drag of 150 closes it.
            if (lastPanY < 110)
                await OpenDrawer();
            else
                await CloseDrawer();

            // Taps are enabled again only after the snap animation has finished.
            isBackdropTapEnabled = true;
        }
    }
    private async void close_Clicked(object sender, EventArgs e)
    {
        await CloseDrawer();

    }

    private async void add_tapped(object sender, EventArgs e)
    {
        await OpenDrawer();

    }
    private void btnRewardsSelected_Clicked(object sender, EventArgs e)
    {
        var button = sender as Button;
        // The chosen reward comes from the tapped button's BindingContext rather than from a
        // separate selection.
        var reward = button.BindingContext as ALNERIO.Achievo.Models.Reward;
        ViewModel.ExecuteSelectedRewards(reward);
    }
}
