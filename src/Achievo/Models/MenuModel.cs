/*
 * Menu data and its icon mapping. Mainmenu is a titled group built from a collection of
 * MenuModel.MenuItem entries, and its constructor derives the expand and notification flags from
 * whether that collection has items. MenuItem mirrors one menu entry from JSON, including nested
 * Children and per-language Translations. Its computed MenuIcon picks an image file name from
 * MenuType and IconName. MenuModel itself only holds a MenuList collection and a single menuItem.
 */
using ALNERIO.Achievo.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
namespace ALNERIO.Achievo.Models
{
    public class Mainmenu
    {
        public Mainmenu()
        {

        }

        /// <summary>
        /// After Name is set, isExpandMenu and notificationIcon both become true exactly when rooms
        /// has at least one item, so an empty group shows neither. A null rooms throws on
        /// rooms.Count.
        /// </summary>
        public Mainmenu(string name, ObservableCollection<MenuModel.MenuItem>rooms)
        {
            Name = name;
            isExpandMenu = rooms.Count > 0;
            MenuItems = rooms;
            notificationIcon = rooms.Count > 0;
        }

        public string Name { get; set; }
        public ObservableCollection<MenuModel.MenuItem> MenuItems { get; set; }
        /// <summary>
        /// Starts hidden; nothing in this class changes it.
        /// </summary>
        public bool IsVisible { get; set; } = false;
        public string MenuICon { get; set; }
        public bool isExpandMenu { get; set; }
        public bool notificationIcon { get; set; }
        /// <summary>
        /// Stored as text, not as a number.
        /// </summary>
        public string NotificationCount { get; set; }
    }



    public class MenuModel
    {
        public class MenuItem
        {
            [JsonProperty("id")]
            public string Id { get; set; }

            /// <summary>
            /// Typed object so any JSON value, including null, a string or a number, binds without
            /// a type error.
            /// </summary>
            [JsonProperty("parentId")]
            public object ParentId { get; set; }

            [JsonProperty("menuId")]
            public string MenuId { get; set; }

            [JsonProperty("url")]
            public string Url { get; set; }

            /// <summary>
            /// Keyed by whatever language codes the payload uses; the separate Translations class
            /// below is not what this property deserializes into.
            /// </summary>
            [JsonProperty("translations")]
            public Dictionary<string, string> Translations { get; set; }

            [JsonProperty("children")]
            public MenuItem[] Children { get; set; }

            [JsonProperty("sortOrder")]
            public int SortOrder { get; set; }

            [JsonProperty("attributesJson")]
            public string AttributesJson { get; set; }

            [JsonProperty("menuType")]
            public string MenuType { get; set; }

            [JsonProperty("show")]
            public bool Show { get; set; }

            [JsonProperty("name")]
            public string Name { get; set; }
            /// <summary>
            /// Has no JsonProperty, so Newtonsoft binds it by property name if the payload has such
            /// a key; MenuIcon compares it as lowercase text.
            /// </summary>
            public string IconName { get; set; }
            public string MenuIcon

            {
                // Checks run in a fixed order and the first match wins, mixing exact MenuType
                // matches, IconName equality and IconName substring tests. Order matters: an item
                // with MenuType ClaimForm and IconName How to Earn returns iconearn.svg, because
                // the IconName test comes before the claimform test. The invoiceClaimHistory test
                // is a substring match, so a MenuType such as invoiceclaimhistorylist also maps to
                // view_invoicenew.svg. Anything unmatched falls back to settings.svg.
                get
                {

                    // MenuType is lowercased with no null check, so it must be set before MenuIcon
                    // is read. IconName likewise must be non-null once the chain reaches its first
                    // IconName test.
                    if (MenuType.ToLower() == "invoiceclaimapproval")
                    {
                        return "usersnew.svg";
                    }

                    else if (MenuType.ToLower() == "couponclaimhistory")
                    {
                        return "view_invoicenew.svg";
                    }

                    else if (MenuType.ToLower() == "couponclaim")
                    {
                        return "scanneww.svg";
                    }

                    else if (MenuType.ToLower() == "pointsstatement")
                    {
                        return "pointsnew.svg";
                    }

                    else if (IconName.ToLower().Equals("how to redeem"))
                    {
                        return "iconredeem.svg";
                    }
                    else if (IconName.ToLower().Contains("t&c") || IconName.ToLower() == "terms and conditions")
                    {
                        return "terms_conditions.png";
                    }
                    else if (IconName.ToLower().Equals("about sellanex peltedex steel"))
                    {
                        return "iconsinfo.svg";
                    }
                    else if (IconName.ToLower().Equals("contact us"))
                    {
                        return "icon_contact_us.svg";
                    }
                    else if (IconName.ToLower().Equals("about us"))
                    {
                        return "aboutus.svg";

                    }
                    else if (MenuType.ToLower() == "questionpage")
                    {
                        return "help_svg.svg";
                    }
                    else if (IconName.ToLower().Equals("how to earn"))
                    {
                        return "iconearn.svg";
                    }
                    else if (MenuType.ToLower() == "claimform")
                    {
                        return "view_invoicenew.svg";
                    }
                    else if (MenuType.ToLower().IndexOf("invoiceClaimHistory".ToLower()) > -1)
                    {
                        return "view_invoicenew.svg";
                    }
                    else if (IconName.ToLower().Equals("privacy policy"))
                    {
                        return "privacy.svg";
                    }
                    else if (MenuType.ToLower() == "contentmanaged")
                    {
                        return "aboutus.svg";
                    }
                    else if (MenuType.ToLower() == "custombuiltpage")
                    {
                        return "icon_notification_directnew.svg";
                    }
                    else if (MenuType.ToLower() == "aboutshlterchampsprogram")
                    {
                        return "aboutus.svg";
                    }
                    else if (MenuType.ToLower() == "merchandise")
                    {
                        return "iconmerchandise.svg";
                    }
                    else if (MenuType.ToLower() == "privacypolicy")
                    {
                        return "privacy.svg";
                    }
                    else if (IconName.ToLower().Equals("about talsavik program"))
                    {
                        return "aboutus.svg";
                    }
                    else if (IconName.ToLower().Contains("about talsavik program"))
                    {
                        return "aboutus.svg";
                    }
                    else if (IconName.ToLower().Contains("privacy policy"))
                    {
                        return "privacy.svg";
                    }
                    else if (MenuType.ToLower() == "invoiceclaimsubmission")
                    {
                        return "upload_invoicenew.svg";
                    }
                    else
                    {
                        return "settings.svg";
                    }

                }
            }

            public bool notificationIcon { get; set; }
            public bool isExpandMenu { get; set; }
        }

        /// <summary>
        /// Binds only the en-GB key; other languages in the same object are dropped.
        /// </summary>
        public class Translations
        {
            [JsonProperty("en-GB")]
            public string EnGB { get; set; }
        }

        public ObservableCollection<MenuItem> MenuList { get; set; }

        public MenuItem menuItem { get; set; }
    }
}
