/*
 * Supplies the intro carousel and the button that leaves it. The constructor builds three fixed
 * slides and publishes them through Items. It also creates GetStartCommand, whose errors are sent
 * to Sentry. Running the command sets the intro-blocks setting and pushes a login page. The page
 * chosen depends on whether AppConstants.instanceInfo is set. Construction errors are only written
 * to the console.
 */
using System;
using ReactiveUI;
using System.Collections.Generic;
using System.Reactive;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Constants;
using System.Collections.ObjectModel;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.Controls;
using Sentry;
using System.Reactive.Linq;
using Microsoft.Maui.ApplicationModel;

namespace ALNERIO.Achievo.ViewModels
{
    public class GetStartedContentPageViewModel : ReactiveObject
    {
        private IEnumerable<GetStart> _items;

        /// <summary>
        /// Gets or sets the items that will be shown in the carousel
        /// </summary>
        public IEnumerable<GetStart> Items
        {
            get => _items;
            set => this.RaiseAndSetIfChanged(ref _items, value);
        }

        public ReactiveCommand<Unit, Unit> GetStartCommand { get; }

        public GetStartedContentPageViewModel()
        {
            try
            {
                // The wrapped method queues navigation on the main thread and returns, so the
                // command completes before the page is pushed.
                GetStartCommand = ReactiveCommand.Create(() =>
                {
                    GetStratedCommand();
                });

                // *** Observe errors from the ThrownExceptions as a way to capture
                // *** errors from ReactveCommand methods that could not execute
                GetStartCommand.ThrownExceptions.Subscribe(ex => {
                    SentrySdk.CaptureException(ex);
                });

                // Slides appear in the order they are added: claim, earn, then shop. Trailing
                // spaces in the Title values are kept as written.
                ObservableCollection<GetStart> dataSource = new ObservableCollection<GetStart>();
                GetStart getStart = new GetStart();
                getStart.Title = "Claim ";
                getStart.Title1 = "Sales";
                getStart.carouselImage = "claims.png";
                getStart.Description = "Registering your sales or purchases can’t get simpler than this! Just follow claim instructions and start your rewarding journey.";
                GetStart getStart1 = new GetStart();
                getStart1.Title = "Earn";
                getStart1.Title1 = "Points";
                getStart1.carouselImage = "pointsgetstarted.png";
                getStart1.Description = "When your sale or purchase meets contest criteria, you can earn reward points. Head to “My Contests” to view list of active contests.";
                GetStart getStart2 = new GetStart();
                getStart2.Title = "Shop  ";
                getStart2.Title1 = "Online";
                getStart2.carouselImage = "shopping.png";
                getStart2.Description = "Accumulate your points and redeem them for attractive rewards from our comprehensive rewards catalogue.";
                dataSource.Add(getStart);
                dataSource.Add(getStart1);
                dataSource.Add(getStart2);


                // Items is assigned once here, which raises the change notification for the bound
                // carousel.
                Items = dataSource;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }
        private IObservable<Unit> GetStratedCommand()
        {
            try
            {
                // Navigation must run on the main thread. Errors inside this block are logged by
                // the inner catch and never reach the command.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    try
                    {
                        // The setting is set before the push, so it is already in place when the
                        // next page is built.
                        AppConstants.Settings.ShouldShowIntroBlocks = true;
                        // A null or empty instanceInfo opens LoginPageOrgCodeContentPage, and any
                        // other value opens LoginPage(false).
                        await Application.Current.MainPage.Navigation.PushAsync(string.IsNullOrEmpty(AppConstants.instanceInfo) ? new LoginPageOrgCodeContentPage() : new LoginPage(false));
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            // Returns a completed Unit immediately, and the command discards it.
            return Observable.Return(Unit.Default);
        }
    }
}
