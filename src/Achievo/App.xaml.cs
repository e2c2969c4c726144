/*
 * Sets up the application: it creates one instance of each service into static fields that other
 * code reads through App, shows a splash page inside a navigation page, and listens for
 * connectivity changes. When the network comes back while a user is logged in, it replays claims
 * that were saved offline in the Akavache user-account cache. Invoice claims go first, then coupon
 * claims, and each pass removes the entries the server accepted and writes the rest back. A
 * private helper applies the instance's brand colors to the app resources. The lifecycle overrides
 * raise static sleep and resume events that pages can observe.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reactive.Linq;
using System.Threading;
using System.Threading.Tasks;
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.InvoiceClaim;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using ALNERIO.Achievo.Service.IServices;
using ALNERIO.Achievo.Service.Services;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Networking;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using Sentry;
using Color = Microsoft.Maui.Graphics.Color;


namespace ALNERIO.Achievo;

public partial class App : Application
{
    /// <summary>
    /// The static service fields are assigned only in the constructor, so code that reads them
    /// before App is constructed gets null.
    /// </summary>
    public static ILogin loginService;

    public static IActivation activationService;

    public static IPages PagesService;

    public static INotificationService notificationService;

    public static IRedemptionService redemptionService;

    public static IMenuService menuService;

    public static ICmsService cmsService;

    public static IFaqService faqService;

    public static IClaim claimService;
    public static IDealerService dealerService;
    public static IHubService hubService;
    public static ISecurityQuestion secQstnService;

    public static IGoalquestService gqService;

    /// <summary>
    /// Guard for the offline sync: 0 while idle and 1 while a pass runs. It is changed only through
    /// Interlocked, so two connectivity events can never both start a pass.
    /// </summary>
    private static int offlineSyncRunning;

    /// <summary>
    /// Handlers attach to a static event, so they stay attached for the life of the process until
    /// they remove themselves.
    /// </summary>
    public static event EventHandler AppWentToSleep;

    public static event EventHandler AppResumed;

    /// <summary>
    /// Services are created before MainPage is set, so the splash page and anything it starts can
    /// already reach them through the static fields. An exception anywhere in setup is only written
    /// to the console, which can leave MainPage unset.
    /// </summary>
    public App()
    {
        try
        {
            InitializeComponent();

            loginService = new LoginService();
            activationService = new ActivationService();
            notificationService = new NotificationService();
            PagesService = new PagesService();
            redemptionService = new RedemptionService();
            menuService = new MenuService();
            cmsService = new CMSService();
            claimService = new ClaimService();
            faqService = new FaqService();
            secQstnService = new SecurityQuestion();
            hubService = new HubService();
            gqService = new GoalquestService();
            dealerService = new DealerService();
            // Only changes are reported, so the network state at launch does not start a sync by
            // itself.
            Connectivity.ConnectivityChanged += Connectivity_ConnectivityChanged;

            // The splash page is wrapped in a NavigationPage so it and later pages have a
            // navigation stack to push onto.
            MainPage = new NavigationPage(new splashScreenPage());
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Applies the primary, secondary and tertiary colors from the instance info to the application
    /// resources. If the instance data is already loaded it is used as is; otherwise it is parsed
    /// from the JSON string AppConstants.instanceInfo. In both cases that JSON string is saved in
    /// Preferences under "InstanceInfoFor" plus the pre-login org code, so org code "abc" gives the
    /// key "InstanceInfoForabc".
    /// </summary>
    private void Instancedetail()
    {
        try
        {
            if (AppConstants.ApiUrl.InstanceInfoData != null)
            {
                try
                {
                    // Color.FromArgb parses a hex string. An empty value stores an empty string
                    // rather than a Color under the same key. A parse failure skips the remaining
                    // colors, but the Preferences save below still runs.
                    if (!String.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor))
                        Application.Current.Resources["primaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor);
                    else
                        Application.Current.Resources["primaryColor"] = "";

                    if (!String.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor))
                        Application.Current.Resources["secondaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor);
                    else
                        Application.Current.Resources["secondaryColor"] = "";

                    if (!String.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor))
                        Application.Current.Resources["tertiaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor);
                    else
                        Application.Current.Resources["tertiaryColor"] = "";

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);

                }
                Preferences.Set("InstanceInfoFor" + AppConstants.preLoggedInOrgCode, AppConstants.instanceInfo);
            }
            else
            {
                // JsonConvert throws on a null string, which the outer catch handles, so the save
                // at 147 is skipped. An empty string yields null, and the null access that follows
                // is caught by the inner catch.
                AppConstants.ApiUrl.InstanceInfoData = JsonConvert.DeserializeObject<Instance>(AppConstants.instanceInfo);
                try
                {
                    if (!String.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor))
                        Application.Current.Resources["primaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.PrimaryColor);
                    else
                        Application.Current.Resources["primaryColor"] = "";

                    if (!String.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor))
                        Application.Current.Resources["secondaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.SecondaryColor);
                    else
                        Application.Current.Resources["secondaryColor"] = "";

                    if (!String.IsNullOrEmpty(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor))
                        Application.Current.Resources["tertiaryColor"] = Color.FromArgb(AppConstants.ApiUrl.InstanceInfoData.TertiaryColor);
                    else
                        Application.Current.Resources["tertiaryColor"] = "";

                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);

                }
                Preferences.Set("InstanceInfoFor" + AppConstants.preLoggedInOrgCode, AppConstants.instanceInfo);
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// The latest access level is stored globally for other code to read before the check runs. The
    /// check is async void, so this handler returns before any sync finishes.
    /// </summary>
    private void Connectivity_ConnectivityChanged(object sender, ConnectivityChangedEventArgs e)
    {
        try
        {
            AppConstants.NetworkStatus= e.NetworkAccess;
            CheckInternetConnectivity();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Acts only when SecureStorage holds a login flag equal to "true", compared
    /// case-insensitively. When online it runs the invoice upload and then the coupon upload, one
    /// after the other. When offline it clears both in-progress flags and shows a toast. Everything
    /// is inside try because an exception escaping an async void method cannot be awaited by any
    /// caller.
    /// </summary>
    private async void CheckInternetConnectivity()
    {
        try
        {
            var isLoggedin = await SecureStorage.GetAsync(AppStrings.IsLoggedIn);
            bool couponSyncIsInProgress;
            bool invoiceSyncIsInProgress;
            if (!String.IsNullOrEmpty(isLoggedin) && isLoggedin.ToLower() == "true")
            {
                if (AppConstants.NetworkStatus == NetworkAccess.Internet)
                {
                    // Only one sync pass runs at a time. An event that arrives while one is
                    // running is skipped.
                    if (Interlocked.CompareExchange(ref offlineSyncRunning, 1, 0) != 0)
                        return;
                    try
                    {
                        // Both uploads catch their own exceptions, so a failed invoice pass still
                        // lets the coupon pass run.
                        await UploadOfflineInvoiceData();
                        await UploadOfflineCouponData();
                    }
                    finally
                    {
                        // The flag is reset in finally so that a failed pass cannot block every
                        // later one.
                        Interlocked.Exchange(ref offlineSyncRunning, 0);
                    }
                }
                else
                {
                    couponSyncIsInProgress = false;
                    invoiceSyncIsInProgress = false;
                    AppConstants.InvoiceOfflineSync = invoiceSyncIsInProgress;
                    AppConstants.couponSyncIsInProgress = couponSyncIsInProgress;

                    DependencyService.Get<IToast>().ShowToastMsg("You are Offline");
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Coupon claims are cached as a JSON string of a list under "CouponClaim". A claim is sent
    /// only when its userId matches the current user and its Orgcode matches the stored app code,
    /// ignoring case and surrounding spaces. It counts as accepted when the response is 200 OK and
    /// the body parses to a ClaimResulSet with a non-empty claimResult.
    /// </summary>
    private async Task UploadOfflineCouponData()
    {
        try
        {
            // A missing key raises KeyNotFoundException, which the empty catch below treats as
            // nothing to sync.
            var couponList = await BlobCache.UserAccount.GetObject<string>("CouponClaim");
            List<CouponSubmissionRequest> invoiceSubmissionRequest = JsonConvert.DeserializeObject<List<CouponSubmissionRequest>>(couponList);
            var orgCode = await SecureStorage.GetAsync(AppStrings.Appcode);
            if (invoiceSubmissionRequest?.Count > 0)
            {
                AppConstants.couponSyncIsInProgress = true;
                // count covers only the claims actually sent, but the end toast needs it to equal
                // the full cached count. With 3 cached and 2 matching, count reaches at most 2 and
                // that toast never shows.
                var count = 0;
                var successCount = 0;
                var acceptedClaims = new List<CouponSubmissionRequest>();
                DependencyService.Get<IToast>().ShowToastMsg("Offline Coupon Data Sync Started..!");
                foreach (var invoice in invoiceSubmissionRequest.ToList())
                {
                    if (invoice.userId == Global.userdata.id && invoice.Orgcode.Trim().ToLower() == orgCode.Trim().ToLower())
                    {
                        var submitResp = await claimService.SubmitClaim(invoice);
                        count++;
                        if (submitResp != null && submitResp.StatusCode == System.Net.HttpStatusCode.OK)
                        {
                            var res = JsonConvert.DeserializeObject<ClaimResulSet>(submitResp.Content);

                            if (res.claimResult != null && res.claimResult?.Count > 0)
                            {
                                successCount++;
                                acceptedClaims.Add(invoice);
                            }
                        }
                    }
                    if (invoiceSubmissionRequest != null && count == invoiceSubmissionRequest.Count)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Offline Coupon Data Sync Ended..!");
                    }
                }
                AppConstants.couponSyncIsInProgress = false;
                // The cache entry is dropped only when every saved claim came back with at least
                // one claim result. Otherwise only the accepted claims are taken out, and the rest
                // are re-sent on the next online event.
                if (invoiceSubmissionRequest.Count == successCount)
                {
                    await BlobCache.UserAccount.Invalidate("CouponClaim");

                }
                else if (acceptedClaims.Count > 0)
                {
                    // acceptedClaims holds the same instances that were iterated from this list,
                    // so each one is found and removed.
                    invoiceSubmissionRequest.RemoveAll(c => acceptedClaims.Contains(c));
                    await BlobCache.UserAccount.InsertObject("CouponClaim", JsonConvert.SerializeObject(invoiceSubmissionRequest));
                }
            }

        }
        catch (KeyNotFoundException)
        {
        }
        catch (Exception ex)
        {
            // Any other failure is sent to Sentry. Entries already rewritten stay rewritten, and
            // the rest are retried on the next online event.
            SentrySdk.CaptureException(ex);
        }
    }

    /// <summary>
    /// Invoice claims are cached as a typed list under "UploadInvoice". Each invoice goes through
    /// two stages. First the claim is submitted, and the returned InvoiceID and the submitted flag
    /// are stored back in the cached list. Then the files, cached as JSON of FileHolder items under
    /// the invoice's submissionId, are uploaded. An invoice leaves the list only after all of its
    /// files are accepted.
    /// </summary>
    private async Task UploadOfflineInvoiceData()
    {
        try
        {
            var uploadInvoiceDetails = await BlobCache.UserAccount.GetObject<List<InvoiceSubmissionRequest>>("UploadInvoice");
            List<InvoiceSubmissionRequest> invoiceSubmissionRequest = uploadInvoiceDetails;

            var orgCode = await SecureStorage.GetAsync(AppStrings.Appcode);
            if (invoiceSubmissionRequest?.Count > 0)
            {
                // Counts only the claim submissions made in this pass, not file uploads.
                int invoiceCount = 0;

                DependencyService.Get<IToast>().ShowToastMsg("Offline Invoice Data Sync Started..!");

                foreach (var invoice in invoiceSubmissionRequest.ToList())
                {
                    // Each cached request is copied into the InvoiceSubmissionRequestNew shape
                    // that SubmitInvoiceClaim takes.
                    InvoiceSubmissionRequestNew invoiceSubmissionRequestNew = new InvoiceSubmissionRequestNew();
                    List<InvoiceSubmissionRequestNew.addAttr> invoiceareAttributes = new List<InvoiceSubmissionRequestNew.addAttr>();


                    foreach (var item in invoice.Attributes.ToList())
                    {
                        // Header attributes with a null or empty value are left out of the
                        // request. Line-item attributes below are copied whatever their value.
                        if (!String.IsNullOrEmpty(item.valueAsString))
                        {
                            var attr = new InvoiceSubmissionRequestNew.addAttr();
                            attr.dataType = new InvoiceSubmissionRequestNew.DataType();
                            attr.dataType.displayName = item.dataType.displayName;
                            attr.dataType.name = item.dataType.name;
                            attr.dataType.index = item.dataType.index;
                            attr.isKey = item.isKey;
                            attr.name = item.name;
                            attr.sortOrder = item.sortOrder;
                            attr.valueAsString = item.valueAsString;
                            invoiceareAttributes.Add(attr);
                        }

                    }


                    var saleslist = new List<InvoiceSubmissionRequestNew.SalesLineItem>();
                    foreach (var item in invoice.salesLineItems.ToList())
                    {
                        var sales = new InvoiceSubmissionRequestNew.SalesLineItem();
                        sales.product = item.product;
                        sales.quantity = item.quantity;
                        sales.productName = item.productName;
                        sales.value = item.value;
                        sales.attributeJson = item.attributeJson;

                        sales.additionalAttributes = new List<InvoiceSubmissionRequestNew.addAttr>();
                        foreach (var item2 in item.additionalAttributes.ToList())
                        {
                            var salesaddAttr = new InvoiceSubmissionRequestNew.addAttr();
                            salesaddAttr.isKey = item2.isKey;
                            salesaddAttr.name = item2.name;
                            salesaddAttr.sortOrder = item2.sortOrder;
                            salesaddAttr.valueAsString = item2.valueAsString;
                            salesaddAttr.dataType.name = item2.dataType.name;
                            salesaddAttr.dataType.displayName = item2.dataType.displayName;
                            salesaddAttr.dataType.index = item2.dataType.index;


                            sales.additionalAttributes.Add(salesaddAttr);
                        }
                        saleslist.Add(sales);
                    }


                    // The claim configuration id comes from the current settings at sync time, not
                    // from the cached request.
                    invoiceSubmissionRequestNew.claimConfigurationId = AppConstants.Settings.InvoiceClaimConfig;
                    invoiceSubmissionRequestNew.dateOfSale = invoice.dateOfSale;
                    invoiceSubmissionRequestNew.invoiceNumber = invoice.invoiceNumber;
                    invoiceSubmissionRequestNew.salesLineItems = saleslist;
                    invoiceSubmissionRequestNew.attributes = invoiceareAttributes;
                    // Set for every cached invoice before the user check, so it turns true even
                    // when none match. It is cleared at 425.
                    AppConstants.InvoiceOfflineSync = true;

                    if (invoice.userId == Global.userdata.id && invoice.Orgcode.Trim().ToLower() == orgCode.Trim().ToLower())
                    {
                        // The file list is read before branching. If no entry exists for this
                        // submissionId, the KeyNotFoundException ends the whole pass, and the
                        // remaining invoices wait for the next one.
                        var invoiceFileData = await BlobCache.UserAccount.GetObject<string>(invoice.submissionId);
                        var invoiceFiles = JsonConvert.DeserializeObject<ObservableCollection<FileHolder>>(invoiceFileData);
                        int fileCount = 0;

                        if (!invoice.IsInvoiceSubmited)
                        {
                            var submitres = await claimService.SubmitInvoiceClaim(invoiceSubmissionRequestNew);
                            invoiceCount++;
                            // On success the flags and server id are written into the cached list,
                            // so the next pass goes to the file stage instead of resubmitting.
                            if (submitres.StatusCode == System.Net.HttpStatusCode.OK && submitres.Content != null)
                            {
                                invoice.IsInvoiceSubmited = true;
                                var res = JsonConvert.DeserializeObject<InvoiceSuccessResponse>(submitres.Content);
                                invoice.InvoiceID = res.InvoiceID;
                                foreach (var file in invoiceFiles.ToList())
                                {
                                    invoice.IsInvoiceFileUploaded = false;
                                }

                                // fileCount is only incremented in the file-upload branch, so it
                                // is still 0 here and the invoice stays listed for that stage.
                                if (fileCount > 0 && fileCount == invoiceFiles.Count)
                                {
                                    invoiceSubmissionRequest.RemoveAll(l => l.submissionId == invoice.submissionId);
                                }

                                await BlobCache.UserAccount.InsertObject("UploadInvoice", invoiceSubmissionRequest);
                                await BlobCache.UserAccount.GetObject<List<InvoiceSubmissionRequest>>("UploadInvoice");


                            }
                            else if (submitres.StatusCode == System.Net.HttpStatusCode.BadRequest)
                            {
                                // On BadRequest, only the first UniqueInvoiceNumber message is
                                // shown. For this and any other failure status, the invoice stays
                                // unsubmitted and is sent again on a later pass.
                                var res = JsonConvert.DeserializeObject<ValidateErrorResponse>(submitres.Content);
                                if (res.ModelState.UniqueInvoiceNumber != null)
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(res.ModelState.UniqueInvoiceNumber[0]);
                                }
                            }
                        }

                        else if (invoice.IsInvoiceSubmited && !invoice.IsInvoiceFileUploaded)
                        {
                            foreach (var file in invoiceFiles.ToList())
                            {
                                var fileres = await claimService.SubmitInvoiceFileUpload(invoice.InvoiceID, file.fileData, file.fileName);
                                if (fileres.StatusCode == System.Net.HttpStatusCode.OK && fileres.Content != null)
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg("File Upload Success");
                                    fileCount += 1;
                                }
                                else
                                {
                                    invoice.IsInvoiceFileUploaded = false;
                                }
                            }

                            // With 3 files and 2 accepted, fileCount is 2 and the invoice stays
                            // listed, so the next pass sends all 3 files again.
                            if (fileCount == invoiceFiles.Count)
                            {
                                // The whole file entry for this submission is removed only once
                                // every file was accepted.
                                await BlobCache.UserAccount.Invalidate(invoice.submissionId);
                                invoiceSubmissionRequest.RemoveAll(l => l.submissionId == invoice.submissionId);
                            }
                            // The list is written back whether or not the invoice was removed.
                            await BlobCache.UserAccount.InsertObject("UploadInvoice", invoiceSubmissionRequest);
                        }
                        invoiceFiles = null;
                    }

                    // Compared against the current list size, which can shrink during the pass as
                    // invoices are removed.
                    if (invoiceCount > 0 && invoiceCount == invoiceSubmissionRequest.Count)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Offline Invoice Data Sync Ended..!");
                    }

                    invoiceSubmissionRequestNew = null;
                }

                var value = false;
                // Not reached when an exception leaves the loop, because the catches below do not
                // reset the flag.
                AppConstants.InvoiceOfflineSync = value;
            }


        }
        catch (KeyNotFoundException)
        {
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Only the base call runs here, and any exception from it is written to the console.
    /// </summary>
    protected override void OnStart()
    {
        try
        {
            base.OnStart();
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    protected override void OnSleep()
    {
        base.OnSleep();
        // Raised after the base handling, with empty arguments.
        AppWentToSleep?.Invoke(this, EventArgs.Empty);
    }

    protected override void OnResume()
    {
        base.OnResume();
        // IsResuming is set before the event is raised so handlers can read it. Nothing here
        // resets it.
        AppConstants.IsResuming = true;
        AppResumed?.Invoke(this, EventArgs.Empty);
    }
}
