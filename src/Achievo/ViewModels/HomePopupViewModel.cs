/*
 * Runs a multi-step intro popup with three panels: welcome, point summary and home summary. Each
 * panel's visibility flag is switched by the step commands, and the popup also holds localized
 * header texts and the user's points totals. The constructor fills the headers from the shared
 * language JSON in AppConstants and shows the welcome panel. It then builds the commands with
 * their exceptions routed to Sentry, and finally starts a points fetch that it does not await. The
 * forward path is welcome, point summary, home summary, then all hidden with the shared intro
 * setting turned off; the back commands step the other way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Reactive.Linq;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using ReactiveUI;
using Sentry;

namespace ALNERIO.Achievo.ViewModels
{
    public class HomePopupViewModel : ReactiveObject
    {
        #region AppLanguageProperties

        /// <summary>
        /// The six header strings stay null unless getLanguage finds a translation entry for the
        /// user's culture.
        /// </summary>
        private string achievoHeader;

        public string AchievoHeader
        {
            get => achievoHeader;
            set => this.RaiseAndSetIfChanged(ref achievoHeader, value);
        }

        private string achievoHeaderText;

        public string AchievoHeaderText
        {
            get => achievoHeaderText;
            set => this.RaiseAndSetIfChanged(ref achievoHeaderText, value);
        }

        private string homeHeader;

        public string HomeHeader
        {
            get => homeHeader;
            set => this.RaiseAndSetIfChanged(ref homeHeader, value);
        }

        private string homeHeaderText;

        public string HomeHeaderText
        {
            get => homeHeaderText;
            set => this.RaiseAndSetIfChanged(ref homeHeaderText, value);
        }

        private string redeemableHeader;

        public string RedeemableHeader
        {
            get => redeemableHeader;
            set => this.RaiseAndSetIfChanged(ref redeemableHeader, value);
        }

        private string redeemableHeaderText;

        public string RedeemableHeaderText
        {
            get => redeemableHeaderText;
            set => this.RaiseAndSetIfChanged(ref redeemableHeaderText, value);
        }

        #endregion

        /// <summary>
        /// Every step command sets the three panel flags together, and the constructor does the
        /// same, so at most one of them is true at a time.
        /// </summary>
        private bool isWelcomeVisible;

        private bool isPointSummaryVisible;

        private bool isHomeSummaryVisible;

        public bool IsHomeSummaryVisible
        {
            get => isHomeSummaryVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isHomeSummaryVisible, value);
            }
        }

        //Menu Summary Vars
        private bool isMenuSummaryVisible;
        public bool IsMenuSummaryVisible
        {
            get => isMenuSummaryVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isMenuSummaryVisible, value);
            }
        }
        /// <summary>
        /// The totals start as "0" so the view shows zero until getBalancePoints finishes, and it
        /// keeps showing zero if the fetch throws.
        /// </summary>
        private string balancePoints = "0";
        public string BalancePoints
        {
            get => balancePoints;
            set
            {
                this.RaiseAndSetIfChanged(ref balancePoints, value);
            }
        }
        private string earnedPoints = "0";
        public string EarnedPoints
        {
            get => earnedPoints;
            set
            {
                this.RaiseAndSetIfChanged(ref earnedPoints, value);
            }
        }
        private string redeemedPoints = "0";
        public string RedeemedPoints
        {
            get => redeemedPoints;
            set
            {
                this.RaiseAndSetIfChanged(ref redeemedPoints, value);
            }
        }

        public bool IsPointSummaryVisible
        {
            get => isPointSummaryVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isPointSummaryVisible, value);
            }
        }

        public bool IsWelcomeVisible
        {
            get => isWelcomeVisible;
            set
            {
                this.RaiseAndSetIfChanged(ref isWelcomeVisible, value);
            }
        }

        public ReactiveCommand<Unit, Unit> HomeBackCommand { get; }
        public ReactiveCommand<Unit, Unit> HomeNextCommand { get; }
        public ReactiveCommand<Unit, Unit> WelcomeSummaryNextCommand { get; }
        public ReactiveCommand<Unit, Unit> PointSummaryBackCommand { get; }
        public ReactiveCommand<Unit, Unit> PointSummaryNextCommand { get; }
        public ReactiveCommand<Unit, Unit> CloseCommand { get; }

        /// <summary>
        /// getLanguage runs synchronously first, so the headers are set before any binding reads
        /// them. getBalancePoints is async void and runs last, so its totals arrive later through
        /// property change notifications.
        /// </summary>
        public HomePopupViewModel()
        {
            //set app language
            getLanguage();
            IsWelcomeVisible = true;
            IsPointSummaryVisible = false;
            IsHomeSummaryVisible = false;
            #region Inititializing Commands.
            // Create discards the IObservable the private methods return. Because those methods
            // only queue their flag changes on the main thread, a command can complete before the
            // panels actually switch.
            HomeBackCommand = ReactiveCommand.Create(() => { HomeBackExcuteCommand(); });
            HomeNextCommand = ReactiveCommand.Create(() => { HomeNextExcuteCommand(); });
            WelcomeSummaryNextCommand = ReactiveCommand.Create(() => { WelcomeSummaryNextExcuteCommand(); });
            PointSummaryBackCommand = ReactiveCommand.Create(() => { PointSummaryBackExcuteCommand(); });
            PointSummaryNextCommand = ReactiveCommand.Create(() => { PointSummaryNextExcuteCommand(); });
            CloseCommand = ReactiveCommand.Create(() => { CloseExcuteCommand(); });
            #endregion

            // Exceptions thrown inside a command are pushed to ThrownExceptions. Subscribing here
            // sends them to Sentry instead of leaving them to ReactiveUI's default exception
            // handler.
            HomeBackCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            HomeNextCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            WelcomeSummaryNextCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            PointSummaryBackCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            PointSummaryNextCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
            CloseCommand.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));

            getBalancePoints();
        }

        private void getLanguage()
        {
            try
            {
                // The JSON is parsed again on every construction and overwrites the shared
                // MultiLanguage list. If parsing throws, the catch below logs the error and every
                // header stays null.
                AppConstants.ApiUrl.MultiLanguage = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);
                var LangList = AppConstants.ApiUrl.MultiLanguage;
                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    // Both sides are lower-cased, so culture "EN-us" matches CultureName "en-US",
                    // and the first match wins if there are duplicates. When nothing matches, the
                    // shared SelectedCultureTrans becomes null and the headers are left unchanged.
                    AppConstants.ApiUrl.SelectedCultureTrans = LangList.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();
                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        AchievoHeader = AppConstants.ApiUrl.SelectedCultureTrans.AchievoTrans;
                        AchievoHeaderText = AppConstants.ApiUrl.SelectedCultureTrans.AchievoPopupTrans;
                        HomeHeader = AppConstants.ApiUrl.SelectedCultureTrans.HomePageTrans;
                        HomeHeaderText = AppConstants.ApiUrl.SelectedCultureTrans.HomePopupTrans;
                        RedeemableHeader = AppConstants.ApiUrl.SelectedCultureTrans.ReedembalePoints;
                        RedeemableHeaderText = AppConstants.ApiUrl.SelectedCultureTrans.RedeemPopupTrans;
                    }
                }
                else
                {
                    // A null or empty culture only logs a message and leaves SelectedCultureTrans
                    // as it was.
                    Console.WriteLine("failed language");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Being async void, this cannot be awaited by the constructor. It catches its own
        /// exceptions so that a failure does not escape to the synchronization context.
        /// </summary>
        private async void getBalancePoints(){
            try
            {
                // The fetch uses the shared bearer token. A null result shows a toast and keeps
                // the freshly constructed PointsSummary, so the totals then show that object's
                // default field values rather than the "0" strings.
                var Balance = await App.PagesService.FetchPoints(AppConstants.bearerToken);
                PointsSummary nPoints = new PointsSummary();
                if (Balance != null)
                {
                    nPoints = Newtonsoft.Json.JsonConvert.DeserializeObject<PointsSummary>(Balance.Content);
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Points Summary could not be refreshed");
                }
                // nPoints can be null only when the response content deserializes to null, for
                // example a JSON "null" body; each total then falls back to "0".
                BalancePoints = nPoints != null ? nPoints.endingBalance.ToString() : "0";
                EarnedPoints = nPoints != null ? nPoints.totalEarned.ToString() : "0";
                RedeemedPoints = nPoints != null ? nPoints.totalRedeemed.ToString() : "0";
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Closing only turns off the shared intro setting and leaves the panel flags unchanged.
        /// The try covers only the scheduling call, not the queued assignment.
        /// </summary>
        private IObservable<Unit> CloseExcuteCommand()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () => 
                {
                    AppConstants.Settings.ShouldShowIntroBlocks = false;
                });
            }
            catch (Exception ex)
            {

            }
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Steps back from the home summary to the point summary.
        /// </summary>
        private IObservable<Unit> HomeBackExcuteCommand()
        {
            MainThread.BeginInvokeOnMainThread(() => {
                try
                {
                    IsHomeSummaryVisible = false;
                    IsWelcomeVisible = false;
                    IsPointSummaryVisible = true;
                }
                catch (Exception ex)
                {

                }
            });
            
            // Observable.Return emits a single Unit and completes at once; the command ignores it.
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// This is the last step. It hides all three panels and turns off the same intro setting
        /// that CloseCommand turns off.
        /// </summary>
        private IObservable<Unit> HomeNextExcuteCommand()
        {
            MainThread.BeginInvokeOnMainThread(() => {
                try
                {
                    IsHomeSummaryVisible = false;
                    IsWelcomeVisible = false;
                    IsPointSummaryVisible = false;
                    AppConstants.Settings.ShouldShowIntroBlocks = false;
                }
                catch (Exception ex)
                {

                }
            });
            
            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Moves from the welcome panel to the point summary.
        /// </summary>
        private IObservable<Unit> WelcomeSummaryNextExcuteCommand()
        {
            MainThread.BeginInvokeOnMainThread(()=> {
                try
                {
                    IsHomeSummaryVisible = false;
                    IsWelcomeVisible = false;
                    IsPointSummaryVisible = true;
                }
                catch (Exception ex)
                {

                }
            });
           
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Steps back from the point summary to the welcome panel, which matches the state the
        /// constructor sets.
        /// </summary>
        private IObservable<Unit> PointSummaryBackExcuteCommand()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    IsHomeSummaryVisible = false;
                    IsWelcomeVisible = true;
                    IsPointSummaryVisible = false;
                }
                catch (Exception ex)
                {

                }
            });
           
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Moves from the point summary to the home summary, where HomeNext or HomeBack can follow.
        /// </summary>
        private IObservable<Unit> PointSummaryNextExcuteCommand()
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                try
                {
                    IsHomeSummaryVisible = true;
                    IsWelcomeVisible = false;
                    IsPointSummaryVisible = false;
                }
                catch (Exception ex)
                {

                }
            });
            
            return Observable.Return(Unit.Default);
        }
    }
}
