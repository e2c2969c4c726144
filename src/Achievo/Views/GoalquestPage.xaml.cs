/*
 * Builds a goal-tracking page that shows promotional text, goal targets, achievement progress,
 * rewards, a radial chart and a goal/team tab view, all fed from a view model built from the given
 * id and payload. The constructor loads the XAML, creates the view model, optionally replaces the
 * promo image, then registers bindings inside WhenActivated so they exist while the page is
 * active. Text, visibility, enabled state, commands, the chart and list sources come from view
 * model properties, and the two-way Bind calls also push control values back. Subscriptions
 * collected with DisposeWith are released on deactivation and built again on the next activation.
 */
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.ViewModels;
using HtmlAgilityPack;
using Microsoft.Maui.Controls;
using ReactiveUI;
using ReactiveUI.Maui;
using System;
using System.Reactive.Disposables;

namespace ALNERIO.Achievo.Views
{
    public partial class GoalquestPage : ReactiveContentPage<GoalquestPageViewModel>
    {
        public GoalquestPage(string id, string payload, ImageSource selectedBgImage)
        {
            // InitializeComponent must run first so that named elements such as GqPromoImage exist
            // before anything is assigned to them.
            InitializeComponent();
            // The view model is assigned before WhenActivated is registered, so the bindings
            // already have a source when activation fires.
            ViewModel = new GoalquestPageViewModel(id, payload);
            // When no image is passed, the promo image keeps whatever source the XAML declares.
            if (selectedBgImage != null)
            {
                GqPromoImage.Source = selectedBgImage;
            }
            // This callback runs on each activation, and the disposable it receives is disposed on
            // deactivation, which ends every subscription tagged with DisposeWith.
            this.WhenActivated(disposable =>
            {
                try
                {
                    // Bind is two-way, so the view model property and the control's Text are kept
                    // in step in both directions, while OneWayBind further down only pushes view
                    // model values to the control.
                    this.Bind(ViewModel, vm => vm.lblPromotionalTexts, v => v.lblPromotionalText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.LastDate, v => v.LastDate.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.DaysLeftText, v => v.DaysLeft.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.SelectedGoalText, v => v.SelectedGoalText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.change, v => v.change.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.GoalTargetText , v => v.GoalTargetText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.MinimumQualifierText, v => v.MinQualText.Text).DisposeWith(disposable);

                    // MinimumQualifierText feeds three labels (here and at the bindings above and
                    // below), so one change in the view model updates all three.
                    this.Bind(ViewModel, vm => vm.MinimumQualifierText, v => v.MinimumQualifierText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.SelectGoalBelowOption, v => v.SelectGoalBelowOption.Text).DisposeWith(disposable);

                    // This sets only the cancel button's label, and its Command comes separately
                    // from TheCancelCommand, so text and action on one control have different
                    // sources.
                    this.Bind(ViewModel, vm => vm.cancelCommand, v => v.cancelCommand.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.submitCommand, v => v.submitCommand.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.AchievedText, v => v.AchievedText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.GoalAchievement, v => v.GoalAchievement.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.TotalAchievedText, v => v.TotalAchievedText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.GoalSelectedText, v => v.GoalSelectedText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.YourTargetText, v => v.YourTargetText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.RewardsPointsText, v => v.RewardsPoints.Text).DisposeWith(disposable);
                    // The same rewards text is shown in two labels.
                    this.Bind(ViewModel, vm => vm.RewardsPointsText, v => v.Rewardspoints1.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.SelectedRewardGoalText, v => v.GoalSelectedLabel.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.MinimumQualifierText, v => v.MinQualifierText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.GoalTargetText, v => v.GOalTarget.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.CongratsText, v => v.CongratsText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.WonText, v => v.WonText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.RewardsPointsEarnedText, v => v.RewardsPointsEarnedText.Text).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.NoRewardsText, v => v.NoRewardsFound.Text).DisposeWith(disposable);


                    // Goal settings toggling
                    this.OneWayBind(ViewModel, vm => vm.ChangeCommand, v => v.change.Command).DisposeWith(disposable);
                    // The view model sets these flags to decide which of the selected-goal and
                    // goal-list sections is visible.
                    this.Bind(ViewModel, vm => vm.SelectedGoalVisible, v => v.SelectedGoal.IsVisible).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, vm => vm.goalSelectedAccordionVisibility, y => y.goalSelectedAccordion.IsVisible);
                    this.OneWayBind(ViewModel, vm => vm.goalAchievementVisibility, y => y.goalAchievementGrid.IsVisible);


                    this.Bind(ViewModel, vm => vm.GoalListVisible, v => v.GoalList.IsVisible).DisposeWith(disposable);
                    // End of goal settings toggling

                    this.OneWayBind(ViewModel, vm => vm.RadialChartValue, v => v.RadialgaugeChart.Chart).DisposeWith(disposable);

                    // The submit button takes its label from submitCommand, its action from
                    // SubmitCommand, and its enabled and visible state from SubmitBtnEnabled and
                    // SubmitBtnVisible.
                    this.OneWayBind(ViewModel, vm => vm.SubmitCommand, v => v.submitCommand.Command).DisposeWith(disposable);

                    this.OneWayBind(ViewModel, vm => vm.TheCancelCommand, v => v.cancelCommand.Command).DisposeWith(disposable);

                    // In MAUI a bound command's CanExecute also affects a button's enabled state,
                    // so both this flag and SubmitCommand decide whether the button can be tapped.
                    this.Bind(ViewModel, vm => vm.SubmitBtnEnabled, v => v.submitCommand.IsEnabled).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.SubmitBtnVisible, v => v.submitCommand.IsVisible).DisposeWith(disposable);



                    this.Bind(ViewModel, vm => vm.CancelBtnVisible, v => v.cancelCommand.IsVisible).DisposeWith(disposable);

                    this.Bind(ViewModel, vm => vm.GoalBlockVisible, v => v.GoalBlock.IsVisible).DisposeWith(disposable);



                    //Tab Logic
                    this.OneWayBind(ViewModel, vm => vm.TheTabGoalCommand, v => v.TheTabGoal.Command).DisposeWith(disposable);
                    // Each tab has two controls, the tab and its theme element, that run the same
                    // command, so tapping either one switches tabs.
                    this.OneWayBind(ViewModel, vm => vm.TheTabGoalCommand, v => v.TheTabGoalTheme.Command).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, vm => vm.TheTabTeamCommand, v => v.TheTabTeam.Command).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, vm => vm.TheTabTeamCommand, v => v.TheTabTeamTheme.Command).DisposeWith(disposable);

                    this.OneWayBind(ViewModel, vm => vm.TheBackBtnCommand, v => v.backBtn.Command).DisposeWith(disposable);

                    // The tab commands switch content only through these two flags, which control
                    // whether GoalView and TeamView are visible.
                    this.Bind(ViewModel, vm => vm.ShowGoalTabContent, v => v.GoalView.IsVisible).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, vm => vm.ShowGoalTabContent, v => v.GoalView.IsVisible).DisposeWith(disposable);
                    this.Bind(ViewModel, vm => vm.ShowTeamTabContent, v => v.TeamView.IsVisible).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, vm => vm.ShowTeamTabContent, v => v.TeamView.IsVisible).DisposeWith(disposable);


                    // Assigning a new collection in the view model replaces the list's
                    // ItemsSource, and a collection that raises change notifications updates the
                    // list in place.
                    this.OneWayBind(ViewModel, vm => vm.GoalsItems, v => v.TheGoalList.ItemsSource).DisposeWith(disposable);
                    this.OneWayBind(ViewModel, vm => vm.TeamsItems, v => v.TheTeamList.ItemsSource).DisposeWith(disposable);

                }
                catch (Exception)
                {
                    // A bare throw rethrows with the original stack, so any failure while setting
                    // up bindings comes out of the activation callback unchanged.
                    throw;
                }
            });
        }
    }
}
