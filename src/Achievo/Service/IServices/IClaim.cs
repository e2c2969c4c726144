/*
 * Declares the claim service contract: coupon, invoice, sales and inventory claims, their history
 * and approval, file upload and download, configuration lookups and yearly graphs. Every call is
 * asynchronous and all but DownloadFile return a ServiceResponse. Model types come from
 * Models.Claim and from the static using of InvoiceSubsmissionRequestModel.
 */
using ALNERIO.Achievo.Models;
using System.Threading.Tasks;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using Claim=ALNERIO.Achievo.Models.Claim;


namespace ALNERIO.Achievo.Service.IServices
{
    public interface IClaim
    {
        Task<ServiceResponse> ResubmissionInvoice(string invoiceId);
        Task<ServiceResponse> StateSelection();
        Task<ServiceResponse> ProductListSelection();
        Task<ServiceResponse> DealerSelection(string state);
        Task<ServiceResponse> SubmitClaim(CouponSubmissionRequest couponCode);
        Task<ServiceResponse> GetCouponClaimHistory(Claim.CouponClaimHistoryFilterSettings _filterSettings);
        Task<ServiceResponse> GetClaimConfigInfo(string menuURL);
        Task<ServiceResponse> GetInvoiceClaimFields(string ClaimConfigId);
        Task<ServiceResponse> GetSalesResolvingAudience(string resolvingId);
        /// <summary>
        /// Paged by itemPerPage and pageNumber, as GetInventoryClaimHistory is.
        /// </summary>
        Task<ServiceResponse> GetClaimData(string menuURL, int itemPerPage, int pageNumber);
        Task<ServiceResponse> GetProductHeader(string productMasterID, string claimhistoryId);
        Task<ServiceResponse> GetProductByAttributes(Claim.getProductsByAttributes attributes);
        Task<ServiceResponse> GetInventoryClaimHistory(int itemPerPage, int pageNumber);
        Task<ServiceResponse> GetClaimSummary(string ClaimConfigID, int RecordsToFetch, bool IsPageNo);
        Task<ServiceResponse> GetInoviceClaimApprovalSummary(string InvoiceClaimApprovalConfigID);
        Task<ServiceResponse> SubmitClaimApproveReject(string InvoiceID, string lineItemID, string Status, string message);
        Task<ServiceResponse> GetClaimApprovalList(string invoiceHistoryGUID, int invoiceClaimRecordsToFetch, bool isSearch);
        Task<ServiceResponse> GetFileInfo(string InvoiceID);
        Task<ServiceResponse> GetGQFileInfo(string guid);
        /// <summary>
        /// The only method here returning FileResponse instead of ServiceResponse; it takes the
        /// file's location, name, path and type together with its invoice id.
        /// </summary>
        Task<FileResponse> DownloadFile(string fileLocation, string fileName, string filePath, string fileType, string invoiceId);
        Task<ServiceResponse> GetEligibleOrganisation(string claimConfigId);
        Task<ServiceResponse> GetClaimConfigAsync(string claimConfigId);
        Task<ServiceResponse> GetClaimProducts(string productMasterID, string claimhistoryId);
        Task<ServiceResponse> GetClaimProductMasterData(string ProductMasterID, string ClaimConfigID);
        /// <summary>
        /// The defaults submit an unchallenged claim; pass isChallenged true with a reason to
        /// challenge it.
        /// </summary>
        Task<ServiceResponse> SalesClaimSubmit(string salesID, string claimID, bool isChallenged = false, string challengeReason = "");
        /// <summary>
        /// Resolving takes a reason and the user who made the claim.
        /// </summary>
        Task<ServiceResponse> ResolveClaimSubmission(string salesID, string claimID, string resolveReason, string claimedByUser);
        Task<ServiceResponse> SalesResolveButton(string salesID, string claimID);
        Task<ServiceResponse> ReSubmitInvoiceClaim(InvoiceReSubmissionRequestNew requestPayload);
        Task<ServiceResponse> SubmitInvoiceClaim(InvoiceSubmissionRequestNew requestPayload);
        /// <summary>
        /// Uploads raw file bytes with a file name for an invoice id; SubmitReInvoiceFileUpload
        /// takes the same arguments.
        /// </summary>
        Task<ServiceResponse> SubmitInvoiceFileUpload(string InvoiceID, byte[] fileData, string fileName);
        Task<ServiceResponse> SubmitReInvoiceFileUpload(string InvoiceID, byte[] fileData, string fileName);
        Task<ServiceResponse> GetInvoiceAdditionalFields(string configurationId);
        /// <summary>
        /// The year is passed as a string, as it is for the coupon and sales graphs.
        /// </summary>
        Task<ServiceResponse> GetInvoiceGraph(string year);
        Task<ServiceResponse> GetCouponGraph(string year);
        Task<ServiceResponse> GetSalesGraph(string year);
        /// <summary>
        /// Thickness is typed as Claim.Products like selectedProducts, and coupons is a list of
        /// strings.
        /// </summary>
        Task<ServiceResponse> SubmitDealerInfo(Claim.Dealers selectedDealer, Claim.Products selectedProducts,Claim.Products Thickness, string productdesc,System.Collections.Generic.List<string> coupons);
    }
}
