/*
 * View model for a leaderboard page. The constructor first fills translated labels from a language
 * list held in shared constants, then starts an asynchronous load: it parses the incoming hub item
 * and, if access is granted, fetches the league entries and each member's profile picture. It then
 * works out each entry's progress against the top result and exposes everything through reactive
 * properties that raise change notifications. Both loaders are async void and the constructor does
 * not await them, so properties keep changing after construction returns. Failures are written to
 * the console and not passed on.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ReactiveUI;
using ALNERIO.Achievo.Constants;
using System.Collections.ObjectModel;
using System.Reactive;
using Microsoft.Maui.Storage;
using Microsoft.Maui.ApplicationModel;
using System.Linq;
using static ALNERIO.Achievo.Models.hubPageResponse;
using System.Net;
using Microsoft.Maui.Controls;
using System.Reactive.Linq;
using ALNERIO.Achievo.Models;
using Microsoft.Maui.Graphics;
using MvvmHelpers;
using ReactiveUI.Maui;
using ALNERIO.Achievo.Service.Services.Networking;


namespace ALNERIO.Achievo.ViewModels
{
    public class LeaderBoardPageViewModel : ReactiveObject
    {
        private ObservableCollection<LeagueItem> leagueItems;
        private bool isContentVisible;
        /// <summary>
        /// Row-based height of the list: 0 while loading, then 68 per entry once entries arrive.
        /// </summary>
        private int leaderBoardHeight;

        /// <summary>
        /// True only when the loaded collection has at least one entry.
        /// </summary>
        private bool leaderBoardframeVisible;
        private string currentUserName;
        /// <summary>
        /// Holds the current user's OrganisationName from their league entry, not a rank.
        /// </summary>
        private string currentUserPlace;
        private bool isLeaderBoardVisible;
        public bool IsLeaderBoardVisible
        {
            get => isLeaderBoardVisible;
            set => this.RaiseAndSetIfChanged(ref isLeaderBoardVisible, value);
        }
        public string CurrentUserPlace
        {
            get => currentUserPlace;
            set => this.RaiseAndSetIfChanged(ref currentUserPlace, value);
        }

        private string _UserText;
        public string UserText
        {
            get => _UserText;
            set => this.RaiseAndSetIfChanged(ref _UserText, value);
        }

        private string _AchievedText;
        /// <summary>
        /// Label filled from the selected culture's Achieved translation.
        /// </summary>
        public string Achieved
        {
            get => _AchievedText;
            set => this.RaiseAndSetIfChanged(ref _AchievedText, value);
        }

        public string CurrentUserName
        {
            get => currentUserName;
            set => this.RaiseAndSetIfChanged(ref currentUserName, value);
        }

        private string _LeaderBoardContentText;
        /// <summary>
        /// Label filled from the selected culture's FirstDemoTrans translation.
        /// </summary>
        public string LeaderBoardContentText
        {
            get => _LeaderBoardContentText;
            set => this.RaiseAndSetIfChanged(ref _LeaderBoardContentText, value);
        }
        public bool LeaderBoardframeVisible
        {
            get => leaderBoardframeVisible;
            set => this.RaiseAndSetIfChanged(ref leaderBoardframeVisible, value);
        }

        public int LeaderBoardHeight
        {
            get => leaderBoardHeight;
            set => this.RaiseAndSetIfChanged(ref leaderBoardHeight, value);
        }

        public bool IsContentVisible
        {
            get => isContentVisible;
            set => this.RaiseAndSetIfChanged(ref isContentVisible, value);
        }
        public bool IsLoaderVisible
        {
            get => isLoaderVisible;
            set => this.RaiseAndSetIfChanged(ref isLoaderVisible, value);
        }

        private ImageSource profileSource;

        public ImageSource ProfileSource
        {
            get => profileSource;
            set => this.RaiseAndSetIfChanged(ref profileSource, value);
        }

        public ObservableCollection<LeagueItem> LeagueItems
        {
            get => leagueItems;
            set => this.RaiseAndSetIfChanged(ref leagueItems, value);
        }

        public ReactiveCommand<Unit, Unit> BackButtonCommand { get; }
        /// <summary>
        /// Starts true so the loader shows from construction until the league load clears it.
        /// </summary>
        private bool isLoaderVisible = true;
        /// <summary>
        /// data is the JSON of a hub Item. getLanguage has no await, so its labels are set
        /// synchronously before the league load starts. The user name and place are reset to empty
        /// before the load can overwrite them with the current user's entry.
        /// </summary>
        public LeaderBoardPageViewModel(string data)
        {
            getLanguage();

            CurrentUserName = string.Empty;

            CurrentUserPlace = string.Empty;
            getLeaguePageComponents(data);

            BackButtonCommand = ReactiveCommand.Create(() =>
            {
                ExecuteBackButtonCommand();
            });

            // Sends exceptions raised inside the command to Sentry. Without a subscriber,
            // ReactiveUI hands them to its default exception handler.
            BackButtonCommand.ThrownExceptions.Subscribe(ex => Sentry.SentrySdk.CaptureException(ex));

            // Placeholder picture; the load replaces it when the current user's downloaded picture
            // is non-empty.
            ProfileSource = ImageSource.FromFile("user.png");
        }
        /// <summary>
        /// Overwrites the shared MultiLanguage list on every call. It matches CultureName to the
        /// user's culture by comparing lower-cased strings. An empty culture, or no matching entry,
        /// leaves the three labels unset. Parse errors are only logged.
        /// </summary>
        private async void getLanguage()
        {
            try
            {

                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);
                List<Language> lstLang = AppConstants.ApiUrl.MultiLanguage;

                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    AppConstants.ApiUrl.SelectedCultureTrans = lstLang.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();

                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        LeaderBoardContentText = AppConstants.ApiUrl.SelectedCultureTrans.FirstDemoTrans;
                        UserText = AppConstants.ApiUrl.SelectedCultureTrans.UserTrans;
                        Achieved = AppConstants.ApiUrl.SelectedCultureTrans.Achieved;
                    }
                }
                else
                {
                    Console.WriteLine("failed language");
                }
                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }


        /// <summary>
        /// Drives the page's visibility flags. It clears the content and list, loads the entries,
        /// decorates each one, and then shows the content. Each await resumes on the caller's
        /// context before touching bound properties.
        /// </summary>
        private async void getLeaguePageComponents(string data)
        {
            try
            {
                IsContentVisible = false;
                LeagueItems = new ObservableCollection<LeagueItem>();
                LeaderBoardHeight = 0;

                // The stored bearer token is passed to both the league request and every
                // profile-picture request.
                var bearerToken = await SecureStorage.GetAsync(AppStrings.BearerToken);

                Item Hubitem = JsonConvert.DeserializeObject<Item>(data);
                // Without access, the list stays as the empty collection created above, so the
                // frame below ends up hidden.
                if (Hubitem.hasAccess == true)
                {
                    IsLeaderBoardVisible = true;
                    var response_leagueHubPageResponse = await App.PagesService.GetHubPIndividualComponents(bearerToken, Hubitem.selectedItem.id, data, false);

                    // When NetworkConnector.CheckForOfflineData reports the response content, a
                    // toast is shown and the page navigates back. The method returns before any of
                    // the visibility flags below are set.
                    if (response_leagueHubPageResponse != null && NetworkConnector.CheckForOfflineData(response_leagueHubPageResponse.Content))
                    {
                        DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                        NetworkConnector.NavigateToPreviousPage();
                        return;
                    }

                    if (response_leagueHubPageResponse != null && response_leagueHubPageResponse.StatusCode == HttpStatusCode.OK)
                    {
                        LeagueHub leagueHub = JsonConvert.DeserializeObject<LeagueHub>(response_leagueHubPageResponse.Content);

                        // The leader's Result is the denominator for every Percentage below. An
                        // empty Items list gives 0, and the loop below then does not run.
                        double targetAmt = leagueHub.Items.Count > 0 ? leagueHub.Items.Max(a => a.Result) : 0;

                        // Profile pictures are requested one entry at a time, so N entries cost N
                        // sequential round trips after the league request.
                        foreach (var item in leagueHub.Items.ToList())
                        {
                            var response_userProfilePic = await App.PagesService.GetUserProfilePic(bearerToken, item.Id);
                            if (response_userProfilePic != null && response_userProfilePic.StatusCode == HttpStatusCode.OK)
                            {
                                UserProfilePic userProfilePic = JsonConvert.DeserializeObject<UserProfilePic>(response_userProfilePic.Content);

                                if (!string.IsNullOrEmpty(userProfilePic.profileImage))
                                {
                                    // profileImage is treated as a data URI: only the text after
                                    // the first comma is decoded as base64. For example,
                                    // "data:image/png;base64,QUJD" yields "QUJD".
                                    var base64ImageString = userProfilePic.profileImage.Split(',')[1];

                                    byte[] Base64Stream = Convert.FromBase64String(base64ImageString);

                                    // The factory builds a fresh MemoryStream over the same bytes
                                    // on each call, so the image can be read again.
                                    item.ImgSrc = ImageSource.FromStream(() => { return new System.IO.MemoryStream(Base64Stream); });

                                    if (item.IsCurrentUser)
                                    {
                                        ProfileSource = item.ImgSrc;
                                    }
                                }
                                else
                                {
                                    item.ImgSrc = ImageSource.FromFile("user.png");
                                }
                            }
                            else
                            {
                                item.ImgSrc = ImageSource.FromFile("user.png");
                            }
                            if (item.Result > 0)
                            {
                                // Gives a fraction of the leader's Result, rounded to two
                                // decimals. For example, Result 37 with a top of 80 gives
                                // 37/80*100 = 46.25, rounded to 46, then 0.46. The leader always
                                // gets 1. Entries with Result 0 or less keep their existing
                                // Percentage.
                                item.Percentage = Math.Round((item.Result / targetAmt) * 100) / 100;
                            }

                            // Other users' bars are white at 0 progress and light-tinted
                            // otherwise. The current user gets the stronger tint, and their name
                            // and organisation feed the header. Both branches set the same 0.5
                            // opacity.
                            if (!item.IsCurrentUser)
                            {
                                item.Opacity = 0.5;
                                if (item.Percentage == 0d)
                                {
                                    item.ProgressColor = Color.FromArgb("#ffffff");
                                }
                                else
                                {
                                    item.ProgressColor = Color.FromArgb("#fef4e9");
                                }
                            }
                            else
                            {
                                item.Opacity = 0.5;
                                item.ProgressColor = Color.FromArgb("#FBC381");
                                CurrentUserName = item.Username;
                                CurrentUserPlace = item.OrganisationName;
                            }
                        }
                        // The list is replaced by the deserialized collection. For example, 5
                        // entries give a height of 5 × 68 = 340.
                        LeagueItems = leagueHub.Items;
                        LeaderBoardHeight = LeagueItems.Count * 68;
                    }
                    IsLoaderVisible = false;
                }
                else
                {
                    IsLeaderBoardVisible = false;
                    DependencyService.Get<DependencyServices.IToast>().ShowToastMsg("No access to LeaderBoard");
                }
                IsLoaderVisible = false;
                IsContentVisible = true;
                // Counts whichever collection is current: the loaded entries, or the empty one
                // created at the start.
                LeaderBoardframeVisible = LeagueItems.Count > 0 ? true : false;
            }
            catch (System.Exception ex)
            {
                // On failure, the loader is hidden and the content shown; the frame flag and list
                // keep whatever they held when the exception occurred.
                System.Console.WriteLine(ex);
                IsLoaderVisible = false;
                IsContentVisible = true;
            }
        }


        /// <summary>
        /// Pushes the pop onto the main thread and returns immediately, so the returned observable
        /// completes before the navigation finishes.
        /// </summary>
        private IObservable<Unit> ExecuteBackButtonCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Application.Current.MainPage.Navigation.PopAsync();
            });

            return Observable.Return(Unit.Default);
        }
    }

    /// <summary>
    /// Reactive object with no properties or behaviour of its own.
    /// </summary>
    public class loaderViewModel : ReactiveObject
    {
        public loaderViewModel()
        {

        }
    }
}
