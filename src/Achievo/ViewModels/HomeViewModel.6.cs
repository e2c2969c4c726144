using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Pages;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Networking;
using Newtonsoft.Json;
using ReactiveUI;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// The home page's loaders (hub, menus, points, profile picture, most redeemed items, training
    /// hub), its command handlers and its menu dispatcher. The handlers hand on to the older ones
    /// in the other parts of this class wherever one exists.
    /// </summary>
    public partial class HomeViewModel : ReactiveObject
    {
        /// <summary>
        /// Hub page id from the programme configuration; read once per view-model.
        /// </summary>
        private string hubPageId;

        /// <summary>
        /// Every hub item of the last load, so the contest view can go from the three-item preview
        /// to the full list without asking the server again.
        /// </summary>
        private ObservableCollection<ContestCarousel> allContestItems = new ObservableCollection<ContestCarousel>();

        /// <summary>
        /// Reads the hub page id from the programme configuration (GetConfig) the first time it is
        /// needed. Null when the configuration cannot be read.
        /// </summary>
        private async Task<string> GetHubPageId()
        {
            if (string.IsNullOrEmpty(hubPageId))
            {
                ServiceResponse response = await App.PagesService.GetConfig(AppConstants.bearerToken);
                if (response != null && response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    ConfigResponse config = JsonConvert.DeserializeObject<ConfigResponse>(response.Content);
                    hubPageId = config?.HubPageID;
                }
            }
            return hubPageId;
        }

        /// <summary>
        /// Loads the home hub: its items become the contest carousel, and its message items fill
        /// the banner carousel and the news list. After the "ViewAll" toggle (isViewAllToggle) only
        /// the contest list is rebuilt, for the mode just chosen. isCachedData lets the service
        /// answer from its cache first.
        /// </summary>
        public async void GetHubPageAllComponents(bool isViewAllToggle, bool isCachedData)
        {
            try
            {
                if (isViewAllToggle)
                {
                    ShowContestFullViewLoader = ContestFullView;
                    ShowContestLoader = !ContestFullView;
                }
                else
                {
                    ShowContestLoader = true;
                    ShowBannerLoader = true;
                }

                string pageId = await GetHubPageId();
                if (string.IsNullOrEmpty(pageId))
                    return;

                ServiceResponse response = await App.PagesService.GetHubPIndividualComponents(AppConstants.bearerToken, pageId, isCachedData);
                if (response == null || response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(response.Content))
                    return;

                hubPageResponse.HubData hubData = JsonConvert.DeserializeObject<hubPageResponse.HubData>(response.Content);
                List<hubPageResponse.Item> hubItems = hubData?.HubDatas?
                    .Where(row => row?.Items != null)
                    .SelectMany(row => row.Items)
                    .Where(item => item != null && item.hasAccess)
                    .ToList() ?? new List<hubPageResponse.Item>();

                var contests = new ObservableCollection<ContestCarousel>();
                foreach (var item in hubItems.Where(x => string.IsNullOrEmpty(x.messageType)))
                {
                    contests.Add(await BuildContestItem(item));
                }
                allContestItems = contests;
                ItemsContest = new ObservableCollection<ContestCarousel>(allContestItems);
                // The home view shows a preview of three items and a "ViewAll" tile; the full
                // contest view shows them all.
                if (!ContestFullView)
                {
                    showLimitedContestData();
                }
                ShowContestLabel = allContestItems.Count > 0;

                if (!isViewAllToggle)
                {
                    var banners = new ObservableCollection<BannerCarousel>();
                    var news = new ObservableCollection<BannerCarousel>();
                    foreach (var item in hubItems.Where(x => !string.IsNullOrEmpty(x.messageType)))
                    {
                        var articles = await GetMessageArticles(item.selectedItem?.id);
                        // Banner messages feed the carousel at the top; any other message type is
                        // news.
                        var target = item.messageType.ToLower() == "banner" ? banners : news;
                        foreach (var articleItem in articles)
                        {
                            target.Add(articleItem);
                        }
                    }
                    Items = banners;
                    ItemsNews = news;
                    CarouselPosition = 0;
                    ShowBannerSection = banners.Count > 0;
                    ShowNewsLabel = news.Count > 0;
                }
                IsPageLoaded = true;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                ShowContestLoader = false;
                ShowContestFullViewLoader = false;
                ShowBannerLoader = false;
            }
        }

        /// <summary>
        /// One carousel card for a hub item. Its Id is the item's JSON, which HubItemTappedCommand
        /// reads back; the item's text is the description handed to the page it opens. A promotion
        /// also shows what was achieved against its highest target.
        /// </summary>
        private async Task<ContestCarousel> BuildContestItem(hubPageResponse.Item item)
        {
            string itemJson = JsonConvert.SerializeObject(item);
            var contest = new ContestCarousel
            {
                Id = itemJson,
                Title1 = GetHubItemName(item),
                Title2 = "",
                Title3 = "",
                Title4 = "",
                Value1 = "",
                Value2 = "",
                Percentage = "",
                ImageSource = "contest_image_1.png",
                htmlContent = item.text,
                ShowContent = true,
                DefaultValue = false
            };

            if (item.type == "promotion" && item.selectedItem != null)
            {
                try
                {
                    ServiceResponse response = await App.PagesService.GetHubPIndividualComponents(AppConstants.bearerToken, item.selectedItem.id, itemJson);
                    if (response != null && response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                    {
                        var promotion = JsonConvert.DeserializeObject<hubPageResponse.AOTHubItem>(response.Content);
                        double highestTarget = promotion?.ContestTargets != null && promotion.ContestTargets.Count > 0 ? promotion.ContestTargets.Max(x => x.Target) : 0;
                        contest.Title2 = AppConstants.ApiUrl.SelectedCultureTrans?.Achieved;
                        contest.Value1 = promotion.Achieved.ToString();
                        contest.Title3 = AppConstants.ApiUrl.SelectedCultureTrans?.Target;
                        contest.Value2 = highestTarget.ToString();
                        if (highestTarget > 0)
                        {
                            var percent = (promotion.Achieved / highestTarget) * 100;
                            contest.Percentage = percent >= 100 ? "100%" : Math.Round(percent).ToString() + "%";
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            }
            return contest;
        }

        /// <summary>
        /// The item's name in the user's culture, else the selected item's display name or name.
        /// </summary>
        private static string GetHubItemName(hubPageResponse.Item item)
        {
            string name = null;
            if (item.displayName != null)
            {
                name = Global.userdata.culture?.ToLower() == "fr-fr" ? item.displayName.FrFR : item.displayName.EnGB;
            }
            if (string.IsNullOrEmpty(name))
            {
                name = !string.IsNullOrEmpty(item.selectedItem?.displayName) ? item.selectedItem.displayName : item.selectedItem?.name;
            }
            return name ?? string.Empty;
        }

        /// <summary>
        /// The articles of one message page as carousel items. argument carries what
        /// ArticleItemTappedCommand needs: message page id, article id, image and teaser, joined by
        /// "&amp;split&amp;".
        /// </summary>
        private async Task<List<BannerCarousel>> GetMessageArticles(string messagePageId)
        {
            var result = new List<BannerCarousel>();
            if (string.IsNullOrEmpty(messagePageId))
                return result;

            ServiceResponse response = await App.PagesService.GetMessagePageArticle(AppConstants.bearerToken, messagePageId);
            if (response == null || response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(response.Content))
                return result;

            var messagePage = JsonConvert.DeserializeObject<hubPageResponse.MessagePageItems>(response.Content);
            foreach (var articleItem in messagePage?.Articles ?? new List<hubPageResponse.Article>())
            {
                result.Add(new BannerCarousel
                {
                    Id = articleItem.Id ?? "",
                    Title = articleItem.Title ?? "",
                    Title1 = articleItem.ArticleDate.ToString("dd MMM yyyy"),
                    carouselImage = articleItem.TeaserImage ?? "",
                    Description = articleItem.TeaserText ?? "",
                    content = articleItem.Description ?? "",
                    argument = messagePageId + "&split&" + articleItem.Id + "&split&" + articleItem.TeaserImage + "&split&" + articleItem.TeaserText,
                    ShowContent = true
                });
            }
            return result;
        }

        /// <summary>
        /// Training hub tab: the articles of the hub page's components (GetHubDataAsync, cached for
        /// offline use). The "no content" text shows when there are none.
        /// </summary>
        public async void getTypeHubPageComponents()
        {
            try
            {
                IsLoaderVisible = true;
                string pageId = await GetHubPageId();
                ServiceResponse response = await App.hubService.GetHubDataAsync(pageId);
                var hubItems = new ObservableCollection<HubPageCarousel>();
                if (response != null && response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    HubPageData hubPage = JsonConvert.DeserializeObject<HubPageData>(response.Content);
                    foreach (var component in (hubPage?.Components ?? new List<Component>()).OrderBy(x => x.DisplayOrder))
                    {
                        foreach (var articleItem in component.Data?.Articles ?? new List<Models.Article>())
                        {
                            hubItems.Add(new HubPageCarousel
                            {
                                Title = articleItem.Title ?? "",
                                TeaserText = articleItem.TeaserText ?? "",
                                TeaserImage = articleItem.TeaserImage ?? ""
                            });
                        }
                    }
                }
                ItemsHubPage = hubItems;
                ShowTrainingHubLabel = hubItems.Count > 0;
                IsNoContentTextVisible = hubItems.Count == 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                IsLoaderVisible = false;
            }
        }

        /// <summary>
        /// Fetches the server menu into Data.MenuList (which the menu dispatchers search) and this
        /// view-model's menu. The invoice claim entry's id becomes the claim configuration, and the
        /// first four entries fill the home page's four menu slots (name, icon, visibility).
        /// </summary>
        public async void getUserMenus()
        {
            try
            {
                ServiceResponse response = await App.menuService.GetMenus(AppConstants.bearerToken);
                if (response == null || response.StatusCode != HttpStatusCode.OK || string.IsNullOrEmpty(response.Content))
                    return;

                Data.MenuList = JsonConvert.DeserializeObject<ObservableCollection<MenuModel.MenuItem>>(response.Content);
                menu = Data.MenuList;
                if (Data.MenuList == null)
                    return;

                foreach (var menuItem in Data.MenuList.Concat(Data.MenuList.Where(x => x.Children != null).SelectMany(x => x.Children)))
                {
                    if (menuItem.MenuType != null && menuItem.MenuType.Equals("invoiceClaimSubmission"))
                    {
                        AppConstants.Settings.InvoiceClaimConfig = StringUtil.ExtractGuid(menuItem.Url);
                    }
                }

                var primaryMenus = Data.MenuList.Take(4).ToList();
                var slotIcons = new string[4];
                var slotNames = new string[4];
                for (int i = 0; i < primaryMenus.Count; i++)
                {
                    // The slot shows the entry's name in the user's culture; the page passes that
                    // text back to ExecuteMenuGroupClickCommand when the slot is tapped.
                    string translatedName = null;
                    primaryMenus[i].Translations?.TryGetValue(Global.userdata.culture ?? string.Empty, out translatedName);
                    slotNames[i] = string.IsNullOrEmpty(translatedName) ? primaryMenus[i].Name : translatedName;
                    try
                    {
                        slotIcons[i] = primaryMenus[i].MenuIcon;
                    }
                    catch (Exception)
                    {
                        // MenuIcon throws for an entry with no icon name; its slot keeps the
                        // default icon.
                        slotIcons[i] = "settings.svg";
                    }
                }
                UploadInvoice = slotNames[0];
                UploadScan = slotNames[1];
                SelExistFile = slotNames[2];
                ViewInvoiceAll = slotNames[3];
                FirstMenuIcon = slotIcons[0] ?? string.Empty;
                SecondMenuIcon = slotIcons[1] ?? string.Empty;
                ThirdMenuIcon = slotIcons[2] ?? string.Empty;
                FourthMenuIcon = slotIcons[3] ?? string.Empty;
                Menu1Visibility = primaryMenus.Count > 0;
                Menu2Visibility = primaryMenus.Count > 1;
                Menu3Visibility = primaryMenus.Count > 2;
                Menu4Visibility = primaryMenus.Count > 3;
                isPrimaryMenuConfigured = primaryMenus.Count > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Fetches the points summary. The balance is shown on the page, and the whole summary is
        /// kept in AppConstants.ApiUrl.pointsData for the points summary popup.
        /// </summary>
        public async void getBalancePoints()
        {
            try
            {
                ServiceResponse response = await App.PagesService.FetchPoints(AppConstants.bearerToken);
                if (response != null && response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    PointsSummary points = JsonConvert.DeserializeObject<PointsSummary>(response.Content);
                    if (points != null)
                    {
                        PointsData = points;
                        AppConstants.ApiUrl.pointsData = points;
                        PointsSummaryDisplay = points.endingBalance.ToString();
                    }
                }
                else
                {
                    DependencyService.Get<IToast>().ShowToastMsg("Points Summary could not be refreshed");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Shows the signed-in user's picture on the profile button and keeps its bytes for the
        /// other pages. The value is a data URI; the part after the first comma is base64. Without
        /// a picture the default image stays.
        /// </summary>
        public async void getProfileImage()
        {
            try
            {
                ServiceResponse response = await App.PagesService.GetUserProfilePicture();
                if (response != null && response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    var result = JsonConvert.DeserializeObject<hubPageResponse.UserProfilePic>(response.Content);
                    if (result != null && !string.IsNullOrEmpty(result.profileImage))
                    {
                        byte[] imageBytes = Convert.FromBase64String(result.profileImage.Split(',')[1]);
                        Global.editProfile.ImageURL = imageBytes;
                        ProfileImage = ImageSource.FromStream(() => new MemoryStream(imageBytes));
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Rewards tab: the catalogue's most redeemed products (cached by the service under
        /// "GetMostRedeemedProducts" for offline use).
        /// </summary>
        public async void GetMostRedeemedProducts()
        {
            try
            {
                ServiceResponse response = await App.PagesService.GetMostRedeemedProducts(AppConstants.bearerToken, "10");
                IsMostRedeemAPIInvoked = true;
                var products = new ObservableCollection<MostRedeemedItems>();
                if (response != null && response.StatusCode == HttpStatusCode.OK && !string.IsNullOrEmpty(response.Content))
                {
                    var result = JsonConvert.DeserializeObject<List<MostRedeemedResponse>>(response.Content);
                    foreach (var product in result ?? new List<MostRedeemedResponse>())
                    {
                        products.Add(new MostRedeemedItems
                        {
                            Name = product.Name ?? "",
                            Points = product.Points,
                            ImageURL = !string.IsNullOrEmpty(product.PrimaryImageUrl) && Uri.TryCreate(product.PrimaryImageUrl, UriKind.Absolute, out var imageUri) ? ImageSource.FromUri(imageUri) : "placeholder.png"
                        });
                    }
                }
                ItemsMostRedeemed = products;
                IsMostRedeemVisible = products.Count > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The profile button opens the profile menu.
        /// </summary>
        private void ProfileExecuteCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage());
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }

        /// <summary>
        /// The hub tile without an item of its own: the "ViewAll" switch between the preview and
        /// the full contest list.
        /// </summary>
        private void HubItemExecuteCommand()
        {
            HubItemTappedCommand("ViewAll");
        }

        /// <summary>
        /// Opens the full contest list; it does nothing when the list is already open.
        /// </summary>
        private void ExecuteViewAllCommand()
        {
            if (ShowHomePage)
            {
                HubItemTappedCommand("ViewAll");
            }
        }

        /// <summary>
        /// Back from the full contest list to the home tab.
        /// </summary>
        private void ExecuteViewAllBackCommand()
        {
            ExecuteTheShowHomePageCommand();
        }

        /// <summary>
        /// Add invoice: the configured invoice claim opens the add-invoice page when it needs an
        /// invoice upload, else the invoice history (claimBtnTapped).
        /// </summary>
        private void ExecuteAddInvoiceCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    await claimBtnTapped();
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }
            });
        }

        /// <summary>
        /// Scan coupon: dealer selection once the camera is allowed (invoiceScanBtnTapped).
        /// </summary>
        private void ExecuteScanCouponCommand()
        {
            invoiceScanBtnTapped();
        }

        /// <summary>
        /// Redeem: the catalogue web page (crimgTapped).
        /// </summary>
        private void ExecuteRedeemCommand()
        {
            crimgTapped();
        }

        /// <summary>
        /// Opens the add-invoice page for a claim that needs an invoice upload (invoiceDetailsBtnTapped).
        /// </summary>
        private void NavigationAnimation()
        {
            invoiceDetailsBtnTapped();
        }

        /// <summary>
        /// Records the device's current network state, which the offline checks read.
        /// </summary>
        private void updateOfflineState()
        {
            AppConstants.NetworkStatus = Connectivity.Current.NetworkAccess;
        }

        /// <summary>
        /// Routes a home menu tap by menu name. The server entry is found by a case-insensitive
        /// name match or an exact match on its translation for the user's culture. Entries this
        /// page has its own handler for go to that handler; logout, the name-based pages and the
        /// other menu types go to the profile menu's dispatcher.
        /// </summary>
        public IObservable<Unit> ExecuteMenuGroupClickCommand(string menuNme)
        {
            MenuModel.MenuItem menuItem = Data.MenuList?.ToList().Where(x => (x.Name != null && x.Name.ToLower().Equals(menuNme.ToLower()))
                || (x.Translations != null && x.Translations.TryGetValue(Global.userdata.culture, out var translation) && translation == menuNme)).FirstOrDefault();
            string menuType = menuItem?.MenuType?.ToLower() ?? string.Empty;

            if (menuNme.Equals(AppConstants.ApiUrl.SelectedCultureTrans?.SettingsMenuTrans))
            {
                settingsBtnTapped();
            }
            else if (menuType == "invoiceclaimsubmission")
            {
                AppConstants.Settings.InvoiceClaimConfig = StringUtil.ExtractGuid(menuItem.Url);
                ExecuteAddInvoiceCommand();
            }
            else if (menuType == "invoiceclaimapproval")
            {
                uttMainBtn(menuItem);
            }
            else if (menuType == "couponclaimhistory")
            {
                invoiceClaimConfigBtnTapped(menuItem);
            }
            else if (menuType == "couponclaim")
            {
                invoiceScanBtnTapped();
            }
            else if (menuType == "contentmanaged")
            {
                saImgTapped(menuItem);
            }
            else if (menuType == "merchandise")
            {
                crimgTapped();
            }
            else if (menuType == "custombuiltpage")
            {
                // The claim history page reads its sales claim id from here.
                Global.salesClaimURL.salesClaimUrl = StringUtil.ExtractGuid(menuItem.Url);
                checkAccessAsync(menuNme);
            }
            else
            {
                return ProfileMenuPageViewModel.MenuRouter.ExecuteMenuGroupClickCommand(menuNme);
            }

            return Observable.Return(Unit.Default);
        }
    }
}
