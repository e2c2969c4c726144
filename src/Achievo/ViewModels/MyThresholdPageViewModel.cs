/*
 * Loads a threshold promotion for one record id and turns it into bindable state for a progress
 * page. The constructor starts MyThresholdPageDetail, which chains four service calls. The page
 * detail gives the promotionId. The promotion update gives the dates and the metric. The threshold
 * list gives the SKU tiers behind MenuList and ComboBoxData, and the user achievement labels each
 * tier of the selected product in ThresholdData. SelectProduct stores a product name and reruns
 * the chain, and the metric lives in the static AppConstants.Threshold.promotionMetricsOn, which
 * each new instance resets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static ALNERIO.Achievo.Models.ThresholdAwards;
using Mopups.Services;
using Newtonsoft.Json;
using System.Runtime.CompilerServices;
using ALNERIO.Achievo.Constants;
using System.Net;
using ALNERIO.Achievo.Models;
using System.Reactive.Linq;
using System.Reactive;
using ReactiveUI;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;
using ALNERIO.Achievo.Views;
using Mopups.Pages;
using ALNERIO.Achievo.DependencyServices;


namespace ALNERIO.Achievo.ViewModels
{
    public class MyThresholdPageViewModel : ReactiveObject
    {
        // private fields
        private object comboBoxSelectedItem;
        /// <summary>
        /// Backs PointsEarnedText; holds the last points value found for the selected product in
        /// the achievement response, or 0.
        /// </summary>
        private int pointsEarned;
        private string _DaysLeftText;
        private string _DaysEndText;
        private List<string> _ComboBoxData;
        private string minText;
        private string metricsText;
        private string maxText;
        private string _ProductText;
        private string _waterMarkText;
        private List<ThresholdSku> _SKU;
        private List<TheMenuList> _ThresholdData;
        /// <summary>
        /// Record id passed to the constructor and sent to GetThresholdPageDetail on every load.
        /// </summary>
        private string id = string.Empty;
        /// <summary>
        /// Product chosen through SelectProduct; empty until then, and used both to preselect
        /// ComboBoxSelectedItem and to filter tiers and achievements.
        /// </summary>
        private string productName = string.Empty;
        /// <summary>
        /// Filled from the page detail response and reused by the three later requests and by
        /// ExecutePointsTable, so the popup only gets a real id after a load has read it.
        /// </summary>
        private string promotionId = string.Empty;
        /// <summary>
        /// Holds a Start row followed by one row per SKU; ThresholdData is a filtered list of the
        /// same row objects, so edits to one show in the other.
        /// </summary>
        private List<TheMenuList> _menuList;
        /// <summary>
        /// Gets one entry per SKU on each load and is not cleared by SelectProduct, so names repeat
        /// across reloads.
        /// </summary>
        private List<TheAuthorList> _AuthorList;

        // public properties
        public object ComboBoxSelectedItem
        {
            get => comboBoxSelectedItem;
            set => this.RaiseAndSetIfChanged(ref comboBoxSelectedItem, value);
        }

        public int PointsEarnedText
        {
            get => pointsEarned;
            set => this.RaiseAndSetIfChanged(ref pointsEarned, value);
        }

        public string DaysLeftText
        {
            get => _DaysLeftText;
            set => this.RaiseAndSetIfChanged(ref _DaysLeftText, value);
        }

        public string DaysEndText
        {
            get => _DaysEndText;
            set => this.RaiseAndSetIfChanged(ref _DaysEndText, value);
        }

        public List<string> ComboBoxData
        {
            get => _ComboBoxData;
            set => this.RaiseAndSetIfChanged(ref _ComboBoxData, value);
        }

        public string MinText
        {
            get => minText;
            set => this.RaiseAndSetIfChanged(ref minText, value);
        }

        public string MetricsText
        {
            get => metricsText;
            set => this.RaiseAndSetIfChanged(ref metricsText, value);
        }

        public string MaxText
        {
            get => maxText;
            set => this.RaiseAndSetIfChanged(ref maxText, value);
        }

        public string ProductText
        {
            get => _ProductText;
            set => this.RaiseAndSetIfChanged(ref _ProductText, value);
        }

        public string WaterMarkText
        {
            get => _waterMarkText;
            set => this.RaiseAndSetIfChanged(ref _waterMarkText, value);
        }

        public List<ThresholdSku> SKU
        {
            get => _SKU;
            set => this.RaiseAndSetIfChanged(ref _SKU, value);
        }

        public List<TheMenuList> ThresholdData
        {
            get => _ThresholdData;
            set => this.RaiseAndSetIfChanged(ref _ThresholdData, value);
        }

        public List<TheMenuList> MenuList
        {
            get => _menuList;
            set => this.RaiseAndSetIfChanged(ref _menuList, value);
        }

        public List<TheAuthorList> AuthorList
        {
            get => _AuthorList;
            set => this.RaiseAndSetIfChanged(ref _AuthorList, value);
        }

        // constructor
        public MyThresholdPageViewModel(string guid)
        {
            id = guid;
            // Clears the shared metric first, so a value left by an earlier page does not pick the
            // labels when this promotion has no attributesJson.
            AppConstants.Threshold.promotionMetricsOn = string.Empty;

            // Starts the load without awaiting it; the load reaches MenuList, AuthorList and SKU
            // only after its awaited service calls.
            MyThresholdPageDetail();
            AuthorList = new List<TheAuthorList>();
            MenuList = new List<TheMenuList>();
            SKU = new List<ThresholdSku>();
        }

        // methods
        private async void MyThresholdPageDetail()
        {
            try
            {
                ServiceResponse serviceResponse = await App.redemptionService.GetThresholdPageDetail(id);
                if (serviceResponse != null && serviceResponse.StatusCode == HttpStatusCode.OK)
                {
                    ThresholdRoot root = JsonConvert.DeserializeObject<ThresholdRoot>(serviceResponse.Content);
                    // promotionId is stored before the other requests, which all key on it.
                    promotionId = root.promotionId;
                    ServiceResponse serviceResponsedd = await App.redemptionService.GetPromotionUpdate(promotionId);
                    if (serviceResponsedd != null && serviceResponsedd.StatusCode == HttpStatusCode.OK)
                    {
                        promotionDetails product = JsonConvert.DeserializeObject<promotionDetails>(serviceResponsedd.Content);
                        var startDate = product.startDate;
                        var endDate = product.endDate;
                        var today = DateTime.Now;
                        if (today <= endDate)
                        {
                            // TimeSpan.Days counts whole days and drops the rest, so an end 2 days
                            // and 5 hours ahead shows 2; a past end shows 0 instead of a negative
                            // count.
                            var daysLeft = (endDate - today).Days;
                            DaysLeftText = daysLeft.ToString();
                        }
                        else
                        {
                            DaysLeftText = "0";
                        }
                        // The end date is shown in parentheses after the count, formatted as day,
                        // abbreviated month and year.
                        DaysEndText = " (" + endDate.ToString("dd MMM, yyyy") + ")";
                        attributeJsonMatrix attributejsonMatrix = new attributeJsonMatrix();
                        if (!string.IsNullOrEmpty(product.attributesJson))
                        {
                            // attributesJson is a JSON string inside the promotion JSON, so it is
                            // parsed a second time; it names the metric and what the thresholds
                            // are configured on, which also becomes the picker placeholder.
                            attributejsonMatrix = JsonConvert.DeserializeObject<attributeJsonMatrix>(product.attributesJson);
                            AppConstants.Threshold.promotionMetricsOn = attributejsonMatrix.runPromotionMetricsOn;
                            ProductText = attributejsonMatrix.thresholdConfigurationOn;
                            WaterMarkText = "Select " + attributejsonMatrix.thresholdConfigurationOn;
                            if (AppConstants.Threshold.promotionMetricsOn != null)
                            {
                                // Any metric other than quantity, compared in lower case, is
                                // treated as a value metric; MetricsText later forms the away
                                // labels.
                                if (AppConstants.Threshold.promotionMetricsOn.ToLower() == "quantity")
                                {
                                    MinText = "Min Qty";
                                    MaxText = "Max Qty";
                                    MetricsText = "units";

                                }
                                else
                                {
                                    MinText = "Min Value";
                                    MaxText = "Max Value";
                                    MetricsText = "value";
                                }
                            }


                        }

                    }
                    ServiceResponse serviceResponseres = await App.redemptionService.GetThresoldPromotion(promotionId);
                    if (serviceResponseres != null && serviceResponseres.StatusCode == HttpStatusCode.OK)
                    {

                        // Replaces SKU with the tier list from the response; each entry becomes
                        // one MenuList row after the Start row.
                        SKU = JsonConvert.DeserializeObject<List<ThresholdSku>>(serviceResponseres.Content);
                        TheMenuList menu = new TheMenuList();
                        // The Start row comes first with zero bounds and points; the achievement
                        // step finds it by its product name Start and treats it as index 0 of the
                        // tier loop.
                        menu.product = "Start";
                        // A promotion without attributesJson or without runPromotionMetricsOn has
                        // no metric here and gets the value labels.
                        if (AppConstants.Threshold.promotionMetricsOn?.ToLower() == "quantity")
                        {
                            menu.minName = "Min Units: ";
                            menu.maxName = "Max Units: ";
                        }
                        else
                        {
                            menu.minName = "Min Value: ";
                            menu.maxName = "Max Value: ";
                        }
                        menu.minQuantity = 0;
                        menu.maxQuantity = 0;
                        menu.points = "0";
                        menu.countNo = "0";
                        menu.image = "goalflag.png";
                        MenuList.Add(menu);
                        // Every SKU row starts with the circle image and copies the SKU's bounds
                        // and points; the image is also written back onto the SKU object.
                        foreach (ThresholdSku sku in SKU)
                        {
                            TheMenuList menuList = new TheMenuList();
                            if (AppConstants.Threshold.promotionMetricsOn?.ToLower() == "quantity")
                            {
                                menuList.minName = "Min Units: ";
                                menuList.maxName = "Max Units: ";
                            }
                            else
                            {
                                menuList.minName = "Min Value: ";
                                menuList.maxName = "Max Value: ";
                            }
                            menuList.product = sku.product;
                            menuList.minQuantity = sku.minQuantity;
                            menuList.maxQuantity = sku.maxQuantity;
                            menuList.points = sku.points.ToString();
                            sku.image = "circle.png";
                            menuList.image = sku.image;
                            MenuList.Add(menuList);
                        }

                        foreach (ThresholdSku rim in SKU)
                        {
                            TheAuthorList theAuthor = new TheAuthorList();
                            theAuthor.name = rim.product;
                            AuthorList.Add(theAuthor);
                        }
                        // ComboBoxData keeps each product name once even when several tiers or
                        // repeated loads share it.
                        ComboBoxData = AuthorList.Select(x => x.name).Distinct().ToList();
                        // Keeps the chosen product selected after a SelectProduct reload;
                        // otherwise the first distinct name is shown, or null when there are no
                        // SKUs.
                        if (!String.IsNullOrEmpty(productName))
                        {
                            ComboBoxSelectedItem = productName;
                        }
                        else
                        {
                            ComboBoxSelectedItem = ComboBoxData.FirstOrDefault();
                        }

                        // Achievements are requested only after the tier rows are built, since
                        // they are matched against MenuList rows.
                        ServiceResponse serviceResponsews1 = await App.redemptionService.GetThresholdUserAchievement(promotionId);
                        if (serviceResponsews1 != null && serviceResponsews1.StatusCode == HttpStatusCode.OK)
                        {
                            if (serviceResponsews1.Content == "[]")
                            {
                                PointsEarnedText = 0;
                            }
                            // Points reset to 0 before parsing, so a response with no entry for
                            // the product shows 0.
                            PointsEarnedText = 0;
                            List<PointsEarned > createCartResponse = JsonConvert.DeserializeObject<List<PointsEarned >>(serviceResponsews1.Content);


                            // Both lists filter on productName; before SelectProduct has run it is
                            // empty and matches only entries whose product is empty.
                            List<int> mapInt = createCartResponse.Where(x => x.product == productName).Select(x => x.points).ToList();
                            List<int> mapIntquantity = createCartResponse.Where(x => x.product == productName).Select(x => x.quantity).ToList();
                            // mapIntse and startLocuscycle use the same filter over the same list,
                            // so index i in the loop points at the row whose maximum is coll;
                            // index 0 is the Start row because it was added to MenuList first.
                            List<int?> mapIntse = MenuList.Where(x => x.product == productName || x.product == "Start").Select(x => x.maxQuantity).ToList();
                            List<TheMenuList> startLocuscycle = MenuList.Where(x => x.product == productName || x.product == "Start").ToList();




                            var lastmin = MenuList.Where(x => x.product == productName || x.product == "Start").Select(x => x.minQuantity).ToList().LastOrDefault(); // corner case value 
                            var last = mapIntse.LastOrDefault();
                            // first is the quantity from the first achievement entry for the
                            // product, or 0 when there is none; every tier maximum is compared
                            // with it.
                            var first = mapIntquantity.FirstOrDefault();
                            int i = 0;
                            int? calVal = 0;
                            bool isFirstQualifiedRec = true;
                            // Worked case with maxima 0, 10, 20, 30 and first 15: index 0 becomes
                            // Start, 10 is Completed, 20 is the current tier shown as 5 units away
                            // with the home image and tooltip, and 30 shows 15 units away;
                            // isFirstQualifiedRec lets only one tier take the home marker.
                            foreach (var coll in mapIntse)
                            {
                                if (i == 0)
                                {
                                    startLocuscycle[i].image = "goalflag.png";
                                    startLocuscycle[i].completionLabel = "Start";
                                    // Clearing product happens after the filters above were turned
                                    // into lists, so the Start row stays in startLocuscycle; its
                                    // visible label comes from completionLabel.
                                    startLocuscycle[i].product = string.Empty;
                                    startLocuscycle[i].countNo = "0";
                                    startLocuscycle[i].progressLevelLabel = string.Empty;
                                    startLocuscycle[i].ToolTipVisible = true;
                                }
                                else if ((coll <= first))
                                {

                                    // A null maximum never takes this branch, since a lifted
                                    // comparison with null is false.
                                    startLocuscycle[i].image = "goalcompletion.png";
                                    startLocuscycle[i].completionLabel = "Completed";
                                    startLocuscycle[i].countNo = i.ToString();
                                }
                                else if ((coll > first) && (first != 0) && isFirstQualifiedRec)
                                {

                                    calVal = coll - first;
                                    startLocuscycle[i].completionLabel = (calVal + " " + MetricsText + " away");
                                    startLocuscycle[i].progressLevelLabel = i.ToString();
                                    startLocuscycle[i].countNo = i.ToString();
                                    startLocuscycle[i].image = "home.png";
                                    startLocuscycle[i].ToolTipVisible = true;
                                    isFirstQualifiedRec = false;
                                }
                                else if (coll != null)
                                {
                                    // Reached for tiers after the current one, and for every
                                    // non-null tier when first is 0, so a user with no quantity
                                    // sees each maximum as the distance to go.
                                    calVal = coll - first;
                                    startLocuscycle[i].completionLabel = (calVal + " " + MetricsText + " away");
                                    startLocuscycle[i].progressLevelLabel = i.ToString();
                                    startLocuscycle[i].countNo = i.ToString();
                                }
                                else if (lastmin < first)
                                {
                                    // Only a tier with a null maximum gets here; it counts as
                                    // Completed when the last matched row's minimum is below
                                    // first.
                                    startLocuscycle[i].image = "goalcompletion.png";
                                    startLocuscycle[i].completionLabel = "Completed";
                                    startLocuscycle[i].progressLevelLabel = string.Empty;
                                    startLocuscycle[i].countNo = i.ToString();
                                }

                                else
                                {
                                    startLocuscycle[i].progressLevelLabel = i.ToString();
                                    startLocuscycle[i].countNo = i.ToString();
                                }
                                i++;
                            }
                            // ThresholdData gets the same row objects as MenuList, now labelled
                            // for the selected product.
                            ThresholdData = startLocuscycle;

                            // The last points value for the product wins; zero or negative values
                            // show as 0.
                            foreach (var maps in mapInt)
                            {
                                if (maps <= 0)
                                {
                                    PointsEarnedText = 0;
                                }
                                else
                                {
                                    PointsEarnedText = maps;
                                }
                            }
                        }
                    }
                        return;
                    }
                    
                }
            
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return;
        }

        /// <summary>
        /// Returns a completed single-Unit observable at once, without waiting for the popup; the
        /// try only covers scheduling, since the push runs later on the main thread with
        /// promotionId and ProductText from the last load.
        /// </summary>
        public IObservable<Unit> ExecutePointsTable()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    await Mopups.Services.MopupService.Instance.PushAsync(new ThresholdTablePopup(promotionId , ProductText), true);
                });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
            return Observable.Return(Unit.Default);
    }
        /// <summary>
        /// Setting productName before the reload is what makes the tier and achievement filters
        /// match the chosen product; MenuList is replaced so its rows are rebuilt from scratch, and
        /// the reload is fire-and-forget, so this returns before the new state arrives.
        /// </summary>
        public async void SelectProduct(string selectedItem)
        {
            try
            {
                productName = selectedItem;
                MenuList = new List<TheMenuList>();
                MyThresholdPageDetail();
            }
            catch (Exception ex)
            {

                Console.WriteLine(ex);
            }
        }
        public class TheAuthorList
        {
            public string name { get; set; } = "";
        }
        /// <summary>
        /// One row of the tier path: bounds and points from a SKU plus labels set by the
        /// achievement loop; image is an ImageSource filled from a file name string.
        /// </summary>
        public class TheMenuList
        {
            public string minName { get; set; } = string.Empty;
            public string maxName {  get; set; } = string.Empty;
            public string product { set; get; } = "";
            public int minQuantity { get; set; }
            /// <summary>
            /// May be null; such a tier is judged by the lastmin check instead of by its maximum.
            /// </summary>
            public int? maxQuantity { get; set; }
            public string points {set; get; } = "";
            public ImageSource image { set; get; } = "circle.png";
            public string completionLabel { set; get; } = "";
            public string progressLevelLabel { set; get; } = "";
            public string countNo { set; get; } = "";
            public bool ToolTipVisible { set; get; }
           
        }
    }
}
