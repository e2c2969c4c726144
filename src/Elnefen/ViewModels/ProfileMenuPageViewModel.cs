/*
 * Backs the profile drawer page. It shows the signed-in user's name, mobile number, tier, points
 * balance and unread-notification count, builds the menu list from the server-supplied menu data,
 * and turns menu taps into page navigation. The public constructor runs language setup
 * synchronously. It then queues, on the main thread and in this order, the unread-count fetch
 * (with one token refresh on failure), the user fields and the menu build. Nearly all state it
 * reads or writes is global: user data, tokens, culture translations, settings and the cached menu
 * list. Pages opened from here therefore see the same values. Targets that can work offline are
 * gated by a cache-key check that passes whenever the device has internet.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Pages;
using ALNERIO.Achievo.Util;
using ALNERIO.Achievo.Views;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
            using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Net.NetworkInformation;
using System.Net.Security;
using System.Reactive;
using System.Reactive.Linq;
using System.Threading.Tasks;
namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// View model for the profile menu page. It derives from ReactiveObject, so each setter's
    /// RaiseAndSetIfChanged notifies bindings only when the new value differs from the stored one.
    /// </summary>
    public class ProfileMenuPageViewModel : ReactiveObject
    {

        #region Properties
        // Defines ReactiveCommand
        public ReactiveCommand<Unit, Unit> ClickedHeaderCommand { get; }
        #endregion

        /// <summary>
        /// Menu row tapped last. ExecuteRefreshItemsCommand compares each tap against it to choose
        /// between toggling the same row and switching rows. It starts null, so the first tap
        /// simply expands its row.
        /// </summary>
        MenuViewModel _oldMenu = null;
        /// <summary>
        /// Set once an unread-count failure has started a token refresh. It stops
        /// GetNotificationUnreadCount and updateTokenCall from calling each other without end. A
        /// later OK response clears it, so a token that expires afterwards can be refreshed again.
        /// </summary>
        private bool _countRefreshTried;
        private string _RedeemBtnText;
        /// <summary>
        /// Redeem button caption taken from the selected culture's translations. getLanguage
        /// shortens it when it runs past ten characters.
        /// </summary>
        public string RedeemBtnText
        {
            get { return _RedeemBtnText; }
            set { this.RaiseAndSetIfChanged(ref _RedeemBtnText, value); }
        }

        private string _BalancePointsText;
        /// <summary>
        /// Localized label for the balance line, set by getLanguage. It stays null when the user
        /// has no culture or no translation entry matches.
        /// </summary>
        public string BalancePointsText
        {
            get { return _BalancePointsText; }
            set { this.RaiseAndSetIfChanged(ref _BalancePointsText, value); }
        }
        private string pointsData;
        /// <summary>
        /// Ending balance of the global points data, as text. It is null when no points data has
        /// been loaded, because of the null-conditional in the constructor.
        /// </summary>
        public string PointsData
        {
            get { return pointsData; }
            set { this.RaiseAndSetIfChanged(ref pointsData, value); }
        }

        private string userName;
        public string UserName
        {
            get { return userName; }
            set
            {
                this.RaiseAndSetIfChanged(ref userName, value);
            }
        }
        private string mobileNumber;
        public string MobileNumber
        {
            get { return mobileNumber; }
            set
            {
                this.RaiseAndSetIfChanged(ref mobileNumber, value);
            }
        }
        private string comboBoxWaterMark;
        /// <summary>
        /// Shown as the language picker's hint. SelectedLanguageCommand sets it to the language
        /// name the user just picked.
        /// </summary>
        public string ComboBoxWaterMark
        {
            get { return comboBoxWaterMark; }
            set { this.RaiseAndSetIfChanged(ref comboBoxWaterMark, value); }
        }
        private object comboBoxSelectedItem;
        /// <summary>
        /// Current selection of the language picker. The constructor sets it to the last chosen
        /// language name, or to "English" when none has been chosen yet.
        /// </summary>
        public object ComboBoxSelectedItem
        {
            get { return comboBoxSelectedItem; }
            set { this.RaiseAndSetIfChanged(ref comboBoxSelectedItem, value); }
        }
        private string tier;
        public string Tier
        {
            get { return tier; }
            set { this.RaiseAndSetIfChanged(ref tier, value); }
        }

        private string boxMenu1Name;
        /// <summary>
        /// Caption of the first highlighted box shown outside the list.
        /// ExecuteLoadItemsCommandAsync fills it, together with BoxViewImage1 and
        /// BoxMenuFrame1Visibility, from the menu at a fixed position.
        /// </summary>
        public string BoxMenu1Name
        {
            get { return boxMenu1Name; }
            set { this.RaiseAndSetIfChanged(ref boxMenu1Name, value); }
        }

        private string boxMenu2Name;
        /// <summary>
        /// Caption of the second highlighted box, filled together with BoxViewImage2 and
        /// BoxMenuFrame2Visibility from the menu right after the one used for the first box.
        /// </summary>
        public string BoxMenu2Name
        {
            get { return boxMenu2Name; }
            set { this.RaiseAndSetIfChanged(ref boxMenu2Name, value); }
        }
        /// <summary>
        /// Starts from the count cached in settings, so the badge shows the last known value before
        /// the constructor's fetch completes.
        /// </summary>
        private string notificationCount = AppConstants.Settings.NotificationCount;
        public string NotificationCount
        {
            get
            {
                return notificationCount;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref notificationCount, value);
            }
        }
        private ImageSource profileImage;
        /// <summary>
        /// Either a stream-backed image built from the edited profile's bytes or a bundled fallback
        /// image; the constructor decides which.
        /// </summary>
        public ImageSource ProfileImage
        {
            get { return profileImage; }

            set
            {

                this.RaiseAndSetIfChanged(ref profileImage, value);

            }
        }
        private string boxViewImage1 = string.Empty;
        /// <summary>
        /// Icon name for the first box; empty until a menu is placed there.
        /// </summary>
        public string BoxViewImage1
        {
            get { return boxViewImage1; }
            set
            {
                this.RaiseAndSetIfChanged(ref boxViewImage1, value);

            }
        }
        private string boxViewImage2 = string.Empty;
        public string BoxViewImage2
        {
            get { return boxViewImage2; }
            set
            {
                this.RaiseAndSetIfChanged(ref boxViewImage2, value);

            }
        }

        private bool _MenuListVisibility = true;
        public bool MenuListVisibility
        {
            get { return _MenuListVisibility; }
            set { this.RaiseAndSetIfChanged(ref _MenuListVisibility, value); }
        }
        private bool boxMenuFrame1Visibility;
        /// <summary>
        /// Hidden until ExecuteLoadItemsCommandAsync places a menu in the first box; menu lists of
        /// five or fewer never show it.
        /// </summary>
        public bool BoxMenuFrame1Visibility
        {
            get { return boxMenuFrame1Visibility; }
            set { this.RaiseAndSetIfChanged(ref boxMenuFrame1Visibility, value); }
        }
        private bool boxMenuFrame2Visibility;
        /// <summary>
        /// Hidden until a menu is placed in the second box, which needs at least seven menus.
        /// </summary>
        public bool BoxMenuFrame2Visibility
        {
            get { return boxMenuFrame2Visibility; }
            set { this.RaiseAndSetIfChanged(ref boxMenuFrame2Visibility, value); }
        }
        private bool _InvoiceTransactionGridVisibility = true;
        /// <summary>
        /// Starts visible. ExecuteLoadItemsCommandAsync hides it when the menu list has one to five
        /// entries; six or more keeps it shown.
        /// </summary>
        public bool InvoiceTransactionGridVisibility
        {
            get { return _InvoiceTransactionGridVisibility; }
            set { this.RaiseAndSetIfChanged(ref _InvoiceTransactionGridVisibility, value); }
        }
        public ObservableCollection<MenuViewModel> items;
        /// <summary>
        /// Rows of the scrollable menu list. The constructor's main-thread work creates it before
        /// ExecuteLoadItemsCommandAsync runs, because that method starts with Items.Clear().
        /// </summary>
        public ObservableCollection<MenuViewModel> Items
        {
            get { return items; }
            set { this.RaiseAndSetIfChanged(ref items, value); }
        }
        public Command LoadMenusCommand { get; set; }

        /// <summary>
        /// Row tap handler that keeps at most one menu row expanded, through
        /// ExecuteRefreshItemsCommand.
        /// </summary>
        public Command<MenuViewModel> RefreshItemsCommand { get; set; }
        /// <summary>
        /// Opens the redemption page when allowed. Its exceptions go to Sentry through the
        /// subscription in the constructor.
        /// </summary>
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> RedeemButtonCommand { get; }

        public bool isExpanded;

        public Command backButtonCommand { get; set; }
        /// <summary>
        /// Opens the edit-profile page only while the device has internet; otherwise it shows a
        /// toast.
        /// </summary>
        public ReactiveCommand<System.Reactive.Unit, System.Reactive.Unit> TheProfileEditRedirectCommand { get; }

        /// <summary>
        /// Public constructor used by the page. Work done directly here runs synchronously, while
        /// the user fields and the menu list are filled later on the main thread.
        /// </summary>
        public ProfileMenuPageViewModel()
        {

            // Any exception during setup is caught and dropped, so construction always completes.
            // Steps after the one that threw are skipped.
            try
            {
                // Must run before the queued work. It contains no await, so it finishes before
                // returning and sets SelectedCultureTrans, whose Settings and Logout names the
                // menu build reads.
                getLanguage();
                // Queued rather than run inline, so the constructor returns first. The property
                // setters below then raise change notifications that the bound page picks up.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Awaited before the menus are built because each Mainmenu copies
                    // AppConstants.Settings.NotificationCount. The token-refresh path inside is
                    // not awaited, though. After a failed fetch, the menus are built with the
                    // older cached count while the refresh runs.
                    await GetNotificationUnreadCount();
                    // First and last name joined with a single space; a missing part leaves only
                    // the space and the other part.
                    UserName = Global.userdata.firstName + " " + Global.userdata.lastName;
                    MobileNumber = Global.userdata.mobileNumber;
                    Tier = (string)Global.userdata.tier;
                    PointsData = AppConstants.ApiUrl.pointsData?.endingBalance.ToString();

                    // A fresh collection is assigned before loading. The change notification
                    // rebinds the view, and ExecuteLoadItemsCommandAsync can then clear and fill
                    // it.
                    Items = new ObservableCollection<MenuViewModel>();
                    await ExecuteLoadItemsCommandAsync();
                    // Empty or null lastChosenCulture picks "English"; otherwise the stored
                    // language name is shown as chosen.
                    if (string.IsNullOrEmpty(AppConstants.ApiUrl.lastChosenCulture))
                        ComboBoxSelectedItem = "English";
                    if (!string.IsNullOrEmpty(AppConstants.ApiUrl.lastChosenCulture))
                        ComboBoxSelectedItem = AppConstants.ApiUrl.lastChosenCulture.ToString();
                });

                // With image bytes present, the factory wraps them in a new MemoryStream each time
                // the image source asks for a stream. Without them, the string is converted to a
                // file-based image source for the bundled placeholder.
                ProfileImage = Global.editProfile?.ImageURL != null ? ImageSource.FromStream(() => new MemoryStream(Global.editProfile?.ImageURL)) : "userx.png";

                try
                {
                    Task.Run(async () =>
                    {
                    });
                }
                catch (Exception e) { Console.WriteLine(e); }
                // Commands are created after the queued work is scheduled, but still synchronously
                // here. They exist by the time the page binds to them.
                RefreshItemsCommand = new Command<MenuViewModel>((item) => ExecuteRefreshItemsCommand(item));
                backButtonCommand = new Command(async () => await ExecuteBackCommandAsync());
                TheProfileEditRedirectCommand = ReactiveCommand.Create(() => { ExecuteProfileEditRedirectCommand(); });
                RedeemButtonCommand = ReactiveCommand.Create(() => { ExecuteRedeemCommand(); });
                // ReactiveCommand routes exceptions from its execute delegate to ThrownExceptions.
                // Subscribing here reports them to Sentry instead of leaving them to ReactiveUI's
                // default handler.
                TheProfileEditRedirectCommand.ThrownExceptions.Subscribe(ex =>
            {
                Sentry.SentrySdk.CaptureException(ex);
            });
                RedeemButtonCommand.ThrownExceptions.Subscribe(ex =>
                {
                    Sentry.SentrySdk.CaptureException(ex);
                });
            }
            catch (Exception )
            {
            }

        }

        /// <summary>
        /// Routes the home drawer's menu taps through ExecuteMenuGroupClickCommand. It is built
        /// without the loading the public constructor does, since only the dispatcher is used.
        /// </summary>
        internal static ProfileMenuPageViewModel MenuRouter { get; } = new ProfileMenuPageViewModel(true);

        /// <summary>
        /// Sets nothing: Items and every command stay null. ExecuteMenuGroupClickCommand reads only
        /// global and static state, so it works on this instance.
        /// </summary>
        private ProfileMenuPageViewModel(bool menuRoutingOnly)
        {
        }

        /// <summary>
        /// Fetches the unread notification count and caches it in settings. Any non-OK status is
        /// treated as an expired token: it refreshes the token once, and a successful refresh calls
        /// this method again.
        /// </summary>
        private async Task GetNotificationUnreadCount()
        {
            // Sends whatever bearer token is current. updateTokenCall replaces that token before
            // calling back into this method.
            ServiceResponse response = await App.menuService.GetNotificationUnreadCount(AppConstants.bearerToken);
            if (response.StatusCode == HttpStatusCode.OK)
            {
                // A successful fetch re-arms the single refresh, so an expiry later in the session
                // can trigger another.
                _countRefreshTried = false;
                NotificationUnreadCount notification = Newtonsoft.Json.JsonConvert.DeserializeObject<NotificationUnreadCount>(response.Content);
                // Stored both on the bound property and in settings. Menus built afterwards copy
                // the settings value into their badge.
                NotificationCount = notification.count.ToString();
                AppConstants.Settings.NotificationCount = NotificationCount;
            }
            else if (!_countRefreshTried)
            {
                _countRefreshTried = true;
                // updateTokenCall is async void, so this method returns before the refresh
                // finishes. Setting the flag first makes a second failure, after a refreshed
                // token, end here.
                updateTokenCall();
            }
        }

        /// <summary>
        /// Returns the menu's name in the user's culture. An empty translation, or any exception
        /// from the lookup (for example no entry for that culture), falls back to the item's plain
        /// Name. Example: culture "hi-IN" with an empty Hindi entry gives item.Name.
        /// </summary>
        private static string GetMenuName(MenuModel.MenuItem item)
        {
            try
            {
                string name = item.Translations[Global.userdata.culture];
                return string.IsNullOrEmpty(name) ? item.Name : name;
            }
            catch (Exception)
            {
                return item.Name;
            }
        }

        /// <summary>
        /// Loads the language table and picks the user's translations. Although declared async
        /// void, it has no await, so it runs to completion inside the constructor call. Exceptions,
        /// such as invalid JSON, are only logged.
        /// </summary>
        private async void getLanguage()
        {
            try
            {

                // Parses the JSON again on every construction and replaces the global
                // MultiLanguage list that other code reads.
                AppConstants.ApiUrl.MultiLanguage = Newtonsoft.Json.JsonConvert.DeserializeObject<List<Language>>(AppConstants.ApiUrl.ApiLanguageJson);
                var lan = AppConstants.ApiUrl.MultiLanguage;
                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    // Matches the culture name case-insensitively, and the first match wins. With
                    // no match, FirstOrDefault sets SelectedCultureTrans to null and both texts
                    // stay unset.
                    AppConstants.ApiUrl.SelectedCultureTrans = lan.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower()).FirstOrDefault();

                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        RedeemBtnText = AppConstants.ApiUrl.SelectedCultureTrans.RedeemBtnsTrans;

                        // Captions longer than ten characters are cut to eight plus "..". For
                        // example, "Redeem Points" (13 characters) becomes "Redeem P..", which is
                        // exactly ten. Captions of nine or ten characters are kept whole.
                        if (RedeemBtnText.Length > 10)
                            RedeemBtnText = RedeemBtnText.Substring(0, 8) + "..";

                        BalancePointsText = AppConstants.ApiUrl.SelectedCultureTrans.YourBalancePoints;
                    }
                }
                else
                {
                    // With no culture, SelectedCultureTrans keeps whatever value an earlier call
                    // left, and the button texts are not set.
                    Console.WriteLine("failed language");
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
        /// <summary>
        /// Keeps one row open at a time. Example: tap A expands A. Then tap B collapses A and
        /// expands B. Tapping B again toggles B closed, and a further tap on B reopens it, because
        /// _oldMenu still points at B.
        /// </summary>
        private void ExecuteRefreshItemsCommand(MenuViewModel item)
        {
            if (_oldMenu == item)
            {
                item.Expanded = !item.Expanded;
            }
            else
            {
                if (_oldMenu != null)
                {
                    _oldMenu.Expanded = false;
                }
                item.Expanded = true;
            }
            _oldMenu = item;
        }
        private async Task ExecuteBackCommandAsync()
        {
            try
            {
                await Task.Run(async () =>
                {
                    
                });
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }

        /// <summary>
        /// Exchanges the stored refresh token for new tokens. On success it retries the unread
        /// count; on any failure status it clears secure storage and opens the login page.
        /// Exceptions are only logged, and callers do not wait for it.
        /// </summary>
        private async void updateTokenCall()
        {
            try
            {
                ServiceResponse response = await App.loginService.AuthenticateAsyncWithRefreshToken(AppConstants.refreshToken);
                // Requires both a body and a 200 status before parsing. A 200 with no body falls
                // to the final branch and is treated as failure.
                if (response.Content != null && response.StatusCode == System.Net.HttpStatusCode.OK)
                {
                    BearerTokenResponse token = Newtonsoft.Json.JsonConvert.DeserializeObject<BearerTokenResponse>(response.Content);
                    // The raw JSON is saved under the token key so the stored tokens match the
                    // in-memory ones set next.
                    await SecureStorage.SetAsync(AppStrings.TokenResponse, response.Content);
                    AppConstants.bearerToken = token.AccessToken;
                    AppConstants.refreshToken = token.RefreshToken;
                    // The retry runs only after both tokens are replaced, so it sends the new
                    // bearer token. _countRefreshTried is still true here, so a second failure
                    // stops without another refresh.
                    await GetNotificationUnreadCount();
                }
                else if (response.StatusCode == System.Net.HttpStatusCode.Unauthorized)
                {
                    // A rejected refresh token wipes every secure-storage entry and pushes the
                    // login page onto the current navigation stack.
                    SecureStorage.RemoveAll();
                    await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                }
                else
                {
                    // Any other status is handled the same way as Unauthorized.
                    SecureStorage.RemoveAll();
                    await App.Current.MainPage.Navigation.PushAsync(new LoginPage(false));
                }
            }
            catch (Exception exception)
            {
                Console.WriteLine(exception);
            }
        }

        /// <summary>
        /// Fills Items and the two box slots from Data.MenuList. It also records invoice-claim
        /// configuration GUIDs found along the way, and ends the list with Settings and Logout.
        /// Exceptions outside the per-menu try are swallowed, which leaves Items as filled so far.
        /// </summary>
        async Task ExecuteLoadItemsCommandAsync()
        {

            try
            {
                Items.Clear();
                ObservableCollection<MenuModel.MenuItem> menus = new ObservableCollection<MenuModel.MenuItem>();
                menus = Data.MenuList;
                ObservableCollection<MenuModel.MenuItem> menuitems = new ObservableCollection<MenuModel.MenuItem>();
                ObservableCollection<MenuModel> menuCollection = new ObservableCollection<MenuModel>();
                // Net effect: a non-null list with fewer than six menus hides the
                // invoice/transaction grid. Six or more leaves its visibility as it was.
                if (menus != null && (menus.Count < 7))
                {
                    if (menus.Count < 6)
                        InvoiceTransactionGridVisibility = false;
                }
                if (menus != null && menus.Count > 0)
                {
                    Mainmenu menu;
                    // Each top-level menu is visited in order, because placement below depends on
                    // its index i.
                    for (int i = 0; i < menus.Count; i++)
                    {
                        menu = new Mainmenu();
                        menuitems = new ObservableCollection<MenuModel.MenuItem>();
                        // Children are copied into a new collection per menu; a null or empty
                        // Children array leaves it empty.
                        if (menus[i].Children != null)
                        {
                            if (menus[i].Children.Length != 0)
                            {
                                foreach (MenuModel.MenuItem menuitem in menus[i].Children.ToList())
                                {
                                    // Any child of this type stores its URL's GUID in settings.
                                    // When several exist, the one seen last wins.
                                    if (menuitem.MenuType.Equals("invoiceClaimSubmission"))
                                    {
                                        AppConstants.Settings.InvoiceClaimConfig = StringUtil.ExtractGuid(menuitem.Url);
                                    }
                                    // Only Name, MenuType and MenuId are copied, so a child's Url
                                    // and translations are not carried into the view model.
                                    menuitems.Add(new MenuModel.MenuItem()
                                    {
                                        Name = menuitem.Name,
                                        MenuType = menuitem.MenuType,
                                        MenuId = menuitem.MenuId
                                    });

                                }
                            }
                        }

                        // The display name comes from GetMenuName, so it is localized. The
                        // notification flag, by contrast, tests the untranslated Name.
                        menu = new Mainmenu()
                        {
                            IsVisible = true,
                            NotificationCount = AppConstants.Settings.NotificationCount,
                            MenuItems = menuitems,

                            Name = GetMenuName(menus[i]),
                            MenuICon = menus[i].MenuIcon,
                            notificationIcon = menus[i].Name.ToLower().Equals("notifications") ? true : false,
                            isExpandMenu = true,
                        };

                        try
                        {

                            // A top-level menu of this type also overwrites the stored
                            // invoice-claim GUID, after any of its children did.
                            if (menus[i].MenuType.Equals("invoiceClaimSubmission"))
                            {
                                AppConstants.Settings.InvoiceClaimConfig = StringUtil.ExtractGuid(menus[i].Url);
                            }

                            MenuViewModel mainMenu = new MenuViewModel(menu, menu.MenuICon);
                            // The add only happens when IndexOf finds no entry equal to this new
                            // MenuViewModel.
                            if (Items.IndexOf(mainMenu) < 0)
                            {
                                var notificationIcon = menu.Name.ToLower().Equals("notifications") ? true : false;
                                // Rows with copied children are flagged as having children, which
                                // MenuViewModel receives as IsChild.
                                var IsChild = menuitems.Count > 0 ? true : false;

                                // With eight or more menus, index 7 fills box 1, index 8 fills box
                                // 2 and indices above 8 go into the list. Example: 10 menus give
                                // box 1 from i=7, box 2 from i=8 and one list row from i=9, while
                                // indices 0 to 6 are not added to Items.
                                if (menus.Count > 7)
                                {
                                    if (i == 7)
                                    {
                                        BoxMenu1Name = menu.Name;
                                        BoxMenuFrame1Visibility = true;
                                        BoxViewImage1 = menu.MenuICon;
                                    }
                                    else if (i == 8)
                                    {
                                        BoxMenu2Name = menu.Name;
                                        BoxMenuFrame2Visibility = true;
                                        BoxViewImage2 = menu.MenuICon;
                                    }
                                    else if (i > 8)
                                        Items.Add(new MenuViewModel(menu, menu.MenuICon, IsChild, notificationIcon));
                                }
                                else if (menus.Count > 5 && menus.Count <= 8)
                                {
                                    // Only counts 6 and 7 reach this branch, because 8 was taken
                                    // above. Index 5 fills box 1 and index 6 fills box 2; the i >
                                    // 6 branch has no index to match at these counts. With five or
                                    // fewer menus, no menu is placed at all.
                                    if (i == 5)
                                    {
                                        BoxMenu1Name = menu.Name;
                                        BoxMenuFrame1Visibility = true;
                                        BoxViewImage1 = menu.MenuICon;
                                    }
                                    else if (i == 6)
                                    {
                                        BoxMenu2Name = menu.Name;
                                        BoxMenuFrame2Visibility = true;
                                        BoxViewImage2 = menu.MenuICon;
                                    }
                                    else if (i > 6)
                                        Items.Add(new MenuViewModel(menu, menu.MenuICon, IsChild, notificationIcon));
                                }

                                // Settings and Logout are appended once, after the last menu has
                                // been placed, so they always end the list.
                                if (i == (menus.Count - 1))
                                {
                                    ObservableCollection<MenuModel.MenuItem> childmenuitems = new ObservableCollection<MenuModel.MenuItem>();
                                    Mainmenu notification = new Mainmenu()
                                    {
                                        IsVisible = true,
                                        NotificationCount = AppConstants.Settings.NotificationCount,
                                        notificationIcon = true,
                                        MenuItems = childmenuitems,
                                        Name = "Notifications",
                                        MenuICon = "iconnotificationdirect.png"
                                    };




                                    // Its name is the culture's Settings translation.
                                    // ExecuteMenuGroupClickCommand recognizes a tap on it by
                                    // comparing against that same field.
                                    Mainmenu settings = new Mainmenu()
                                    {
                                        IsVisible = true,
                                        notificationIcon = false,
                                        MenuItems = childmenuitems,
                                        Name = AppConstants.ApiUrl.SelectedCultureTrans.SettingsMenuTrans,
                                        MenuICon = "settings.svg"
                                    };
                                    // Named with the culture's logout translation, which is the
                                    // exact string ExecuteMenuGroupClickCommand checks to sign the
                                    // user out.
                                    Mainmenu logout = new Mainmenu()
                                    {
                                        IsVisible = true,
                                        notificationIcon = false,
                                        MenuItems = childmenuitems,
                                        Name = AppConstants.ApiUrl.SelectedCultureTrans.logoutTrans,
                                        MenuICon = "logout.svg"
                                    };
                                    // Added without children, so these rows have nothing to
                                    // expand.
                                    Items.Add(new MenuViewModel(settings, settings.MenuICon));
                                    Items.Add(new MenuViewModel(logout, logout.MenuICon));

                                }
                            }

                        }
                        catch (Exception)
                        {
                            // When placing a menu throws, Settings and Logout are appended here
                            // for that menu, and the loop continues with the next one.
                            ObservableCollection<MenuModel.MenuItem> childmenuitems = new ObservableCollection<MenuModel.MenuItem>();
                            Mainmenu notification = new Mainmenu()
                            {
                                IsVisible = true,
                                NotificationCount = AppConstants.Settings.NotificationCount,
                                notificationIcon = true,
                                MenuItems = childmenuitems,
                                Name = "Notifications",
                                MenuICon = "iconnotificationdirect.png"
                            };




                            Mainmenu settings = new Mainmenu()
                            {
                                IsVisible = true,
                                notificationIcon = false,
                                MenuItems = childmenuitems,
                                Name = AppConstants.ApiUrl.SelectedCultureTrans.SettingsMenuTrans,
                                MenuICon = "settings.svg"
                            };
                            Mainmenu logout = new Mainmenu()
                            {
                                IsVisible = true,
                                notificationIcon = false,
                                MenuItems = childmenuitems,
                                Name = AppConstants.ApiUrl.SelectedCultureTrans.logoutTrans,
                                MenuICon = "logout.svg"
                            };
                            Items.Add(new MenuViewModel(settings, settings.MenuICon));
                            Items.Add(new MenuViewModel(logout, logout.MenuICon));
                        }
                    }
                }
                else
                {
                    // With a null or empty menu list, the page still offers Settings and Logout,
                    // with a different pair of icons.
                    ObservableCollection<MenuModel.MenuItem> childmenuitems = new ObservableCollection<MenuModel.MenuItem>();
                    Mainmenu settings = new Mainmenu()
                    {
                        IsVisible = true,
                        MenuItems = childmenuitems,
                        Name = AppConstants.ApiUrl.SelectedCultureTrans.SettingsMenuTrans,
                        MenuICon = "icons_settingsnew.svg"
                    };
                    Mainmenu logout = new Mainmenu()
                    {
                        IsVisible = true,
                        MenuItems = childmenuitems,
                        Name = AppConstants.ApiUrl.SelectedCultureTrans.logoutTrans,
                        MenuICon = "iconsinfo.svg"
                    };
                    Items.Add(new MenuViewModel(settings, settings.MenuICon));
                    Items.Add(new MenuViewModel(logout, logout.MenuICon));
                }
            }
            catch (Exception)
            {

            }
        }
        /// <summary>
        /// Opens the redemption web view. Online, or offline with cached "Redemption" data, it
        /// navigates; otherwise it shows a toast. The navigation is queued on the main thread.
        /// </summary>
        private IObservable<Unit> ExecuteRedeemCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
         

                    if (await isOfflineDataAvailableAsync("Redemption"))
                    {
                        await App.Current.MainPage.Navigation.PushAsync(new RedeemWebviewPage());

                    }
                    else
                    {
                        var toast = DependencyService.Get<IToast>();
                        toast.ShowToastMsg("Something Went Wrong Please try Again Later");

                    }



            });

            // Returned immediately, before the queued navigation runs. ReactiveCommand.Create
            // ignores it, because the command lambda discards the result.
            return Observable.Return(Unit.Default);

        }
        /// <summary>
        /// Applies a language picked in the picker. A new choice updates the culture and, when it
        /// differs from the last saved one, reopens the home page and a fresh profile menu built in
        /// the new language.
        /// </summary>
        public async void SelectedLanguageCommand(string selectedItem)
        {
            try
            {
                String lang = String.Empty;
                // Picking the already chosen language does nothing, which also means no pages are
                // pushed.
                if (AppConstants.ApiUrl.lastChosenCulture != selectedItem)
                {
                    AppConstants.ApiUrl.lastChosenCulture = selectedItem;
                    // Only "English" and "Hindi" map to cultures. Any other name is recorded as
                    // chosen, but the user's culture is left unchanged.
                    if (selectedItem == "English")
                    {
                        Global.userdata.culture = "en-GB";
                    }
                    else if (selectedItem == "Hindi")
                    {
                        Global.userdata.culture = "hi-IN";
                    }
                    ComboBoxWaterMark = selectedItem;

                    // Compares against the culture saved after the last change. Example: switching
                    // to Hindi with "en-GB" saved gives "hi-IN" ≠ "en-GB", so the pages are
                    // pushed.
                    string updatedLag = await SecureStorage.GetAsync("updatedLang");
                    if (!string.IsNullOrEmpty(selectedItem) && updatedLag != Global.userdata.culture)
                    {
                        // HomePage is pushed first and ProfileMenuPage second, so the user lands
                        // on a new profile menu whose constructor rebuilds texts and menus in the
                        // new culture.
                        await App.Current.MainPage.Navigation.PushAsync(new HomePage(AppConstants.Settings.ShouldShowIntroBlocks, false, false, false));

                        await App.Current.MainPage.Navigation.PushAsync(new ProfileMenuPage());

                    }
                    // Saved after navigation, so the next change compares against this culture.
                    await SecureStorage.SetAsync("updatedLang", Global.userdata.culture);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
            }
        }
            /// <summary>
            /// Opens profile editing only with internet access; otherwise it shows a toast. Both
            /// paths run queued on the main thread, and the method returns at once.
            /// </summary>
            private IObservable<Unit> ExecuteProfileEditRedirectCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                {
                    await App.Current.MainPage.Navigation.PushAsync(new EditProfilePage());
                }
                else
                {
                    var toast = DependencyService.Get<IToast>();
                    toast.ShowToastMsg("Please check Internet Connectivity");
                }

            });

            return Observable.Return(Unit.Default);

        }

        #region private
        /// <summary>
        /// Decides whether a page may open. With internet it returns true without checking the
        /// cache. Offline, it returns true only when the cache holds objectKey.
        /// </summary>
        private async Task<bool> isOfflineDataAvailableAsync(string objectKey)
        {
            try
            {
                if (AppConstants.NetworkStatus != NetworkAccess.Internet)
                {
                    // Akavache's GetObject fails for a missing key. The catch below turns that
                    // into false. Only presence matters here, so the value read is discarded.
                    await Akavache.JsonSerializationMixin
                                .GetObject<String>(Akavache.BlobCache.UserAccount, objectKey);
                    return true;
                  
                }
                else
                {
                    return true;
                }

            }
            catch (Exception)
            {
                // Any failure of the cache read, including a missing key, means the page is
                // blocked.
                return false;
            }
        }

        /// <summary>
        /// Routes a tapped menu name to its page. Fixed names are tried first: logout, settings,
        /// then several hard-coded English names. Any other name is routed by the matched menu's
        /// MenuType, then by the "Technical Support" name. Most branches queue their navigation on
        /// the main thread and return at once.
        /// </summary>
        public IObservable<Unit> ExecuteMenuGroupClickCommand(string menuNme)
        {
            // Finds the menu whose Name matches case-insensitively, or whose translation for the
            // user's culture matches exactly; the first match wins.
            MenuModel.MenuItem menu = Data.MenuList?.ToList().Where(x => x.Name.ToLower().Equals(menuNme.ToLower()) || x.Translations[Global.userdata.culture].Equals(menuNme)).FirstOrDefault();
            // Logout is recognized by the culture's logout translation, the same string used as
            // the Logout row's name.
            if (menuNme.Equals(AppConstants.ApiUrl.SelectedCultureTrans.logoutTrans))
            {
                // Signing out clears secure storage and the stored token preference, records a
                // logout flag in the Akavache user cache, and marks the user as not logged in.
                SecureStorage.RemoveAll();
                Preferences.Remove(AppStrings.TokenResponse);
                Akavache.JsonSerializationMixin.InsertObject<bool>(Akavache.BlobCache.UserAccount, "Logout", true);
                Preferences.Set(AppStrings.IsLoggedIn, "false");
                // Replaces the whole main page rather than pushing, so the previous navigation
                // stack is dropped and Back cannot return into the signed-in pages.
                Application.Current.MainPage = new NavigationPage(new LoginPage(false));
            }
            else if (menuNme.Equals(AppConstants.ApiUrl.SelectedCultureTrans.SettingsMenuTrans))
            {
                // Settings opens when online, or when "SettingsPage_offlineData" is cached;
                // otherwise it shows the culture's cache message.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (await isOfflineDataAvailableAsync("SettingsPage_offlineData"))
                    {
                        App.Current.MainPage.Navigation.PushAsync(new SettingsPage());
                    }
                    else
                    {
                        var toast = DependencyService.Get<IToast>();
                        toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);

                    }
                });

            }
            else if (menuNme.Equals("Horizontal Chart"))
            {
                // Uses the same settings cache key as its offline gate.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (await isOfflineDataAvailableAsync("SettingsPage_offlineData"))
                    {
                        App.Current.MainPage.Navigation.PushAsync(new HorizontalBarChart());
                    }
                    else
                    {
                        var toast = DependencyService.Get<IToast>();
                        toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);

                    }
                });

            }
            else if (menuNme.Equals("Promotions"))
            {
               // Promotions is also gated on the settings cache key.
               MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (await isOfflineDataAvailableAsync("SettingsPage_offlineData"))
                    {
                        App.Current.MainPage.Navigation.PushAsync(new PromotionsPage());
                    }
                    else
                    {
                        var toast = DependencyService.Get<IToast>();
                        toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);

                    }
                });
            }
            else if (menuNme.Equals("Tier Bonus Statement"))
            {
                // The bonus statement shares the settings cache key gate.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (await isOfflineDataAvailableAsync("SettingsPage_offlineData"))
                    {
                        App.Current.MainPage.Navigation.PushAsync(new BonusStatement());
                    }
                    else
                    {
                        var toast = DependencyService.Get<IToast>();
                        toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);

                    }
                });

            }
            else if (menuNme.Equals("Membership Tier"))
            {
                // The membership tier page shares the settings cache key gate.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    if (await isOfflineDataAvailableAsync("SettingsPage_offlineData"))
                    {
                        App.Current.MainPage.Navigation.PushAsync(new MembershipTierView());
                    }
                    else
                    {
                        var toast = DependencyService.Get<IToast>();
                        toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);

                    }
                });

            }
            else if (menuNme.Equals("Promotion New UI"))
            {
                // Pushed directly, with no network or cache check.
                App.Current.MainPage.Navigation.PushAsync(new PromotionNewUI());
            }
            else if (menuNme.Equals("SellXGetYLeague-Monthly Sales"))
            {
                // Passes the GUID extracted from the matched menu's URL as the claim
                // configuration.
                var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                App.Current.MainPage.Navigation.PushAsync(new PerformanceHubPage("", ClaimConfig, menuNme, null, ""));
            }
            else 
            {

                // From here on, branches test the matched menu's MenuType, lowercased.
                if (menu.MenuType.ToLower() == "embeddedreportpage")
                {
                    try
                    {
                        if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                        {
                            // The report URL reuses the privacy policy URL. The
                            // "legal/privacypolicy" part becomes "/reports/", and the menu's Url
                            // is appended. The result is stored globally for GamePage to read.
                            Global.GameUrlUpdate = AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl.Replace("legal/privacypolicy", "/reports/") + menu.Url;
                            App.Current.MainPage.Navigation.PushAsync(new GamePage());
                        }
                        else
                        {
                            var toast = DependencyService.Get<IToast>();
                            toast.ShowToastMsg("Please Check Internet Connectivity"); 
                        }
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower() == "mythresholdawards")
                {
                    try
                    {

                        // The threshold page receives the GUID from the menu URL; there is no
                        // network or cache check.
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                            await App.Current.MainPage.Navigation.PushAsync(new MyThresholdPage(ClaimConfig, null));
                        });

                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower() == "merchandise")
                {
                    try
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            // Same gate and outcome as the Redeem button, keyed on "Redemption".
                            if (await isOfflineDataAvailableAsync("Redemption"))
                            {
                                await App.Current.MainPage.Navigation.PushAsync(new RedeemWebviewPage());

                            }
                            else
                            {
                                var toast = DependencyService.Get<IToast>();
                                toast.ShowToastMsg("Something Went Wrong Please try Again Later");

                            }
                        });

                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower() == "couponclaimhistory") 
                {
                    try
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            // Gated on the "InvoiceClaimConfig" cache key. Once allowed, it stores
                            // the menu URL's GUID as the invoice-claim URL, which the history page
                            // reads.
                            if (await isOfflineDataAvailableAsync("InvoiceClaimConfig"))
                            {
                                Global.salesClaimURL.invoiceClaimUrl = Global.salesClaimURL.invoiceClaimUrl = StringUtil.ExtractGuid(menu.Url);
                                await App.Current.MainPage.Navigation.PushAsync(new CouponHistoryContentPage());
                            }
                            else
                            {
                                var toast = DependencyService.Get<IToast>();
                                toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);

                            }
                        });

                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower() == "externallink")
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // External links open in the system browser only with internet; offline
                        // shows a toast instead.
                        if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                        {
                          Uri uri = new Uri(menu.Url);
                            Launcher.Default.OpenAsync(uri); 
                        }
                        else
                        {
                            var toast = DependencyService.Get<IToast>();
                            toast.ShowToastMsg("No internet!. Please Check Internet Connection And Try Again");
                        }


                    });


                }
                else if (menu.MenuType.ToLower() == "couponclaim")
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Offline, the coupon claim flow needs the "SubmitClaimResponse" cache
                        // entry before it asks for the camera.
                        if (await isOfflineDataAvailableAsync("SubmitClaimResponse"))
                        {
                            // Checks the camera permission and asks for it when not granted. A
                            // refusal shows a toast; with it, dealer selection opens.
                            var status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                            if (status != PermissionStatus.Granted)
                                status = await Permissions.RequestAsync<Permissions.Camera>();

                            if (status != PermissionStatus.Granted)
                            {
                                var toast = DependencyService.Get<IToast>();
                                toast.ShowToastMsg("Unable to take picture.");
                                return;
                            }
                            await App.Current.MainPage.Navigation.PushAsync(new DealerSelection());
                        }
                        else
                        {
                            var toast = DependencyService.Get<IToast>();
                            toast.ShowToastMsg("Please check Internet and Try Again");

                        }



                    });


                }
                else if (menu.MenuType.ToLower() == "pointsstatement")
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            // Opens the points statement with no gate; a failure to push is only
                            // logged.
                            await App.Current.MainPage.Navigation.PushAsync(new Views.PointsStatement());
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine(exception);
                        }

                    });


                }
                else if (menu.MenuType.ToLower() == "contentmanaged")
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            var contentConfig = StringUtil.ExtractGuid(menu.Url);
                            // Content pages have a cache key per configuration: "CMS_" followed by
                            // the GUID from the menu URL.
                            if (await isOfflineDataAvailableAsync("CMS_" + contentConfig))
                            {
                                App.Current.MainPage.Navigation.PushAsync(new AboutUSContentPage(contentConfig, menu.Name));
                            }
                            else
                            {

                                var toast = DependencyService.Get<IToast>();
                                toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                            }
                        }
                        catch (Exception exception)
                        {
                            Console.WriteLine(exception);
                        }


                    });


                }
                else if (menu.MenuType.ToLower() == "quizandquestionnairepage")
                {
                    if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        Console.WriteLine(AppConstants.ApiUrl.InstanceFetchURL);
                        Console.WriteLine(AppConstants.ApiUrl.InstanceFetchURL);
                        Console.WriteLine(AppConstants.ApiUrl.InstanceInfoData);
                        // The quiz URL swaps "legal/privacypolicy" in the privacy policy URL for
                        // "quizsurvey", then adds "/" and the menu's Url. QuizPage reads it from
                        // the global.
                        Global.QuizUrlUpdate = AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl.Replace("legal/privacypolicy", "quizsurvey") + "/" + menu.Url;
                        App.Current.MainPage.Navigation.PushAsync(new QuizPage());
                    }
                    else
                    {
                        var toast = DependencyService.Get<IToast>();
                        toast.ShowToastMsg("Please Check Internet Connectivity");
                    }
                }
                else if (menu.MenuType.ToLower() == "managergoalquestpage")
                {
                    try
                    {
                        // Without internet, this branch does nothing and shows no toast.
                        if (AppConstants.NetworkStatus == NetworkAccess.Internet)
                        {
                            var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                            App.Current.MainPage.Navigation.PushAsync(new GQManagerView(ClaimConfig));
                        }
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower() == "gamepage")
                {
                    try
                    {
                        if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                        {
                            // Same URL scheme as the report branch, but the segment becomes
                            // "/engage/".
                            Global.GameUrlUpdate = AppConstants.ApiUrl.InstanceInfoData.PrivacyPolicyUrl.Replace("legal/privacypolicy", "/engage/") + menu.Url;
                            App.Current.MainPage.Navigation.PushAsync(new GamePage());
                        }
                        else
                        {
                            var toast = DependencyService.Get<IToast>();
                            toast.ShowToastMsg("Please Check Internet Connectivity");
                        }
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower() == "custombuiltpage")
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        // Custom pages are told apart by their lowercased name. Claim history
                        // stores the URL's GUID as the sales-claim URL, and self registration
                        // opens directly.
                        if (menuNme.ToLower().Equals("claim history"))
                        {
                            Global.salesClaimURL.salesClaimUrl = StringUtil.ExtractGuid(menu.Url);
                            await App.Current.MainPage.Navigation.PushAsync(new SalesHistoryPage());
                        }
                        else if (menuNme.ToLower().Equals("self registration"))
                        {
                            await App.Current.MainPage.Navigation.PushAsync(new SelfRegistrationPage());
                        }
                        else if (await isOfflineDataAvailableAsync("GetAllNotifications"))
                        {
                            // Any other custom-built page opens the notification list, gated on
                            // the "GetAllNotifications" cache key.
                            await App.Current.MainPage.Navigation.PushAsync(new NotificationListPage());
                        }
                        else
                        {

                            var toast = DependencyService.Get<IToast>();
                            toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                        }
                    });
                }
                else if (menuNme.Equals("Technical Support"))
                {
                    // Reached only when the menu's type matched none of the branches above,
                    // because this test uses the name.
                    var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                    // Wrapped in its own NavigationPage with a custom bar text colour, then pushed
                    // as a single page.
                    NavigationPage navigationPage = new NavigationPage(new TechnicalSupportPage() { });
                    navigationPage.BarTextColor = Microsoft.Maui.Graphics.Color.FromArgb("#113564");
                    try
                    {
                        // The push is started from a worker thread and marshalled back to the main
                        // thread, where navigation must run.
                        Task.Run(() =>
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await App.Current.MainPage.Navigation.PushAsync(navigationPage);
                            });
                        });
                    }
                    catch (Exception e) { Console.WriteLine(e); }
                }
                else if (menu.MenuType.ToLower() == "goalquestpage")
                {
                    // Goal quest is gated on the "GetFaqArticles" cache key and receives the GUID
                    // from the menu URL.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                        if (!await isOfflineDataAvailableAsync("GetFaqArticles"))
                        {
                            var toast = DependencyService.Get<IToast>();
                            toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                        }
                        else
                            await App.Current.MainPage.Navigation.PushAsync(new GoalquestPage(ClaimConfig, "", null));
                    });
                }
                else if (menu.MenuType.ToLower().Equals("questionpage"))
                {
                    // The FAQ page uses the same "GetFaqArticles" gate and the GUID from the menu
                    // URL.
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                        if (await isOfflineDataAvailableAsync("GetFaqArticles"))
                        {
                            App.Current.MainPage.Navigation.PushAsync(new FAQPage(ClaimConfig));
                        }
                        else
                        {
                            var toast = DependencyService.Get<IToast>();
                            toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                        }
                    });


                }
                else if (menu.MenuType.ToLower().IndexOf("claimform") > -1)
                {
                    // Matches any menu type that contains "claimform", so order matters relative
                    // to the other substring tests below.
                    try
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            if (await isOfflineDataAvailableAsync("InvoiceClaimConfig"))
                            {
                                // Stores the menu URL's GUID as the sales-claim URL before opening
                                // the sales history, which reads it.
                                Global.salesClaimURL.salesClaimUrl = Global.salesClaimURL.salesClaimUrl = StringUtil.ExtractGuid(menu.Url);
                                App.Current.MainPage.Navigation.PushAsync(new SalesHistoryPage());
                            }
                            else
                            {
                                var toast = DependencyService.Get<IToast>();
                                toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                            }

                        });

                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower().IndexOf("invoiceClaimHistory".ToLower()) > -1)
                {
                    // Matches any type containing "invoiceclaimhistory". It stores the GUID as the
                    // invoice-claim URL that the history page reads.
                    try
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            if (await isOfflineDataAvailableAsync("InvoiceClaimConfig"))
                            {
                                Global.salesClaimURL.invoiceClaimUrl = Global.salesClaimURL.invoiceClaimUrl = StringUtil.ExtractGuid(menu.Url);
                                App.Current.MainPage.Navigation.PushAsync(new InvoiceHistoryContentPage());

                            }
                            else
                            {
                                var toast = DependencyService.Get<IToast>();
                                toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                            }

                        });

                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }
                else if (menu.MenuType.ToLower().IndexOf("invoiceclaimsubmission") > -1)
                {
                    try
                    {
                        // Stored in settings first, so the claim configuration request below and
                        // later pages use this menu's GUID.
                        AppConstants.Settings.InvoiceClaimConfig = StringUtil.ExtractGuid(menu.Url);
                        // The configuration is fetched on a worker thread. The navigation it
                        // decides on is queued back onto the main thread.
                        Task.Run(async () =>
                        {
                            ServiceResponse response = await App.claimService.GetClaimConfigInfo(AppConstants.Settings.InvoiceClaimConfig);
                            Claim.ClaimConfiguration InvoiceClaimConfig = Newtonsoft.Json.JsonConvert.DeserializeObject<Claim.ClaimConfiguration>(response.Content);
                            // Claims that require an invoice upload start with an empty line-item
                            // list and open AddInvoicePage. Other claims open the invoice history.
                            if (InvoiceClaimConfig.cliamRequiresInvoiceUpload)
                            {
                                AppConstants.ClaimItems.lineItems = new ObservableCollection<InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.SalesLineItem>();
                                MainThread.BeginInvokeOnMainThread(async () =>
                                {
                                    var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                                    if (await isOfflineDataAvailableAsync("AddInvoicePageVisited"))
                                    {
                                        // The flag is set just before the push, so AddInvoicePage
                                        // can tell it was opened directly from the menu.
                                        IsNavigatedDirectlyToAddInvoicePage.isNavigatedDirectly = true;
                                        App.Current.MainPage.Navigation.PushAsync(new AddInvoicePage(null, ""));
                                    }
                                    else
                                    {
                                        var toast = DependencyService.Get<IToast>();
                                        toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                                    }
                                });
                            }
                            else
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    App.Current.MainPage.Navigation.PushAsync(new InvoiceHistoryContentPage());
                                });
                            }

                        });
                    }
                    catch (Exception exception)
                    {
                        Console.WriteLine(exception);
                    }
                }

                else if (menu.MenuType.ToLower().Equals("invoiceclaimapproval"))
                {
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        {
                            var ClaimConfig = StringUtil.ExtractGuid(menu.Url);
                            // Approval data is cached per configuration, under
                            // "GetInoviceClaimApprovalSummary_" followed by the GUID.
                            if (await isOfflineDataAvailableAsync("GetInoviceClaimApprovalSummary_" + ClaimConfig))
                            {
                                App.Current.MainPage.Navigation.PushAsync(new InvoiceApprovalContentPage(ClaimConfig));

                            }
                            else
                            {
                                var toast = DependencyService.Get<IToast>();
                                toast.ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.CachecTrans);
                            }

                        }


                    });

                }
            }
            // Returned at once for every branch, usually before the queued navigation has run.
            return Observable.Return(Unit.Default);
        }




        #endregion

    }
}
