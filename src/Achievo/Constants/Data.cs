/*
 * Holds mutable app-wide static state: the menu list, bearer token values and two record-count
 * settings.
 */
using System.Collections.ObjectModel;
using ALNERIO.Achievo.Models;

namespace ALNERIO.Achievo.Constants
{
    public static class Data
    {
        public static ObservableCollection<MenuModel.MenuItem> MenuList;
        internal static object bearerToken;
        public static string userBearerToken = string.Empty;
        public static int couponRecordsToFetch = 25;
        public static int invoiceClaimRecordsToFetch = 10;
    }
}
