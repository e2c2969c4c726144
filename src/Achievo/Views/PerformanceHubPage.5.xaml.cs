using System.Net;
using Achievo.Common;
using Achievo.Services;
using ALNERIO.Achievo.ViewModels;
using Microcharts;
using Mopups.Services;
using ReactiveUI;
using ReactiveUI.Maui;
using SkiaSharp;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.Views;

[XamlCompilation(XamlCompilationOptions.Compile)]

public partial class PerformanceHubPage : ReactiveContentPage<PerformanceHubPageViewModel>
{

    public readonly struct JobTitle
    {
        public static readonly string Individual ="Individual";
        public static readonly string Individual_JobtTitleId = "325f5c6e78864a7e8522efd189cf66a7";

        public static readonly string Team ="Department";
        public static readonly string Team_JobtTitleId = "6dfa841b1b6041b38a27b10dca4e1d8a";


    }

    public List<LeaderBoardModel> MockedData = new List<LeaderBoardModel>()
    {
        new LeaderBoardModel()
        {
            Rank=1,
            ImgSrc="user.png",
            Username="Ext. Alex Morgan",
            Result=21500,
            OrganisationName = "Demo Org"
        },
         new LeaderBoardModel()
        {
            Rank=2,
            ImgSrc="user.png",
            Username="Ext. Jamie Rivera",
            Result=21500,
            OrganisationName = "Demo Org"
        },
          new LeaderBoardModel()
        {
            Rank=3,
            ImgSrc="user.png",
            Username="Ext. Sam Taylor",
            Result=21500,
            OrganisationName = "Demo Org"
        },
           new LeaderBoardModel()
        {
            Rank=4,
            ImgSrc="user.png",
            Username="Ext. Casey",
            Result=21500,
            OrganisationName = "Demo Org"
        },
            new LeaderBoardModel()
        {
            Rank=5,
            ImgSrc="user.png",
            Username="Ext. Jordan Lee",
            Result=21500,
            OrganisationName = "Demo Services"
        }
    };
    [SetsRequiredMembers]
    public PerformanceHubPage()
    {
        InitializeComponent();
        keyid = DateTime.Now.Ticks.ToString();
        ViewModel = new PerformanceHubPageViewModel(keyid);

        GetCollection<ActivityResult>(keyid)
            .Subscribe(results =>
            {
                ViewModel.Update(results);


            });
        this.WhenActivated(disposables =>
        {

            ViewModel.BackPage = ReactiveCommand.Create(this.OnCloseClicked).DisposeWith(disposables);
            ViewModel.SelectedCommand = ReactiveCommand.CreateFromTask<object>(this.SelectedCommand).DisposeWith(disposables);
            access_token = Helper.GetValue("access_token");
            EmployeeId = Helper.GetValue("employeeId");
            CustomerId = Helper.GetValue("customerId");
            if (ViewModel.Onboarding_Achievo?.Length > 0)
            {
                bottomSheetBackHomePOST.IsVisible = true;
                BottomSheetBackHome.IsVisible = true;
                this.OnboardingScrollView.ScrollToAsync(0, 100, false);
            }

            if (ViewModel.Onboarding_Achievo == null || ViewModel.Onboarding_Achievo.Length <= 0)
            {
                if (Preferences.ContainsKey("Onboarding_Achievo"))
                    ViewModel.Onboarding_Achievo = Preferences.Get("Onboarding_Achievo", "");
            }

        });

        Lists = new ObservableCollection<LeaderBoardModel>(MockedData);
        ContributorsCollectionView.ItemsSource = Lists;
        BindingContext = this;
    }

    bool IsLimitReached;

    public ObservableCollection<LeaderBoardModel> Lists { get; set; } = new ObservableCollection<LeaderBoardModel>();
    public LeaderBoardModel SelectedItem { get; set; }
    private void ListView_ItemAppearing(object sender, ItemVisibilityEventArgs e)
    {

    }
    private void ContributorsCollectionView_RemainingItemsThresholdReached(object sender, EventArgs e)
    {

    }
    public string playlistId;
    public void UpdateDonutTaskNotifications(List<ActivityResult> results)
    {
        PlayListInfo playListInfo = ProjectStats.Load();
        playlistId = playListInfo?.Id;
        if (playlistId == null)
            return;

        Subscription subscription = Subscription.Load();
        SubscriptionId = subscription?.Id;

        if (SubscriptionId == null)
            return;

        int total =  int.Parse(playListInfo.TotalTasks);
        int complete = results.Count(x => x.ActivityStatus.Complete);

        Task.Run(async () =>
        {
#if ANDROID

            try
            {
                await activityTracker.UpdateTaskCompletion(playlistId, total, complete);

                if (complete == total)
                {
                    await activityTracker.UpdatePlaylistCompletion(playlistId, 100);
                }

            }
            catch(Exception e)
            {
                Sentry.SentrySdk.CaptureException(e);
            }
#endif
        });

    }

    public string? keyid;
    public IObservable<T> GetCollection<T>(string keyid)
    {

        return Observable.FromEventPattern<SubscriptionChangingEventHandler<ActivityResult>,
                SubscriptionChangingEventArgs<ActivityResult>>(
                    h => ViewModel.TargetInProgress.Target.CollectionChanging += h,
                    h => ViewModel.TargetInProgress.Target.CollectionChanging -= h)
                .Select(ep => ep.EventArgs.Target.Collection)
                .Cast<IObservable<T>>()
                .Concat()
                .ObserveOn(RxApp.MainThreadScheduler);

    }

    public async Task OnCloseClicked()
    {
        if (ViewModel?.Onboarding_Achievo != null)
            if (ViewModel.Onboarding_Achievo.Equals("1009"))
                this.OnBackHomeclicked();

        await Shell.Current.GoToAsync($"//{nameof(DashBoardPage)}");

    }
    static int pageCount = 0;
    public async Task SelectedCommand(object? item)
    {
        if (item as string == null)
            return;

        var trainingItem = (string)item;

        if (trainingItem.Equals("missingActivities"))
        {
            if(OperatingSystem.IsWindows())
                await Shell.Current.GoToAsync($"///{nameof(DashBoardPage)}", new Dictionary<string, object>
            {
                 {"message", TrainingItem.FromTask(ViewModel.GetTaskMode())}
            });
            else
                await Shell.Current.GoToAsync($"{nameof(DashBoardPage)}", new Dictionary<string, object>
            {
                 {"message", TrainingItem.FromTask(ViewModel.GetTaskMode())}
            });


        }
        else if (trainingItem.Equals("missingEvaluation"))
        {

        }
        else if (trainingItem.Equals("activePlaylist"))
        {
            if (OperatingSystem.IsWindows())
                await Shell.Current.GoToAsync($"///{nameof(TimelineViewPage)}");
            else
                await Shell.Current.GoToAsync($"{nameof(TimelineViewPage)}");
        }
    }

    public async void OnMissedActivitiesClick(object sender, EventArgs args)
    {
        if (string.IsNullOrEmpty(Preferences.Get("employeeId", "")) || string.IsNullOrEmpty(Preferences.Get("customerId", "")))
        {
            // Handle case where Employee ID or Customer ID is empty
            return; // Exit method
        }

        if (OperatingSystem.IsWindows())
            await Shell.Current.GoToAsync($"///{nameof(DashBoardPage)}", new Dictionary<string, object>
            {
                 {"message", TrainingItem.FromTask(ViewModel.TrainingItems.Training)}
            });
        else
        {
            await Shell.Current.GoToAsync($"{nameof(DashBoardPage)}", new Dictionary<string, object>
            {
                 {"message", TrainingItem.FromTask(ViewModel.TrainingItems.Training)}
            });
        }
        return; // Exit method
    }
    public async void OnNextCommand(object sender, EventArgs args)
    {
        access_token = Helper.GetValue("access_token");
        var start = DateTime.UtcNow.AddDays(-7);
        var end = DateTime.UtcNow;
        if (Preferences.ContainsKey("WeeklyPage"))
        {
            Preferences.Set("WeeklyPage", ++pageCount);

        }
        else
        {
            Preferences.Set("WeeklyPage", ++pageCount);
        }
        var pageNo = Preferences.Get("WeeklyPage", 0);
        UpdateEventCommand command = new UpdateEventCommand(HttpStatusCode.OK);
        LeaderBoardsSummaryResponse result = await ActivityTracker.GetLeaderBoardsAsync(Preferences.Get("access_token", ""), start, end, pageNo);
        if (result.TotalSummaryCount != 0)
        {

            ContributorsCollectionView.ItemsSource = null;
            Lists.Clear();
            foreach (var item in result.LeaderBoardsSummaryList)
            {  
                Lists.Add(new LeaderBoardModel { Rank = pageNo * 5 + Lists.Count + 1, ImgSrc = "user.png", Username = item.FullName, Result = item.TrackedActivityViaAppSumDuration, OrganisationName = item.CollectiveOrganizationName, FirstName = item.FirstName, LastName = item.LastName, FullName = item.FullName, EmployeeCollectiveOrganizationId = item.EmployeeCollectiveOrganizationId, TrackedActivityViaAppSumDuration = item.TrackedActivityViaAppSumDuration });
            }
            ContributorsCollectionView.ItemsSource = Lists;
            IsLimitReached = false;
        }
        else
        {
            IsLimitReached = true;
        }

    }
    public async void OnPreviousCommand(object sender, EventArgs args)
    {
        access_token = Helper.GetValue("access_token");
        var start = DateTime.UtcNow.AddDays(-7);
        var end = DateTime.UtcNow;
        if (pageCount -1 <= 0)
            pageCount = 1;

        if (Preferences.ContainsKey("WeeklyPage"))
        {
            Preferences.Set("WeeklyPage", --pageCount);

        }
        else
        {
            Preferences.Set("WeeklyPage", --pageCount);
        }
        var pageNo = Preferences.Get("WeeklyPage", 0);
        UpdateEventCommand command = new UpdateEventCommand(HttpStatusCode.OK);
        LeaderBoardsSummaryResponse result = await ActivityTracker.GetLeaderBoardsAsync(Preferences.Get("access_token", ""), start, end, pageNo);
        if (result.TotalSummaryCount != 0)
        {

            ContributorsCollectionView.ItemsSource = null;
            Lists.Clear();
            foreach (var item in result.LeaderBoardsSummaryList)
            {
                Lists.Add(new LeaderBoardModel { Rank = pageNo * 5 + Lists.Count + 1, ImgSrc = "user.png", Username = item.FullName, Result = item.TrackedActivityViaAppSumDuration, OrganisationName = item.CollectiveOrganizationName, FirstName = item.FirstName, LastName = item.LastName, FullName = item.FullName, EmployeeCollectiveOrganizationId = item.EmployeeCollectiveOrganizationId, TrackedActivityViaAppSumDuration = item.TrackedActivityViaAppSumDuration });
            }
            ContributorsCollectionView.ItemsSource = Lists;
            IsLimitReached = false;
        }
        else
        {
            IsLimitReached = true;
        }

    }
    public async Task SummaryAssignment()
    {
        if (StaticLink.Status == 1)
        {

            await Shell.Current.GoToAsync($"{nameof(ProfileCntHubPage)}", new Dictionary<string, object> { { "Message", Lists.FirstOrDefault(x => x.Rank == 1) } });

        }
    }

    private async void OnIndividualClick(object sender, EventArgs e)
    {
        IndividualTabContent.IsVisible = true;
        TeamsTabContent.IsVisible = false;
        await ActivityTracker.GetJobTitleId(JobTitle.Individual_JobtTitleId);

        var end = DateTime.UtcNow;
        end = new DateTime(end.Year, end.Month, end.Day, 0, 0, 0, DateTimeKind.Utc);
        var start = end.AddDays(-7);
        var pageNumber = Preferences.Get("WeeklyPage", 0);

        LeaderBoardsSummaryResponse result = await ActivityTracker.GetLeaderBoardsAsync(Preferences.Get("access_token", ""), start, end, pageNumber, 5);
        if (result.TotalSummaryCount != 0)
        {

            ContributorsCollectionView.ItemsSource = null;

            Lists.Clear();
            foreach (var item in result.LeaderBoardsSummaryList)
            {
                Lists.Add(new LeaderBoardModel { Rank = pageNumber * 5 + Lists.Count + 1, ImgSrc = "user.png", Username = item.FullName, Result = item.TrackedActivityViaAppSumDuration, OrganisationName = item.CollectiveOrganizationName, FirstName = item.FirstName, LastName = item.LastName, FullName = item.FullName,  EmployeeCollectiveOrganizationId = item.EmployeeCollectiveOrganizationId, TrackedActivityViaAppSumDuration = item.TrackedActivityViaAppSumDuration });
            }
            ContributorsCollectionView.ItemsSource = Lists;
            IsLimitReached = false;
        }
        else
        {
            IsLimitReached = true;
        }
        if (RankCard.Background != (Brush)Microsoft.Maui.Controls.Application.Current.Resources["btnColourGrad"])
            await RankCard.FlipToX();
    }
    async Task OnTeamsClick(object sender, EventArgs e)
    {
        
        IndividualTabContent.IsVisible = false;
        TeamsTabContent.IsVisible = true;
        await ActivityTracker.GetJobTitleId(JobTitle.Team_JobtTitleId);

        var end = DateTime.UtcNow;
        end = new DateTime(end.Year, end.Month, end.Day, 0, 0, 0, DateTimeKind.Utc);
        var start = end.AddDays(-7);
        var pageNumber = Preferences.Get("WeeklyPage", 0);

        LeaderBoardsSummaryResponse result = await ActivityTracker.GetLeaderBoardsAsync(Preferences.Get("access_token", ""), start, end, pageNumber, 5);
        if (result.TotalSummaryCount != 0)
        {

            ContributorsCollectionView.ItemsSource = null;
            Lists.Clear();
            foreach (var item in result.LeaderBoardsSummaryList)
            {
                Lists.Add(new LeaderBoardModel { Rank = pageNumber * 5 + Lists.Count + 1, ImgSrc = "user.png", Username = item.FullName, Result = item.TrackedActivityViaAppSumDuration, OrganisationName = item.CollectiveOrganizationName, FirstName = item.FirstName, LastName = item.LastName, FullName = item.FullName, EmployeeCollectiveOrganizationId = item.EmployeeCollectiveOrganizationId, TrackedActivityViaAppSumDuration = item.TrackedActivityViaAppSumDuration });
            }
            ContributorsCollectionView.ItemsSource = Lists;
            IsLimitReached = false;
        }
        else
        {
            IsLimitReached = true;
        }
        if (RankCard.Background != (Brush)Microsoft.Maui.Controls.Application.Current.Resources["btnColourGrad"])

            await RankCard.FlipToX();
    }

    private static DataTemplate CreateLeaderBoardItemTemplate()
    {
        return new DataTemplate(() =>
        {
            var progressStop = new GradientStop();
            progressStop.SetBinding(GradientStop.ColorProperty, "ProgressColor");
            progressStop.SetBinding(GradientStop.OffsetProperty, "Percentage");

            var rowBackground = new LinearGradientBrush { EndPoint = new Point(1, 0) };
            rowBackground.GradientStops.Add(progressStop);
            rowBackground.GradientStops.Add(new GradientStop { Color = Colors.White, Offset = 1f });

            var rowGrid = new Grid
            {
                Padding = new Thickness(10),
                ColumnSpacing = 15,
                Background = rowBackground,
                RowDefinitions =
                {
                    new RowDefinition(GridLength.Auto),
                    new RowDefinition(GridLength.Auto)
                },
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(20)),
                    new ColumnDefinition(GridLength.Auto),
                    new ColumnDefinition(GridLength.Star),
                    new ColumnDefinition(GridLength.Auto)
                }
            };

            var rankLabel = new Label
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromArgb("#939393"),
                FontSize = 13
            };
            rankLabel.SetBinding(Label.TextProperty, "Rank");
            Grid.SetRowSpan(rankLabel, 2);
            rowGrid.Add(rankLabel, 0, 0);

            var avatarImage = new Image
            {
                HeightRequest = 35,
                WidthRequest = 35,
                Aspect = Aspect.AspectFill
            };
            avatarImage.SetBinding(Image.SourceProperty, "ImgSrc");

            var avatarFrame = new Frame
            {
                HeightRequest = 35,
                WidthRequest = 35,
                BackgroundColor = Colors.White,
                CornerRadius = 18,
                Padding = new Thickness(0),
                HasShadow = false,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.Center,
                Content = avatarImage
            };
            Grid.SetRowSpan(avatarFrame, 2);
            rowGrid.Add(avatarFrame, 1, 0);

            var usernameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.Black,
                FontFamily = "Metropolis-SemiBold",
                FontSize = 14
            };
            usernameLabel.SetBinding(Label.TextProperty, "Username");
            rowGrid.Add(usernameLabel, 2, 0);

            var organisationLabel = new Label
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Colors.Black,
                FontFamily = "Metropolis-Regular",
                FontSize = 12
            };
            organisationLabel.SetBinding(Label.TextProperty, "OrganisationName");
            rowGrid.Add(organisationLabel, 2, 1);

            var resultLabel = new Label
            {
                HorizontalOptions = LayoutOptions.EndAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                TextColor = Color.FromArgb("#333E47"),
                FontFamily = "Metropolis-SemiBold",
                FontSize = 14
            };
            resultLabel.SetBinding(Label.TextProperty, "Result");
            Grid.SetRowSpan(resultLabel, 2);
            rowGrid.Add(resultLabel, 3, 0);

            var cellGrid = new Grid();
            cellGrid.Add(rowGrid);

            return new ViewCell { View = cellGrid };
        });
    }
    
}
