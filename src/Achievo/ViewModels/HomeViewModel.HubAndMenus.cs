using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Threading.Tasks;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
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
    /// hub) and its command handlers, which hand on to the older ones in the other parts of this
    /// class.
    /// </summary>
    public partial class HomeViewModel : ReactiveObject
    {
        /// <summary>
        /// Hub page id from the programme configuration; read once per view-model.
        /// </summary>
        private string hubPageId;

        /// <summary>
        /// Reads the hub page id from the programme configuration (GetConfig) the first time it is
        /// needed.
        /// </summary>
        private async Task<string> GetHubPageId()
        {
            if (string.IsNullOrEmpty(hubPageId))
            {
                ServiceResponse response = await App.PagesService.GetConfig(AppConstants.bearerToken);
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    hubPageId = JsonConvert.DeserializeObject<ConfigResponse>(response.Content).HubPageID;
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
                ServiceResponse response = await App.PagesService.GetHubPIndividualComponents(AppConstants.bearerToken, await GetHubPageId(), isCachedData);
                if (response.StatusCode != HttpStatusCode.OK)
                    return;

                hubPageResponse.HubData hubData = JsonConvert.DeserializeObject<hubPageResponse.HubData>(response.Content);
                List<hubPageResponse.Item> hubItems = hubData.HubDatas.SelectMany(row => row.Items).Where(item => item.hasAccess).ToList();

                // Each contest card's Id is the item's JSON, which HubItemTappedCommand reads back;
                // the item's text is the description handed to the page it opens.
                ItemsContest = new ObservableCollection<ContestCarousel>(hubItems.Where(x => string.IsNullOrEmpty(x.messageType)).Select(item => new ContestCarousel
                {
                    Id = JsonConvert.SerializeObject(item),
                    Title1 = GetHubItemName(item),
                    ImageSource = "contest_image_1.png",
                    htmlContent = item.text
                }));
                ShowContestLabel = ItemsContest.Count > 0;
                // The home view shows a preview of three items and a "ViewAll" tile; the full
                // contest view shows them all.
                if (!ContestFullView)
                {
                    showLimitedContestData();
                }

                if (!isViewAllToggle)
                {
                    var banners = new ObservableCollection<BannerCarousel>();
                    var news = new ObservableCollection<BannerCarousel>();
                    foreach (var item in hubItems.Where(x => !string.IsNullOrEmpty(x.messageType)))
                    {
                        // Banner messages feed the carousel at the top; any other message type is
                        // news.
                        var target = item.messageType.ToLower() == "banner" ? banners : news;
                        foreach (var articleItem in await GetMessageArticles(item.selectedItem.id))
                        {
                            target.Add(articleItem);
                        }
                    }
                    Items = banners;
                    ItemsNews = news;
                    ShowBannerSection = banners.Count > 0;
                    ShowNewsLabel = news.Count > 0;
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            finally
            {
                ShowContestLoader = false;
                ShowBannerLoader = false;
            }
        }

        /// <summary>
        /// The item's name in the user's culture, else the selected item's name.
        /// </summary>
        private static string GetHubItemName(hubPageResponse.Item item)
        {
            string name = Global.userdata.culture?.ToLower() == "fr-fr" ? item.displayName?.FrFR : item.displayName?.EnGB;
            return string.IsNullOrEmpty(name) ? item.selectedItem?.name : name;
        }

        /// <summary>
        /// The articles of one message page as carousel items. argument carries what
        /// ArticleItemTappedCommand needs: message page id, article id, image and teaser, joined by
        /// "&amp;split&amp;".
        /// </summary>
        private async Task<List<BannerCarousel>> GetMessageArticles(string messagePageId)
        {
            ServiceResponse response = await App.PagesService.GetMessagePageArticle(AppConstants.bearerToken, messagePageId);
            if (response.StatusCode != HttpStatusCode.OK)
                return new List<BannerCarousel>();

            var messagePage = JsonConvert.DeserializeObject<hubPageResponse.MessagePageItems>(response.Content);
            return messagePage.Articles.Select(articleItem => new BannerCarousel
            {
                Id = articleItem.Id,
                Title = articleItem.Title,
                carouselImage = articleItem.TeaserImage,
                Description = articleItem.TeaserText,
                argument = messagePageId + "&split&" + articleItem.Id + "&split&" + articleItem.TeaserImage + "&split&" + articleItem.TeaserText
            }).ToList();
        }

        /// <summary>
        /// Training hub tab: the articles of the hub page's components (GetHubDataAsync, cached for
        /// offline use).
        /// </summary>
        public async void getTypeHubPageComponents()
        {
            try
            {
                ServiceResponse response = await App.hubService.GetHubDataAsync(await GetHubPageId());
                if (response.StatusCode != HttpStatusCode.OK)
                    return;

                HubPageData hubPage = JsonConvert.DeserializeObject<HubPageData>(response.Content);
                ItemsHubPage = new ObservableCollection<HubPageCarousel>(hubPage.Components.OrderBy(x => x.DisplayOrder).SelectMany(x => x.Data.Articles).Select(articleItem => new HubPageCarousel
                {
                    Title = articleItem.Title,
                    TeaserText = articleItem.TeaserText,
                    TeaserImage = articleItem.TeaserImage
                }));
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Fetches the server menu into Data.MenuList, which the menu dispatchers and the profile
        /// menu read. The invoice claim entry's id becomes the claim configuration, as the profile
        /// menu's loader does, and the first four entries fill the home drawer's four slots.
        /// </summary>
        public async void getUserMenus()
        {
            try
            {
                ServiceResponse response = await App.menuService.GetMenus(AppConstants.bearerToken);
                if (response.StatusCode != HttpStatusCode.OK)
                    return;

                Data.MenuList = JsonConvert.DeserializeObject<ObservableCollection<MenuModel.MenuItem>>(response.Content);
                foreach (var menuItem in Data.MenuList.Concat(Data.MenuList.SelectMany(x => x.Children)).Where(x => x.MenuType.Equals("invoiceClaimSubmission")))
                {
                    AppConstants.Settings.InvoiceClaimConfig = StringUtil.ExtractGuid(menuItem.Url);
                }

                // A slot shows the entry's name in the user's culture; the page passes that text
                // back to ExecuteMenuGroupClickCommand when the slot is tapped.
                var slots = Data.MenuList.Take(4).ToList();
                string SlotName(int i) => i < slots.Count ? slots[i].Translations[Global.userdata.culture] : null;
                string SlotIcon(int i) => i < slots.Count ? slots[i].MenuIcon : string.Empty;
                UploadInvoice = SlotName(0);
                UploadScan = SlotName(1);
                SelExistFile = SlotName(2);
                ViewInvoiceAll = SlotName(3);
                FirstMenuIcon = SlotIcon(0);
                SecondMenuIcon = SlotIcon(1);
                ThirdMenuIcon = SlotIcon(2);
                FourthMenuIcon = SlotIcon(3);
                Menu1Visibility = slots.Count > 0;
                Menu2Visibility = slots.Count > 1;
                Menu3Visibility = slots.Count > 2;
                Menu4Visibility = slots.Count > 3;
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
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    AppConstants.ApiUrl.pointsData = JsonConvert.DeserializeObject<PointsSummary>(response.Content);
                    PointsSummaryDisplay = AppConstants.ApiUrl.pointsData.endingBalance.ToString();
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
                if (response.StatusCode != HttpStatusCode.OK)
                    return;

                var result = JsonConvert.DeserializeObject<hubPageResponse.UserProfilePic>(response.Content);
                if (!string.IsNullOrEmpty(result.profileImage))
                {
                    byte[] imageBytes = Convert.FromBase64String(result.profileImage.Split(',')[1]);
                    Global.editProfile.ImageURL = imageBytes;
                    ProfileImage = ImageSource.FromStream(() => new MemoryStream(imageBytes));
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
                if (response.StatusCode != HttpStatusCode.OK)
                    return;

                ItemsMostRedeemed = new ObservableCollection<MostRedeemedItems>(JsonConvert.DeserializeObject<List<MostRedeemedResponse>>(response.Content).Select(product => new MostRedeemedItems
                {
                    Name = product.Name,
                    Points = product.Points,
                    ImageURL = ImageSource.FromUri(new Uri(product.PrimaryImageUrl))
                }));
                IsMostRedeemVisible = ItemsMostRedeemed.Count > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// The profile button opens the profile menu.
        /// </summary>
        private async void ProfileExecuteCommand()
        {
            await Application.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage());
        }

        /// <summary>
        /// The "ViewAll" switch between the contest preview and the full contest list.
        /// </summary>
        private void HubItemExecuteCommand()
        {
            HubItemTappedCommand("ViewAll");
        }

        private void ExecuteViewAllCommand()
        {
            HubItemTappedCommand("ViewAll");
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
        private async void ExecuteAddInvoiceCommand()
        {
            try
            {
                await claimBtnTapped();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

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
        /// The home drawer's menu taps go to the profile menu's dispatcher, which routes a menu
        /// name to its page.
        /// </summary>
        public IObservable<Unit> ExecuteMenuGroupClickCommand(string menuNme)
        {
            return ProfileMenuPageViewModel.MenuRouter.ExecuteMenuGroupClickCommand(menuNme);
        }
    }
}
