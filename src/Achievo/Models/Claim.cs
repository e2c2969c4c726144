/*
 * Defines the shapes of coupon claims, invoice claims, products and claim configuration as types
 * nested in Claim. Several carry Newtonsoft JsonProperty attributes that tie them to JSON keys.
 * Display getters work out colors, icon names, visibility flags and labels from each record's
 * status string, so the status value alone decides how a row looks. Coupon statuses are lowercased
 * and checked against a fixed set of failure texts, while invoice statuses must match exactly. Two
 * status setters rewrite the long success message to "Used", and two List subclasses wrap records
 * under a date label and a count.
 */
using System;
using System.Collections.Generic;

namespace ALNERIO.Achievo.Models {
    /// <summary>
    /// Claim only groups the nested types; it holds no state of its own.
    /// </summary>
    public class Claim {
        public class CouponCode {
            public string Coupon { get; set; }
        }

        /// <summary>
        /// When the "state" key is absent, States stays null because it has no initializer.
        /// </summary>
        public class StateList
        {
            [Newtonsoft.Json.JsonProperty("state")]
            public List<States> States { get; set; }
        }

        public class DealerList
        {
            [Newtonsoft.Json.JsonProperty("dealers")]
            public List<Dealers> dealers { get; set; }

        }

        public class ProductList
        {
            [Newtonsoft.Json.JsonProperty("productDetails")]
            public List<Products> productDetails { get; set; }

        }

        public class States
        {
            [Newtonsoft.Json.JsonProperty("value")]
            public string value { get; set; }
            [Newtonsoft.Json.JsonProperty("name")]
            public string name { get; set; }
        }

        /// <summary>
        /// The JSON key productId fills productID; a property rename keeps working as long as the
        /// attribute stays.
        /// </summary>
        public class Products
        {
            [Newtonsoft.Json.JsonProperty("productId")]
            public string productID { get; set; }
            [Newtonsoft.Json.JsonProperty("productDescription")]
            public string productDescription { get; set; }

        }

        public class Dealers
        {
            [Newtonsoft.Json.JsonProperty("dealerId")]
            public string dealerId { get; set; }
            [Newtonsoft.Json.JsonProperty("dealerName")]
            public string dealerName { get; set; }
        }
        /// <summary>
        /// Each getter below that reads status calls ToLower on it, so status must be non-null
        /// before any of them is read, or a NullReferenceException follows.
        /// </summary>
        public class ClaimResult {
            public string productId { get; set; }
            public string couponId { get; set; }
            public string status { get; set; }
            public int points { get; set; }

            /// <summary>
            /// Three-way split: the six lowercased failure texts get the last color, "used" gets
            /// the middle one, and every other status falls to the first. For example "Coupon
            /// Expired" lowercases to "coupon expired" and takes the failure color, while
            /// "Processing" takes the first.
            /// </summary>
            public Microsoft.Maui.Graphics.Color statusColor {
                get {
                    if(status.ToLower() != "invalid" && status.ToLower() != "coupon is already redeemed" && status.ToLower() !="coupon inactive" &&
                    status.ToLower() !="coupon expired" && status.ToLower() !="not yet active" && status.ToLower() !="failed") {
                        if(status.ToLower() != "used") {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#fdb113");
                        }
                        else {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                        }
                    }
                    else {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#d14d03");
                    }
                }
            }

            /// <summary>
            /// Same classification as statusColor: White for pending or other statuses, a light
            /// fill for "used", and a separate fill for the failure texts.
            /// </summary>
            public Microsoft.Maui.Graphics.Color CouponBgColor {
                get {
                     if(status.ToLower() != "invalid" && status.ToLower() != "coupon is already redeemed" && status.ToLower() !="coupon inactive" && 
                    status.ToLower() !="coupon expired" && status.ToLower() !="not yet active" && status.ToLower() !="failed")
                    {
                        if(status.ToLower() != "used") {
                            return Microsoft.Maui.Graphics.Colors.White;
                        }
                        else {
                           return Microsoft.Maui.Graphics.Color.FromArgb("#F6F6EC");
                        }
                    }
                    else {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#0cd14d03");
                    }
                }
            }

            /// <summary>
            /// Differs from CouponClaimHistory.CouponBorderColor: here a status that is neither a
            /// failure nor "used" gets a White border rather than the statusColor shade.
            /// </summary>
            public Microsoft.Maui.Graphics.Color CouponBorderColor {
                get {
                    if(status.ToLower() != "invalid" && status.ToLower() != "coupon is already redeemed" && status.ToLower() !="coupon inactive" && 
                    status.ToLower() !="coupon expired" && status.ToLower() !="not yet active" && status.ToLower() !="failed") 
                    {
                        if(status.ToLower() != "used") {
                            return Microsoft.Maui.Graphics.Colors.White;
                        }
                        else {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                        }
                    }
                    else {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#d14d03");
                    }

                }
            }

            /// <summary>
            /// Picks the icon file by the same classification. "USED" lowercases to "used" and
            /// yields greenTick.svg, "failed" yields redCross.svg, and an unknown status such as
            /// "pending" yields yelloWarning.svg.
            /// </summary>
            public string ImgSrc {
                get {
                    if(status.ToLower() != "invalid" && status.ToLower() != "coupon is already redeemed" && status.ToLower() !="coupon inactive" && 
                    status.ToLower() !="coupon expired" && status.ToLower() !="not yet active" && status.ToLower() !="failed") 
                    {
                        if(status.ToLower() != "used") {
                            return "yelloWarning.svg";
                        }
                        else {
                            return "greenTick.svg";
                        }
                    }
                    else {
                        return "redCross.svg";
                    }

                }
            }

            public string DisplayCouponId
            {
                get
                {
                    // A null couponId is concatenated as empty, giving just "Coupon no #".
                    return "Coupon no #" + this.couponId;
                }
            }
            public bool ProcessingDeleteVisible
            {
                get
                {
                    // True only when status lowercases to exactly "processing", so "Processing"
                    // and "PROCESSING" both qualify but "processing " with a trailing space does
                    // not.
                    return (this.status.ToLower() == "processing" ? true : false);
                }
            }
        }

        public class ClaimResulSet {
            public List<Claim.ClaimResult> claimResult { get; set; }
        }

        /// <summary>
        /// Paging and filter values for the coupon history; claimedDate is a string here, unlike
        /// the DateTime on CouponClaimHistory.
        /// </summary>
        public class CouponClaimHistoryFilterSettings
        {
            public string claimedDate { get; set; }
            public string couponCode { get; set; }
            public int itemsPerPage { get; set; }
            public int pageNumber { get; set; }
            public string productId { get; set; }
            private string _status;

            public string status
            {
                get { return _status; }
                set
                {
                    // The comparison is exact and case-sensitive, so only the full success
                    // sentence becomes "Used" and any variant is stored unchanged. A null value
                    // throws, because Equals is called on it.
                    if (value.Equals("Coupon claim successful. Points will reflect in the account shortly."))
                    {
                        _status = "Used";
                    }
                    else
                    {
                        _status = value;
                    }
                }

            }


        }

        /// <summary>
        /// One coupon history row; its display getters follow the same lowercase status
        /// classification as ClaimResult, so status must be set before they are read.
        /// </summary>
        public class CouponClaimHistory {
            public string couponCode { get; set; }
            public string productId { get; set; }
            public string errorReason { get; set; }
            private string _status;

            public string status
            {
                get { return _status; }
                set
                {
                    // Besides storing "Used", this keeps the original success sentence in
                    // errorReason. A later assignment to errorReason, such as a JSON key read
                    // after status, replaces that copy.
                    if (value.Equals("Coupon claim successful. Points will reflect in the account shortly."))
                    {
                        _status = "Used";
                        errorReason = value;
                    }
                    else
                    {
                        _status = value;
                    }
                }

            }
            public DateTime claimedDate { get; set; }
            public int points { get; set; }

            public Microsoft.Maui.Graphics.Color statusColor
            {
                get
                {
                    // Failure texts are checked first, then "used"; any other status falls to the
                    // first color.
                    if (this.status.ToLower() != "invalid" && this.status.ToLower() != "coupon is already redeemed" && this.status.ToLower() != "coupon inactive" &&
                    this.status.ToLower() != "coupon expired" && this.status.ToLower() != "not yet active" && this.status.ToLower() != "failed")
                    {
                        if (this.status.ToLower() != "used")
                        {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#fdb113");
                        }
                        else
                        {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                        }
                    }
                    else
                    {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#d14d03");
                    }
                }
            }

            public Microsoft.Maui.Graphics.Color CouponBgColor
            {
                get
                {
                    // Fill color by the same three-way classification as statusColor.
                    if (this.status.ToLower() != "invalid" && this.status.ToLower() != "coupon is already redeemed" && this.status.ToLower() != "coupon inactive" &&
                    this.status.ToLower() != "coupon expired" && this.status.ToLower() != "not yet active" && this.status.ToLower() != "failed")
                    {
                        if (this.status.ToLower() != "used")
                        {
                            return Microsoft.Maui.Graphics.Colors.White;       
                        }
                        else
                        {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#F6F6EC");
                        }
                    }
                    else
                    {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#0cd14d03");
                    }
                }
            }

            public Microsoft.Maui.Graphics.Color CouponBorderColor
            {
                get
                {
                    // Unlike ClaimResult.CouponBorderColor, a non-failure, non-used status gets
                    // the same shade as statusColor rather than White.
                    if (this.status.ToLower() != "invalid" && this.status.ToLower() != "coupon is already redeemed" && this.status.ToLower() != "coupon inactive" &&
                    this.status.ToLower() != "coupon expired" && this.status.ToLower() != "not yet active" && this.status.ToLower() != "failed")
                    {
                        if (this.status.ToLower() != "used")
                        {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#fdb113");
                        }
                        else
                        {
                            return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                        }
                    }
                    else
                    {
                        return Microsoft.Maui.Graphics.Color.FromArgb("#d14d03");
                    }

                }
            }

            public string ImgSrc
            {
                get
                {
                    // Icon choice follows the same classification: yelloWarning.svg for pending or
                    // unknown, greenTick.svg for "used", redCross.svg for failures.
                    if (this.status.ToLower() != "invalid" && this.status.ToLower() != "coupon is already redeemed" && this.status.ToLower() != "coupon inactive" &&
                    this.status.ToLower() != "coupon expired" && this.status.ToLower() != "not yet active" && this.status.ToLower() != "failed")
                    {
                        if (this.status.ToLower() != "used")
                        {
                            return "yelloWarning.svg";
                        }
                        else
                        {
                            return "greenTick.svg";
                        }
                    }
                    else
                    {
                        return "redCross.svg";
                    }

                }
            }

            public string DisplayCouponId {
                get {
                    return "Coupon no #" +couponCode;
                }
            }

            public string DisplayPoints
            {
                get
                {
                    // Zero and negative totals both show "0 Points": -5 gives "0 Points" and 12
                    // gives "12 Points".
                    if (points <= 0)
                        return "0 Points";
                    return Convert.ToString(points)+ " Points";
                }
            }
            public bool ProcessingDeleteVisible
            {
                get
                {
                    // True only for a status that lowercases to "processing".
                    return (this.status.ToLower() == "processing" ? true : false);
                }
            }
        }


        public class ClaimCouponHistoryList {
            /// <summary>
            /// Total item count sent next to the items list; nothing here checks it against
            /// items.Count.
            /// </summary>
            public int totalNumberOfItems { get; set; }
            public List<CouponClaimHistory> items { get; set; }
        }

        /// <summary>
        /// A list of history rows that also carries a group header (dateTime) and a count label,
        /// for grouped display.
        /// </summary>
        public class claimcouponlist : List<Claim.CouponClaimHistory> {
            public string dateTime { get; set; }
            public string CountByDate { get; set; }
            /// <summary>
            /// The base List constructor copies the given rows, so later changes to couponhistory
            /// do not reach this group. Three rows give CountByDate "Total 3", and a null list
            /// throws ArgumentNullException in the base call.
            /// </summary>
            public claimcouponlist(string name, List<Claim.CouponClaimHistory> couponhistory) : base(couponhistory) {
                dateTime = name;
                CountByDate = "Total " + couponhistory.Count.ToString();
            }
        }
        /// <summary>
        /// Groups invoice history rows under one invoice number.
        /// </summary>
        public class InvoiceApprovalList {
            public string invoiceNumber { get; set; }
            public List<InvoiceHistory> InvoiceHistoryListForApproval { get; set; }
        }
        public class InvoiceHistoryList : List<InvoiceHistory> {
            public string dateTime { get; set; }
            public string CountByDate { get; set; }
       /// <summary>
       /// Same pattern as claimcouponlist: copies the rows, keeps name as the header and sets
       /// "Total n" from the input count.
       /// </summary>
       public InvoiceHistoryList(string name, List<Claim.InvoiceHistory> invoicehistory) : base(invoicehistory) {
                dateTime = name;
                CountByDate = "Total " + invoicehistory.Count.ToString();
            }
        }
        public class InvoiceClaimHistoryModel {
            public int totalNumberOfItems { get; set; }
            public List<InvoiceHistory> items { get; set; }
        }

        /// <summary>
        /// One product line of an invoice claim. Every status check here is an exact,
        /// case-sensitive ==, so "approved" matches none of the branches and falls to each default.
        /// </summary>
        public class InvoiceProduct
        {
            public string ProductName { get; set; }
            public string status { get; set; }

            public double value { get; set; }

            public string valueInCurrency { get; set; }

            /// <summary>
            /// Always recomputed from quantity × value and the setter discards its input, so 4 ×
            /// 125.5 reads as 502 whatever was assigned.
            /// </summary>
            public double Totalvalue { get { return quantity * value; } set { } }
            public string DisplayInvoiceNo { get; set; }
            public int quantity { get; set; }
            /// <summary>
            /// Quantity total kept as text with a default of "0"; nothing in this class computes
            /// it.
            /// </summary>
            public string totalQuantityValue { get; set; } = "0";
            public DateTime dateOfSale { get; set; }
            public DateTime claimedDate { get; set; }
            public string UserName { get; set; } = "";
            /// <summary>
            /// Typed as object here, while InvoiceHistory types rejectReason as string.
            /// </summary>
            public object rejectReason { get; set; }                                                                                        
            public object remarks { get; set; }

            public string invoiceId { get; set; }

            public string lineItemID { get; set; }
            /// <summary>
            /// Null and false both leave the challenge action enabled; only true disables it.
            /// </summary>
            public bool? disableChallenge { get; set; }

            public bool RejectContainerVisible
            {
                get
                {
                    // True for every status other than Approved and Rejected, including null.
                    return !(this.status == "Approved" || this.status == "Rejected");
                }
            }

            public bool ViewAllVisible
            {
                get
                {
                    // The exact inverse of RejectContainerVisible: true only for Approved or
                    // Rejected.
                    return !(this.status == "Approved" || this.status == "Rejected") ? false : true;
                }
            }

            public bool RejectContainerVisibles
            {
                get
                {
                    // True only for Challenged or Submitted, the opposite of
                    // InvoiceHistory.RejectContainerMultipleVisible.
                    return !(this.status == "Challenged" || this.status == "Submitted") ? false : true;
                }
            }

            public string checkBoxId
            {
                get
                {
                    // Gives the line item id only when the line is Challenged or Submitted; any
                    // other status gives an empty string.
                    return !(this.status == "Challenged" || this.status == "Submitted") ? string.Empty : lineItemID;
                }
            }

            public string InvoiceId
            {
                get
                {
                    return invoiceId;
                }
            }
            public string combineProductId
            {
                get
                {
                    // Joins the two ids with a comma, for example "inv9,li3", in the same format
                    // as InvoiceHistory.CombineId. A null part becomes empty, as in ",li3".
                    return invoiceId + "," + lineItemID;
                }
            }

            public bool IsQuantityEnabled
            {
                get
                {
                    // Only a quantity of exactly zero disables; negative quantities count as
                    // enabled.
                    return quantity ==0 ? false : true;
                }
            }

            public bool IsValueEnabled
            {
                get
                {
                    // False for null or empty text and for the two zero-amount strings "₹0" and
                    // "₹0/-". Other spellings of zero, such as "₹0.00", count as enabled.
                    if (string.IsNullOrEmpty(valueInCurrency)||valueInCurrency.Equals("₹0")||valueInCurrency.Equals("₹0/-"))
                        return false;
                    else
                        return true;
                }
            }

            public Microsoft.Maui.Controls.ImageSource ClaimApprovalStatusImg
            {
                get
                {
                          
                            // Always the same file, whatever the status; the string converts
                            // implicitly to an ImageSource.
                            return "user3.png";
                }
            }

            public Microsoft.Maui.Graphics.Color ButtonBorderColor
            {
                get
                {
                    // Claimed and the fallback share one color, so only Submitted and InProcess
                    // change the button border.
                    if(status=="Claimed")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                    else if(status=="Submitted")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#3f8252");
                    else if (status=="InProcess")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#f4a721");
                    else
                        return  Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                }
            }
            public Microsoft.Maui.Graphics.Color FrameBgColor
            {
                get
                {
                    // Approved, Rejected, Submitted and InProcess get their own fills; Claimed,
                    // Challenged and anything else get White.
                    if (status == "Approved")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                    else if(status=="Rejected")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#d14d03");
                    else if (status == "Submitted")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#3f8252");
                    else if (status == "InProcess")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#f4a721");
                    else
                        return  Microsoft.Maui.Graphics.Colors.White;
                }
            }

            public Microsoft.Maui.Graphics.Color FrameBorderColor
            {
                get
                {
               
                    // Only Claimed, Submitted and InProcess get a visible border; Approved,
                    // Rejected and others are Transparent.
                    if (status == "Claimed")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");            
                    else if (status == "Submitted")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#3f8252");
                   else if (status == "InProcess")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#f4a721");
                    else
                        return  Microsoft.Maui.Graphics.Colors.Transparent;
                }
            }
            
            public bool isResubmitActionEnabled
            {
                get
                {
                    // Resubmission is offered only for a Rejected line.
                    return  status == "Rejected" ? true:false;
                }
            }

            public bool isChallengeActionEnabled
            {
                get
                {
                    return disableChallenge != true;
                }
            }

            public Microsoft.Maui.Graphics.Color StatusTextColor
            {
                get
                {
                    // Claimed text takes the accent color, the five listed statuses take White to
                    // sit on colored fills, and any other status, null included, takes Black.
                    if (status == "Claimed")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                    else if (status == "Approved" || status == "Rejected" || status == "Submitted" || status == "Challenged" || status == "InProcess")                      
                        return Microsoft.Maui.Graphics.Colors.White;
                    else
                        return Microsoft.Maui.Graphics.Colors.Black;
                }
            }

            public Microsoft.Maui.Controls.ImageSource StatusImg
            {
                get
                {

                    
                        // Approved maps to tick.svg and Rejected to redCross.svg; any other status
                        // yields an empty string.
                        return status == "Approved" ? "tick.svg" : (status == "Rejected" ? "redCross.svg" : string.Empty);             

                }
            }
            public Microsoft.Maui.Graphics.Color FrameBackground
            {
                get
                {
                    // A lighter palette than FrameBgColor for the same two statuses; everything
                    // else is White.
                    if (status == "Approved")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#F6F6EB");
                    else if (status == "Rejected")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#FAEDE5");
                    else
                        return Microsoft.Maui.Graphics.Colors.White;
                }
            }

        }

        /// <summary>
        /// Invoice-level claim record. The helper region repeats InvoiceProduct's status mappings,
        /// so a change to one mapping needs the same change in the other class to keep rows
        /// matching.
        /// </summary>
        public class InvoiceHistory
        {
            #region "Model Property"
            public string lineItemID { get; set; }
            public string invoiceId { get; set; }
            public string userId { get; set; }
            public string userName { get; set; }
            public string organisation { get; set; }
            public int quantity { get; set; }
            public double value { get; set; }

            /// <summary>
            /// Read-only product of quantity and value, for example 3 × 250.5 = 751.5; unlike
            /// InvoiceProduct.Totalvalue it has no setter.
            /// </summary>
            public double TotalValue { get { return quantity * value; } }

            public string valueInCurrency { get; set; }
            public DateTime dateOfSale { get; set; }
            public DateTime claimedDate { get; set; }
            public string invoiceNumber { get; set; }
            public string sku { get; set; }
            public string status { get; set; }
            public string rejectReason { get; set; }
            public object remarks { get; set; }
            public string attributes { get; set; }
            public bool disableApprove { get; set; }
            public bool disableReject { get; set; }
            public object phoneNumber { get; set; }
            public object emailId { get; set; }
            public object deviceId { get; set; }
            public object culture { get; set; }
            public string audienceId { get; set; }
            public DateTime? actionDate { get; set; }
            /// <summary>
            /// A settable image kept apart from the computed StatusImg below; nothing here links
            /// the two.
            /// </summary>
            public Microsoft.Maui.Controls.ImageSource StatusImage { get; set; }
            public bool? disableChallenge { get; set; }

            #endregion "Model Property"

            #region $Helper Property
            /// <summary>
            /// Starts at 0 and is never derived from TotalValue or ProductList in this class.
            /// </summary>
            public double? TotalAmt { get; set; } = 0;
            public int? FrameHeightRequest { get; set; } 

            /// <summary>
            /// These flags keep their defaults until assigned; nothing here sets them from
            /// ProductList's count.
            /// </summary>
            public bool? IsMultipleProduct { get; set; } = false;

            public bool isSingleVisible { get; set; }=true;
            public bool? IsSingleProduct { get; set; } = false;

            /// <summary>
            /// Null until assigned, so callers must check before iterating.
            /// </summary>
            public List<InvoiceProduct> ProductList { get; set; }

            public string CombineId
            {
                get
                {
                    // Same "invoiceId,lineItemID" format as InvoiceProduct.combineProductId, so
                    // the two can be compared directly.
                    return invoiceId + "," + lineItemID;
                }
            }

            public bool RejectContainerMultipleVisible
            {
                get
                {
                    // True unless the status is Challenged or Submitted, the reverse of
                    // InvoiceProduct.RejectContainerVisibles.
                    return !(this.status == "Challenged" || this.status == "Submitted") ? true : false;
                }
            }
            public bool RejectContainerVisible
            {
                get
                {
                    // True for every status other than Approved and Rejected.
                    return !(this.status == "Approved" || this.status == "Rejected");
                }
            }

            public string DisplayInvoice {
                get {
                    return "Invoice #" + invoiceNumber;
                }
            }
            public bool isResubmitActionEnabled
            {
                get
                {
                    // Only an exact "Rejected" enables resubmission.
                    return status == "Rejected" ?   true:  false;
                }
            }
            public bool IsQuantityEnabled
            {
                get
                {
                    // Zero disables; any other quantity, negative included, enables.
                    return quantity == 0?false:true;
                }
            }

            public bool IsValueEnabled
            {
                get
                {
                    // Same zero-amount strings as InvoiceProduct.IsValueEnabled; both copies must
                    // list the same set.
                    if (string.IsNullOrEmpty(valueInCurrency) || valueInCurrency.Equals("₹0") || valueInCurrency.Equals("₹0/-"))
                        return false;
                    else
                        return true;
                }
            }
            public Microsoft.Maui.Controls.ImageSource ClaimApprovalStatusImg
            {
                get
                {

                    // Fixed icon, whatever the status.
                    return "user3.png";
                }
            }
            public Microsoft.Maui.Graphics.Color FrameBgColor
            {
                get
                {
                    // Same fills as InvoiceProduct.FrameBgColor, with White for Claimed,
                    // Challenged and unknown statuses.
                    if (status == "Approved")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                    else if (status == "Rejected")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#d14d03");
                    else if (status == "Submitted")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#3f8252");
                    else if (status == "InProcess")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#f4a721");
                    else
                        return Microsoft.Maui.Graphics.Colors.White;
                }
            }

            public Microsoft.Maui.Graphics.Color FrameBorderColor
            {
                get
                {
                    // Transparent for every status except Claimed, Submitted and InProcess.
                    if (status == "Claimed")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                    else if (status == "Submitted")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#3f8252");
                    else if (status == "InProcess")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#f4a721");
                    else
                        return Microsoft.Maui.Graphics.Colors.Transparent;
                }
            }

            public Microsoft.Maui.Graphics.Color ButtonBorderColor
            {
                get
                {
                    // The Claimed branch and the fallback return the same color.
                    if (status == "Claimed")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                    else if (status == "Submitted")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#3f8252");
                    else if (status == "InProcess")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#f4a721");
                    else
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                }
            }

            public Microsoft.Maui.Graphics.Color StatusTextColor
            {
                get
                {
                    // Accent for Claimed, White for the five listed statuses, Black otherwise.
                    if (status == "Claimed")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#a1a539");
                    else if (status == "Approved" || status == "Rejected" || status == "Submitted" || status == "Challenged" || status == "InProcess")
                        return Microsoft.Maui.Graphics.Colors.White;
                    else
                        return Microsoft.Maui.Graphics.Colors.Black;
                }
            }
            public Microsoft.Maui.Controls.ImageSource StatusImg
            {
                get
                {


                    // Approved gives tick.svg, Rejected gives redCross.svg, any other status an
                    // empty string.
                    return status == "Approved" ? "tick.svg" : (status == "Rejected" ? "redCross.svg" : string.Empty);

                }
            }
            public Microsoft.Maui.Graphics.Color FrameBackground
            {
                get
                {
                    // Light fills for Approved and Rejected only.
                    if (status == "Approved")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#F6F6EB");
                    else if (status == "Rejected")
                        return Microsoft.Maui.Graphics.Color.FromArgb("#FAEDE5");
                    else
                        return Microsoft.Maui.Graphics.Colors.White;
                }
            }
            #endregion "Helper Property"

        }




        /// <summary>
        /// An attribute with one value in three typed slots; the nullable slots stay null when the
        /// value is not of that type.
        /// </summary>
        public class AttributeValue {
            public string name { get; set; }
            public string valueAsString { get; set; }
            public double? valueAsDecimal { get; set; }
            public DateTime? valueAsDate { get; set; }
        }

        /// <summary>
        /// Invoice claim filter values; the date bounds are plain strings, so their format is not
        /// checked here.
        /// </summary>
        public class InvoiceClaimFilter {
            public string InvoiceNumber { get; set; }
            public string Organisation { get; set; }
            public string SKU { get; set; }
            public string Status { get; set; }
            public string FromSellingDate { get; set; }
            public string ToSellingDate { get; set; }
            public string FromClaimDate { get; set; }
            public string ToClaimDate { get; set; }
            public string SellingUser { get; set; }
            public bool isCancelledFilter { get; set; }
        }

        /// <summary>
        /// Describes one chosen file by name, path, location and type, all as free text.
        /// </summary>
        public class FileBox
        {
            public string fileName { get; set; }
            public string filePath { get; set; }
            public string fileLocation { get; set; }
            public string fileType { get; set; }
        }

        /// <summary>
        /// Claim rules read from JSON through the explicit key names below.
        /// </summary>
        public class ClaimConfiguration
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }

            [Newtonsoft.Json.JsonProperty("productMasterId")]
            public string ProductMasterId { get; set; }

            [Newtonsoft.Json.JsonProperty("resolvingAudienceId")]
            public string ResolvingAudienceId { get; set; }

            /// <summary>
            /// Day limits are held as long, so large JSON numbers fit without overflow.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("daysAllowedToClaimSale")]
            public long DaysAllowedToClaimSale { get; set; }

            [Newtonsoft.Json.JsonProperty("daysAllowedToChallengeClaim")]
            public long DaysAllowedToChallengeClaim { get; set; }

            [Newtonsoft.Json.JsonProperty("daysAllowedToResolveClaim")]
            public long DaysAllowedToResolveClaim { get; set; }

            /// <summary>
            /// Null when the "instructions" key is absent.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("instructions")]
            public Instruction[] Instructions { get; set; }

            [Newtonsoft.Json.JsonProperty("includedColumns")]
            public string IncludedColumns { get; set; }

            [Newtonsoft.Json.JsonProperty("name")]
            public string Name { get; set; }

            /// <summary>
            /// The property name and the JSON key are spelled the same way, and the attribute binds
            /// to that exact spelling.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("cliamRequiresInvoiceUpload")]
            public bool cliamRequiresInvoiceUpload { get; set; }

            [Newtonsoft.Json.JsonProperty("maxNoOfFiles")]
            public int maxNoOfFiles { get; set; }


            /// <summary>
            /// Allowed file types come as one string; nothing here splits or checks it.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("fileTypes")]
            public string fileTypes { get; set; }

            /// <summary>
            /// A bare number; the unit comes as text in fileSizeMetrics.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("maxFileSize")]
            public int maxFileSize { get; set; }

            [Newtonsoft.Json.JsonProperty("fileSizeMetrics")]
            public string fileSizeMetrics { get; set; }

            /// <summary>
            /// Stored configuration flags, not derived like the row-level IsQuantityEnabled and
            /// IsValueEnabled getters.
            /// </summary>
            [Newtonsoft.Json.JsonProperty("isQuantityEnabled")]
            public bool IsQuantityEnabled { get; set; }

            [Newtonsoft.Json.JsonProperty("isValueEnabled")]
            public bool IsValueEnabled { get; set; }
        }

        public class orgList {
            public string organisationCode { get; set; }
            public string organisationName { get; set; }
        }
        /// <summary>
        /// name is typed object, so any JSON value type can fill it.
        /// </summary>
        public class getProductListDetails {
            public string id { get; set; }
            public string externalIdentifier { get; set; }
            public List<object> attributes { get; set; }
            public string productMasterId { get; set; }
            public bool online { get; set; }
            public bool IsSelected { get; set; }
            public object name { get; set; }


        }

        public class Instruction
        {
            [Newtonsoft.Json.JsonProperty("id")]
            public string Id { get; set; }

            [Newtonsoft.Json.JsonProperty("culture")]
            public string Culture { get; set; }

            [Newtonsoft.Json.JsonProperty("instruction")]
            public string InstructionContent { get; set; }

            [Newtonsoft.Json.JsonProperty("title")]
            public object Title { get; set; }
        }



        /// <summary>
        /// A selectable product with typed attribute values.
        /// </summary>
        public class Product {
            public List<AttributeValue> attributes { get; set; }
            public string externalIdentifier { get; set; }
            public string productName { get; set; }
            public string id { get; set; }
            public bool online { get; set; }
            public bool IsSelected { get; set; }
            public string productMasterId { get; set; }

            public string SelectedImg
            {
                get
                {
                    // Gives the tick image name when selected and an empty string otherwise.
                    return IsSelected==true?"selected_tick.png":string.Empty;
                }
            }

           

        }
        /// <summary>
        /// ProductDetails carries no JsonProperty, so Newtonsoft's case-insensitive name matching
        /// has to pair it with a "productDetails" key.
        /// </summary>
        public class ProductResponse
        {
            public List<Products> ProductDetails { get; set; }
        }

        /// <summary>
        /// Search request for products; attributes is typed object, so its shape is not fixed here.
        /// </summary>
        public class getProductsByAttributes {
            public object attributes { get; set; }
            public string claimConfigurationId { get; set; }
            public string productMasterId { get; set; }
            /// <summary>
            /// The attribute name and value pairs typed in the product attribute pop-up, one per
            /// entry slot.
            /// </summary>
            public List<products> productConfig { get; set; }
        }

        /// <summary>
        /// One attribute name and the value searched for (getProductsByAttributes.productConfig).
        /// </summary>
        public class products {
            public string name { get; set; }
            public string value { get; set; }
        }

        /// <summary>
        /// Three keys contain spaces ("product Type" and others) and can bind only through these
        /// attributes.
        /// </summary>
        public class Attributes {
            public string type { get; set; }
            [Newtonsoft.Json.JsonProperty("product Type")]
            public string productType { get; set; }
            [Newtonsoft.Json.JsonProperty("product Status")]
            public string productStatus { get; set; }
            [Newtonsoft.Json.JsonProperty("external Identifier")]
            public string externalIdentifier { get; set; }
            public string description { get; set; }
            public string color { get; set; }
        }


        public class getListOfProductByAttributes {
            public string productId { get; set; }
            public string externalIdentifier { get; set; }
            /// <summary>
            /// Joins productId and externalIdentifier with a comma, for example "p12,EXT-7"; a null
            /// part becomes empty.
            /// </summary>
            public string selection { get { return this.productId + "," + this.externalIdentifier; } }
            /// <summary>
            /// Attribute names mapped to their string values; null when not set.
            /// </summary>
            public Dictionary<string,string> attributes { get; set; }
        }
    }
}
