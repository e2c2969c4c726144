/*
 * Groups the sales-claim data shapes as nested types in an otherwise empty outer class.
 * SalesClaimResponse describes a claim configuration with its Instruction list,
 * SalesClaimDataResponse carries ItemSalesData entries with a count, and ListSalesClaimData groups
 * items under a date header. ItemSalesData derives its display colours, icon and button states
 * from claimStatus.name. It combines stored flags with the current user from Global.userdata to
 * decide challenge and resolve rights.
 */
namespace ALNERIO.Achievo.Models
{
    public class SalesClaim
    {
        public SalesClaim()
        {

        }

        public class Instruction
        {
            public string id { get; set; }
            public string culture { get; set; }
            public string instruction { get; set; }
            public string title { get; set; }
        }
        public class SalesClaimResponse 
        {
            public string id { get; set; } = "";
            public string productMasterId { get; set; }
            public string resolvingAudienceId { get; set; }
            public string displayToAudienceId { get; set; }
            public bool cliamRequiresInvoiceUpload { get; set; }
            public string fileTypes { get; set; }
            public string fileSizeMetrics { get; set; }
            /// <summary>
            /// Both limits default to 0 rather than null, so an unset value reads as zero unless
            /// incoming data sets null explicitly.
            /// </summary>
            public int? maxNoOfFiles { get; set; } = 0;
            public int? maxFileSize { get; set; } = 0;
            public int daysAllowedToClaimSale { get; set; }
            public int daysAllowedToChallengeClaim { get; set; }
            public int daysAllowedToResolveClaim { get; set; }
            public List<Instruction> instructions { get; set; }
            public string includedColumns { get; set; }
            public object includedSKUColumns { get; set; }
            public string name { get; set; }
            public bool approveClaims { get; set; }
            public int daysAllowedToApproveClaim { get; set; }
            public string EnvironmentID { get; set; }
            public bool disableInvoiceUpload { get; set; }
            public bool isQuantityEnabled { get; set; }
            public bool isValueEnabled { get; set; }
        }
        public class Attribute
        {
            public string name { get; set; }
            public InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest.DataType dataType { get; set; }
            public string valueAsString { get; set; }
            /// <summary>
            /// Nullable, unlike dateOfSale, so a missing value stays null instead of
            /// DateTime.MinValue.
            /// </summary>
            public DateTime? valueAsDate { get; set; }
            public object attributeLocation { get; set; }
        }

        public class ClaimStatus
        {
            public string displayName { get; set; }
            public string name { get; set; }
            public int index { get; set; }
        }
        public class ItemSalesData
        {
            private bool _canBeChallenged;
            private bool _canBeResolved;

            public string valueAsString { get; set; }
            public string saleId { get; set; }

            public ClaimStatus claimStatus { get; set; }
               
            public DateTime? dateOfStatusChange { get; set; }
            public List<Attribute> attributes { get; set; }
            public string sellerId { get; set; }
            public string orgin { get; set; }
            /// <summary>
            /// isChecked starts false and isUnChecked true; each is set on its own, and nothing
            /// here keeps them opposite.
            /// </summary>
            public bool? isChecked { get; set; } = false;
            public string groupNumber { get; set; } = "";
            public bool? isUnChecked { get; set; } = true;
            public string productId { get; set; }
            public string lastClaimById { get; set; }
            public DateTime dateOfSale { get; set; }
            public bool canBeClaimed { get; set; }
            public bool isResolvingAudience { get; set; }
            /// <summary>
            /// This getter and the status getters below all read claimStatus.name without checks,
            /// so claimStatus and its name must be set first. "claimed" and "resolved" match in any
            /// case but "Challenged" only in that exact case, so "challenged" falls through to
            /// white here.
            /// </summary>
            public Microsoft.Maui.Graphics.Color statusColor
            {
                get
                {
                    if(claimStatus.name.ToLower() == "claimed" )
                    {
                        return Color.FromArgb("#F6F6EB");
                    }
                    else if(claimStatus.name == "Challenged")
                    {
                        return Color.FromArgb("#FAEDE6");
                    }
                    else if(claimStatus.name.ToLower() == "resolved" )
                    {
                        return Color.FromArgb("#F6F6EB");
                    }
                    return Colors.White;//white
                }
            }
            /// <summary>
            /// Uses the same status tests as statusColor; any other status, such as "Unclaimed",
            /// gets orange red.
            /// </summary>
            public Microsoft.Maui.Graphics.Color buttonColor
            {
                get
                {
                    if (claimStatus.name.ToLower() == "claimed")
                    {
                        return Color.FromArgb("#A1A539");
                    }
                    else if (claimStatus.name == "Challenged")
                    {
                        return Color.FromArgb("#D14D03");
                    }
                    else if (claimStatus.name.ToLower() == "resolved")
                    {
                        return Color.FromArgb("#A1A539");
                    }
                    return Colors.OrangeRed;
                }
            }

            /// <summary>
            /// True only for the exact status "Unclaimed"; "unclaimed" gives false.
            /// </summary>
            public bool claimBtnEnable {
                      get
                {
                    if (claimStatus.name == "Unclaimed")
                    return true;
                    return false;
                }
              }
            /// <summary>
            /// "resolved" and "claimed" in any case show the tick, exact "Challenged" shows the
            /// cross, and every other status shows the warning icon.
            /// </summary>
            public string ImgSrc
            {
                get
                {
                    if (claimStatus.name.ToLower() == "resolved" || claimStatus.name.ToLower() == "claimed")
                    {
                        return "greenTick.svg";
                    }
                    else if (claimStatus.name == "Challenged")
                    {
                        return "redCross.svg";
                    }
                    return "yelloWarning.svg";
                }
            }

            /// <summary>
            /// The setter stores only a flag. The getter returns true only when that flag is set,
            /// the seller is not the current user (Global.userdata.id), the user is not the
            /// resolving audience, and the status is "claimed" in any case. Setting true on a
            /// "Challenged" item still reads back false.
            /// </summary>
            public bool canBeChallenged {
                get
                {
                    if (sellerId != Global.userdata.id && !isResolvingAudience && _canBeChallenged && claimStatus.name.ToLower() == "claimed")
                    {
                        return true;
                    }
                    return false;
                }
                set
                {
                    _canBeChallenged = value;
                }
            }
            /// <summary>
            /// Needs the stored flag, isResolvingAudience and the exact status "Challenged"; after
            /// setting true, any other status still reads back false.
            /// </summary>
            public bool canBeResolved { 
                get
                {
                    if (isResolvingAudience && _canBeResolved && claimStatus.name == "Challenged")
                    {
                        return true;
                    }
                    return false;
                }
                set
                {
                    _canBeResolved = value;
                }
            }
            public bool canBeApproved { get; set; }
            public object claimedUserId { get; set; }
            public bool requiresApproval { get; set; }
            public string challengedUser { get; set; }
            public bool approved { get; set; }
        }
        /// <summary>
        /// Pairs a list of ItemSalesData with a totalNumberOfItems count that is stored separately
        /// from the list's length.
        /// </summary>
        public class SalesClaimDataResponse
        {
            public int totalNumberOfItems { get; set; }
            public List<ItemSalesData> items { get; set; }
        }

        public class SalesClaimURL
        {
            public string salesClaimUrl { get; set; } = "";
            public string invoiceClaimUrl { get; set; } = "";
        }

        /// <summary>
        /// Is itself a list of ItemSalesData, so it can serve as one group of a grouped collection
        /// with its header fields attached.
        /// </summary>
        public class ListSalesClaimData : List<ItemSalesData>
        {
            public string dateTime { get; set; }
            public string CountByDate { get; set; }
            public int totalCount { get; set; }
            public bool isChecked { get; set; }
            public bool isUnChecked { get; set; } = true;
            public string selectedClaimCount { get; set; } = "Selected 0";
            /// <summary>
            /// Copies the given items into this list, stores name as dateTime and sets CountByDate
            /// once; three items give "Total 3". Later additions do not update that text, and a
            /// null list throws.
            /// </summary>
            public ListSalesClaimData(string name, List<ItemSalesData> animals) : base(animals)
            {
                dateTime = name;
                CountByDate = "Total "+animals.Count;
            }
        }
    }
}
