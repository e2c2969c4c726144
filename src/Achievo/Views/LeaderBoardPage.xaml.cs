using ALNERIO.Achievo.ViewModels;

namespace ALNERIO.Achievo.Views;

public partial class LeaderBoardPage : ReactiveContentPage<LeaderBoardPageViewModel>
{
    /// <summary>
    /// Page for one league hub item. classId is the item's JSON, which the view model reads to load
    /// the ranking; the title, banner and HTML description come from the tapped hub card.
    /// </summary>
    public LeaderBoardPage(string classId, string name, ImageSource selectedBackgroundImage, string htmlContent)
    {
        InitializeComponent();
        ViewModel = new LeaderBoardPageViewModel(classId);

        // With no image passed, the banner stays empty.
        if (selectedBackgroundImage != null)
        {
            banner.Source = selectedBackgroundImage;
        }
        leaderBoardName.Text = name;

        // Null and empty HTML both hide the description view.
        LeaderBoardContent.IsVisible = !string.IsNullOrEmpty(htmlContent);
        LeaderBoardContent.Source = new HtmlWebViewSource { Html = htmlContent };
    }
}
