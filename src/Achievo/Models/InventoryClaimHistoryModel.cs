/*
 * Holds inventory claim history. It has single scanned items, lists of items labelled for grouped
 * display with a count caption, and a response carrying a group title, an item total and the
 * items. ListInventorySalesClaimData is built from an existing item list, and its caption and
 * count are taken from that list once, at construction.
 */
using System;
using System.Collections.Generic;

namespace ALNERIO.Achievo.Models
{
    public class InventoryClaimHistoryModel
    {
        public InventoryClaimHistoryModel()
        {
        }

        public class Item
        {
            public DateTime scanDate { get; set; }
            public object articleId { get; set; }
            public string materialDescription { get; set; }
            public string materialId { get; set; }
            public string color { get; set; }
            public string size { get; set; }
            public int points { get; set; }
            /// <summary>
            /// These three codes start as empty strings rather than null, so they can be read or
            /// concatenated on a fresh item.
            /// </summary>
            public string inventoryCode { get; set; } = "";
            public string division { get; set; } = "";
            public string subDivision { get; set; } = "";
            public string wsp { get; set; }
        }
        public class ListInventorySalesClaimData : List<InventoryClaimHistoryModel.Item>
        {
            /// <summary>
            /// Copies the given items into the list itself and stores the label in dateTime. With
            /// three items, CountByDate becomes "Total 3" and totalCount becomes 3. Both values are
            /// not updated if the list changes later. A null list makes the base List constructor
            /// throw ArgumentNullException.
            /// </summary>
            public ListInventorySalesClaimData(string name, List<InventoryClaimHistoryModel.Item> animals) : base(animals)
            {
                dateTime = name;
                CountByDate = "Total " + animals.Count;
                totalCount = animals.Count;
            }

            public string dateTime { get; set; }
            public string CountByDate { get; set; }
            public int totalCount { get; set; }
            public List<InventoryClaimHistoryModel.Item> SaleItems { get; set; }

        }

        public class InventoryClaimHistoryResponse
        {
            public string TitleGroupName { get; set; }
            public int totalNumberOfItems { get; set; }
            public List<InventoryClaimHistoryModel.Item> items { get; set; }

        }
    }
}
