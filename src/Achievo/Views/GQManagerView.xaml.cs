/*
 * Shows a detail page for one identifier and keeps its controls in step with a GQManagerViewModel
 * built from that identifier. The constructor stores the identifier, creates the view model, and
 * fills the fixed labels once with translated strings from
 * AppConstants.ApiUrl.SelectedCultureTrans. Each time the page activates, it binds view-model
 * commands, lists, texts, heights and visibility flags to named controls. Those bindings are
 * released when the page deactivates. The click handler hands the stored identifier back to the
 * view model to start a download.
 */
using System.Reactive.Disposables;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.ViewModels;
using ReactiveUI;
using ReactiveUI.Maui;

namespace ALNERIO.Achievo.Views;

public partial class GQManagerView : ReactiveContentPage<GQManagerViewModel>
{
    /// <summary>
    /// Holds the identifier given to the constructor so Button_Clicked can pass it on later; it
    /// stays empty only until the constructor assigns it.
    /// </summary>
    public string GqId = string.Empty;
    public GQManagerView(string guid)
	{
        InitializeComponent();
        this.GqId = guid;
        // The view model is created before WhenActivated registers its block, so every binding
        // below has a source to read from.
        ViewModel = new GQManagerViewModel(guid);

        // These strings are read once here, so the labels keep the translations that were current
        // when the page was built.
        GQManagerText.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextGQManager;
        GQManagerTextTitle.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextGQManager;
        lblLastDateForGoalSelection.Text = AppConstants.ApiUrl.SelectedCultureTrans.LastDateGoalSelectionTrans;
        lblLastDateForPromotion.Text = AppConstants.ApiUrl.SelectedCultureTrans.LastDatePromotionTrans;
        GQManagerProImage.Source = "contest_image_1.png";
        GQContentText.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextGQManager;
        lblRewardPoints.Text = AppConstants.ApiUrl.SelectedCultureTrans.RewardsPointsTrans;
        lblAchieved.Text = AppConstants.ApiUrl.SelectedCultureTrans.Achieved;
        // A colon and a space follow the translated target label, so the bound value shown next to
        // it reads as "label: value".
        lblYourTarget.Text = AppConstants.ApiUrl.SelectedCultureTrans.YourTargetTrans+": ";
        lblTotalAchieved.Text = AppConstants.ApiUrl.SelectedCultureTrans.TotalAchievedTrans;
        lblMinQualifier.Text = AppConstants.ApiUrl.SelectedCultureTrans.MinQualifierTrans;
        lblTeamPerformance.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextTeamPerformance;
        lblDownloadReport.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextDownloadReport;        
        lblDownloadReport.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextDownloadReport;
        // The chained assignment gives the normal and the alternate by-team labels the same
        // translated text; the next line does the same for the by-goal pair.
        lblByTeamNormal.Text = lblByTeam.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextByTeam;
        lblByGoalNormal.Text = lblByGoal.Text = AppConstants.ApiUrl.SelectedCultureTrans.TextByGoal;


        // The block runs on every activation, and DisposeWith ties each binding to that
        // activation's disposable. Bindings are removed on deactivation and rebuilt on the next
        // activation instead of piling up.
        this.WhenActivated(disposable =>
        {
            // If any binding throws, the exception is written to the console and every binding
            // after the failing one is skipped for that activation.
            try
            {

                // Both unclaimed tab controls run the same view-model command, and the two claimed
                // tab controls below also share one command.
                this.OneWayBind(ViewModel, x => x.TheTabUnClaimedCommand, x => x.TheTabUnClaimed.Command)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.TheTabUnClaimedCommand, x => x.TheTabUnClaimedTheme.Command)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.TheTabClaimedCommand, x => x.TheTabClaimedTheme.Command)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.TheTabClaimedCommand, x => x.TheTabClaimed.Command)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.GoalAchievedTarget, x => x.GQAchievedChart.ItemsSource)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.GoalSelectionTarget, x => x.GQChart.ItemsSource)
                    .DisposeWith(disposable);

                // These view-model values drive the IsVisible of the two deadline frames.
                this.OneWayBind(ViewModel, x => x.LastSelectionDateFrame, x => x.LastSelectionDateFrame.IsVisible)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.LastPromotionDateFrame, x => x.LastPromotionDateFrame.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.RewardsPoints, x => x.RewardsPoints.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.GoalHeading, x => x.GoalHeading.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.GoalTarget, x => x.GoalTarget.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.MQTarget, x => x.MQTarget.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.TitleAchievedSelectors, x => x.TheTitleAchievedTarget.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.TitleAchievedTarget, x => x.TheTitleAchievedTargetForByTeam.Text).DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.GQSelectionLastDate, x => x.lblGQSelectionLastDate.Text)
                    .DisposeWith(disposable);
                this.OneWayBind(ViewModel, x => x.GQPromotionLastDate, x => x.lblGQPromotionLastDate.Text)
                    .DisposeWith(disposable);


                // Bind is two-way, so a HeightRequest set on the chart flows back into the
                // view-model property as well as the reverse.
                this.Bind(ViewModel, x => x.GoalSelectionTargetListHeight, x => x.GQChart.HeightRequest)
                    .DisposeWith(disposable);


                this.Bind(ViewModel, x => x.GoalAchievedTargetListHeight, x => x.GQAchievedChart.HeightRequest)
                    .DisposeWith(disposable);

                // Two leaderboards are fed separately: one list of goal selections and one overall
                // list, each with its own two-way height and frame visibility below.
                this.OneWayBind(ViewModel, x => x.ParticipantGoalSelections, x => x.GQleaderboardLst.ItemsSource)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.ParticipantOverAllGoalSelections, x => x.GQOverAllleaderboardLst.ItemsSource)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, x => x.GQleaderboardListHeight, x => x.GQleaderboardLst.HeightRequest)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, x => x.GQOverAllleaderboardListHeight, x => x.GQOverAllleaderboardLst.HeightRequest)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, x => x.GQOverAllLeaderBrdFrameVisible, x => x.GQOverAllleaderboardframe.IsVisible)
                    .DisposeWith(disposable);

                this.Bind(ViewModel, x => x.GQLeaderBrdFrameVisible, x => x.GQleaderboardframe.IsVisible)
                    .DisposeWith(disposable);

                this.OneWayBind(ViewModel, x => x.BackButtonCommand, x => x.backBtn.Command).DisposeWith(disposable);
            }
            catch (Exception gqt)
            {
                Console.WriteLine(gqt);
            }

        });
    }

    private void Button_Clicked(object sender, EventArgs e)
    {
        // The identifier stored at construction is passed, not one read back from the view model.
        ViewModel.getDownloadGQfile(this.GqId);
    }
}
