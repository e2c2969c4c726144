/*
 * Backs the page for adding or resubmitting an invoice claim. On construction it loads the
 * localized labels and, on the main thread, fetches the claim configuration that sets the file
 * count, file size and extension limits. The camera and file picker handlers check candidate files
 * against those limits and add them to InvoiceFileList as in-memory bytes. Line items live in a
 * list this view model shares with AppConstants.ClaimItems.lineItems, and header fields are edited
 * through entry rows that write back with SetData. Submit validates the form, then queues the
 * claim in the Akavache user cache when offline under the acvo2 code, or posts it online and
 * uploads each file; AppConstants.resubmit switches to the resubmission request types.
 */
using Akavache;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.InvoiceClaim;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using ALNERIO.Achievo.Service.Services.Networking;
using ALNERIO.Achievo.Views;
using Microsoft.Maui;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Storage;
using Newtonsoft.Json;
using ReactiveUI;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Reactive;
using System.Reactive.Linq;

namespace ALNERIO.Achievo.ViewModels
{
    /// <summary>
    /// Derives from ReactiveObject for RaiseAndSetIfChanged, which the bindable properties below
    /// use to raise a change notification only when the new value differs from the stored one.
    /// </summary>
    public class AddInvoicePageViewModel : ReactiveObject
    {
        /// <summary>
        /// Every accepted file name, with slashes removed, joined with no separator. The duplicate
        /// checks search it with IndexOf, so any name found as a substring counts; for example
        /// a.jpg is refused after ba.jpg was added. RemoveInvoice takes names out, and a successful
        /// offline queue write clears it.
        /// </summary>
        public string uploadedFilenames = "";
        /// <summary>
        /// Backing field of UploadFileInfo. Its fileSize, fileSizeMetrics and
        /// supportedFileExtension come from the claim configuration and drive the size and type
        /// checks in both pickers.
        /// </summary>
        UploadFileInfo uploadFileInfo = new UploadFileInfo();
        /// <summary>
        /// Backing field of AdditonalProductAttributes; the configuration load sets its
        /// isQuantityEnabled and isValueEnabled flags.
        /// </summary>
        public AdditonalAttributes additonalAttributes = new AdditonalAttributes();
        List<FileHolder> fileCollection { get; set; } = new List<FileHolder>();
        DirectoryInfo direct = new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
        /// <summary>
        /// Base folder for PhotoPath and for the invoice subfolder, named by AchievoInvoicesTrans,
        /// that both pickers create when it is missing.
        /// </summary>
        string folderPath = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
        /// <summary>
        /// Starts true. The constructor sets it to false while AppConstants.InvoiceOfflineSync is
        /// set, and the submit handler sets it back to true when a submission starts.
        /// </summary>
        private bool enablePage = true;

        private StackLayout _fileBox;
        private DatePicker _dateOfSale;
        private StackLayout _fileLayout;
        private Button Submit;
        private int noOfLineItems;
        private int totalSaleLineItem;
        private InvoiceSubmissionRequest.SalesLineItem _lineItem;
        private List<ProductMaster> _ProductList;
        private bool isLineItemDeleted;
        public InvoiceClaimField Additionfield;

        /// <summary>
        /// This and the other label and placeholder properties down to TotAmtText are filled by
        /// getLanguage from the selected culture's translations.
        /// </summary>
        private string _HeaderText;
        public string HeaderText
        {
            get => _HeaderText;
            set => this.RaiseAndSetIfChanged(ref _HeaderText, value);
        }

        private string _AddInvoiceSubmit;
        public string AddInvoiceSubmit
        {
            get => _AddInvoiceSubmit;
            set => this.RaiseAndSetIfChanged(ref _AddInvoiceSubmit, value);
        }

        private string _InvoicePicText;
        public string InvoicePicText
        {
            get => _InvoicePicText;
            set => this.RaiseAndSetIfChanged(ref _InvoicePicText, value);
        }


        private string _UploadInvoiceText;
        public string UploadInvoiceText
        {
            get => _UploadInvoiceText;
            set => this.RaiseAndSetIfChanged(ref _UploadInvoiceText, value);
        }

        private string _InNumberText;
        public string InNumberText
        {
            get => _InNumberText;
            set => this.RaiseAndSetIfChanged(ref _InNumberText, value);
        }

        private string _invnumberPH;
        public string invnumberPH
        {
            get => _invnumberPH;
            set => this.RaiseAndSetIfChanged(ref _invnumberPH, value);
        }

        private string _InDateText;
        public string InDateText
        {
            get => _InDateText;
            set => this.RaiseAndSetIfChanged(ref _InDateText, value);
        }

        private string _invoiceDateEntryPH;
        public string invoiceDateEntryPH
        {
            get => _invoiceDateEntryPH;
            set => this.RaiseAndSetIfChanged(ref _invoiceDateEntryPH, value);
        }


        private string _AddProductLabel;
        public string AddProductLabel
        {
            get => _AddProductLabel;
            set => this.RaiseAndSetIfChanged(ref _AddProductLabel, value);
        }

        private string _AddProdText;
        public string AddProdText
        {
            get => _AddProdText;
            set => this.RaiseAndSetIfChanged(ref _AddProdText, value);
        }

        private string _txtAmtPH;
        public string txtAmtPH
        {
            get => _txtAmtPH;
            set => this.RaiseAndSetIfChanged(ref _txtAmtPH, value);
        }

        private string _TotAmtText;
        public string TotAmtText
        {
            get => _TotAmtText;
            set => this.RaiseAndSetIfChanged(ref _TotAmtText, value);
        }

        /// <summary>
        /// Maximum number of invoice files, 0 until the claim configuration loads. While it is 0
        /// both pickers refuse with a configuration toast. Once InvoiceFileList holds this many
        /// files they refuse with an exceed toast; with 3 allowed and 3 listed, 3 &lt;= 3 blocks a
        /// fourth file.
        /// </summary>
        private int _maxNoFiles { get; set; }

        /// <summary>
        /// Organisation list searched by the suggestion filter in SetEntryLayout and by that list's
        /// tap handler.
        /// </summary>
        public ObservableCollection<orgList> orgDataVal = new ObservableCollection<orgList>();

        public ObservableCollection<getProductListDetails> getProducts = new ObservableCollection<getProductListDetails>();

        /// <summary>
        /// entryDealerText holds the latest text typed into an organisation entry; selectedDealer
        /// holds the last organisation name tapped in its suggestion list.
        /// </summary>
        string entryDealerText = string.Empty;
        string selectedDealer = string.Empty;
        /// <summary>
        /// The steps run in a fixed order: labels first, then the commands, then the initial form
        /// state, and last the configuration fetch queued on the main thread. That fetch completes
        /// later, so the file limits and attribute flags keep their defaults until it returns.
        /// </summary>
        public AddInvoicePageViewModel()
        {
            getLanguage();

            if (Microsoft.Maui.Controls.Application.Current.PlatformAppTheme == AppTheme.Dark)
            {
                FrameColor = Colors.White;
            }
            else
            {
                FrameColor = Colors.White;
            }
            // Each command calls an Execute method that queues its real work on the main thread
            // and returns at once. ThrownExceptions reports to Sentry whatever the command itself
            // throws.
            backButtonCommand = ReactiveCommand.Create(() => { ExecuteBackCommand(); });

            AddNewProductCommand = ReactiveCommand.Create(() => { ExecuteAddNewProductCommand(); });

            SubmitInvoiceCommand = ReactiveCommand.Create(() => { ExecuteSubmitInvoiceCommand(); });
            backButtonCommand.ThrownExceptions.Subscribe(ex =>
            {
                Sentry.SentrySdk.CaptureException(ex);
            });

            AddNewProductCommand.ThrownExceptions.Subscribe(ex =>
            {
                Sentry.SentrySdk.CaptureException(ex);
            });

            SubmitInvoiceCommand.ThrownExceptions.Subscribe(ex =>
            {
                Sentry.SentrySdk.CaptureException(ex);
            });

            // InvoiceDate starts at the current UTC time. Only its date part reaches a request,
            // through the isoTimezone format.
            InvoiceDate = DateTime.Now.ToUniversalTime();
            // ReferenceId is fixed for the life of this view model and prefixes the submissionId
            // of each invoice queued offline from it. SetEmptyValues does not renew it, so queued
            // entries from one page differ only by invoice number.
            ReferenceId = Guid.NewGuid().ToString();
            // The page starts with both add buttons shown, both lists hidden and submit enabled.
            // RemoveInvoice, RemoveProduct, the pickers and SetEmptyValues later toggle these same
            // flags.
            AddInvoiceFileVisible = AddProductVisible = true;
            submitBtnEnable = true;
            InvoiceFileListVisible = AddItemsVisible = false;

            // Starts empty. Both pickers append to it, and submit uploads its entries or
            // serializes them for the offline queue.
            InvoiceFileList = new ObservableCollection<FileHolder>();
            // LineItemCollection is the same collection instance as
            // AppConstants.ClaimItems.lineItems, so products added on AddNewProductPage appear
            // here without any copying. Submit validates and reads the static list, not this
            // property. SetEmptyValues later gives both properties one new shared collection.
            LineItemCollection = AppConstants.ClaimItems.lineItems;
            AttributesDtos = new ObservableCollection<AttributesDto>();
            // Each product row gets 70 units of height, so 3 line items already in the shared list
            // give 210. AddItemsVisible shows that list only when it is not empty.
            ProductListHeight = LineItemCollection.Count > 0 ? LineItemCollection.Count * 70 : 0;
            AddItemsVisible = LineItemCollection.Count > 0;
            InvoiceFileListHeight = 0;

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                // Records a visit marker under the AddInvoicePageVisited key in the user account
                // cache.
                var pageVisitedOnce = await BlobCache.UserAccount.InsertObject("AddInvoicePageVisited", "PageVisitedOnce");
                // While offline invoice data is still syncing, the page is disabled and a wait
                // toast is shown. The configuration load below still runs.
                if (AppConstants.InvoiceOfflineSync)
                {
                    EnablePage = false;
                    DependencyService.Get<IToast>().ShowToastMsg("Please wait for sometime to finish syncing the offline Invoice/Coupon Data to add/submit new Invoice Data");
                }
                // Fetches the configuration for the invoice claim type. When CheckForOfflineData
                // flags the content, only a toast is shown and no limits are set, so _maxNoFiles
                // stays 0 and both pickers refuse files.
                var configResponse = await App.claimService.GetClaimConfigInfo(AppConstants.Settings.InvoiceClaimConfig);

                if (NetworkConnector.CheckForOfflineData(configResponse.Content))
                {
                    DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                }
                else
                {
                    // Only a 200 response with a non-empty body is parsed. A parse failure is
                    // swallowed, which leaves the same defaults as the offline case.
                    if (configResponse.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(configResponse.Content))
                    {
                        try
                        {
                            var claimConfigResponse = JsonConvert.DeserializeObject<Models.Claim.ClaimConfiguration>(configResponse.Content);
                            var productMasterId = claimConfigResponse.ProductMasterId;
                            // These values feed the count, size and extension checks in
                            // onCameraChoice and OnFilePickerChosen, and the attribute flags.
                            // ProductMasterId is stored globally in AppConstants.Settings.
                            this._maxNoFiles = claimConfigResponse.maxNoOfFiles;
                            AdditonalProductAttributes.isQuantityEnabled = claimConfigResponse.IsQuantityEnabled;
                            AdditonalProductAttributes.isValueEnabled = claimConfigResponse.IsValueEnabled;
                            UploadFileInfo.fileSizeMetrics = claimConfigResponse.fileSizeMetrics;
                            UploadFileInfo.fileSize = claimConfigResponse.maxFileSize;
                            UploadFileInfo.supportedFileExtension = claimConfigResponse.fileTypes;
                            AppConstants.Settings.InvoiceClaimProductMasterID = productMasterId;
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                }
            });
        }
        public List<FieldArray> AdditionLineItemFields = new List<FieldArray>();
        /// <summary>
        /// Header fields edited by the entry rows below. Submit refuses while a required one is
        /// empty, and sends each one that has a value as a request attribute.
        /// </summary>
        public List<FieldArray> additionHeaderFields = new List<FieldArray>();
        public List<FieldArray> additionHeaderResubmitFields = new List<FieldArray>();
        /// <summary>
        /// Writes the value into the first header field whose destination equals ClassId, using an
        /// ordinal, case-sensitive comparison. The entry rows set ClassId to their field's
        /// destination, so edits come back here. An unknown id is ignored, and when destinations
        /// repeat only the first field is updated.
        /// </summary>
        void SetData(string ClassId, string value)
        {

            var selecteditem = additionHeaderFields.Where(x => x.destination.Equals(ClassId));

            if (selecteditem.Any())
            {
                additionHeaderFields.Where(x => x.destination.Equals(ClassId)).FirstOrDefault().valueAsString = value;
            }
        }

        /// <summary>
        /// Builds a horizontal row with a title label and a numeric entry for an integer header
        /// field. The title gets a trailing * when the field is required, so a required field named
        /// Quantity shows Quantity*. The entry starts with any value the field already holds.
        /// </summary>
        public StackLayout SetEntryNumberLayout(Models.InvoiceSubsmissionRequestModel.FieldArray data)
        {
            var MandatoryField = data.required ? data.destination + "*" : data.destination;
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Padding = 0
            };

            var entry1 = new Entry()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                Placeholder = data.destination,
                FontSize = 19,
                TextColor = Color.FromArgb("#113564"),
                FontFamily = "Metropolis-SemiBold",
                ClassId = data.destination,
                Text = !string.IsNullOrEmpty(data.valueAsString) ? data.valueAsString : string.Empty
            };
            // Each change is written back at once, and a typed dot is removed, so 12.5 becomes
            // 125. Setting Text inside this handler raises TextChanged again with the dot-free
            // text, and that nested run stores the value through SetData; the outer run then
            // stores the same text.
            entry1.TextChanged += (sender, e) =>
            {
                var entry = (Entry)sender;
                if (e.NewTextValue.Contains("."))
                {
                    entry1.Text = entry1.Text.Replace(".", "");
                }
                var EntryData = entry1.Text;

                SetData(entry1.ClassId, EntryData);
            };
            var Datatitle = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = MandatoryField,
                FontSize = 14,
                TextColor = Color.FromArgb("#505050"),
                FontFamily = "Metropolis-Regular",
            };
            layout.Children.Add(Datatitle);
            layout.Children.Add(entry1);
            return layout;
        }

        /// <summary>
        /// Builds the same row as SetEntryNumberLayout, but the dot is kept, so a value such as
        /// 12.5 stays as typed. The header field is written only when the entry loses focus, not on
        /// each keystroke.
        /// </summary>
        public StackLayout SetEntryDecimalLayout(Models.InvoiceSubsmissionRequestModel.FieldArray data)
        {
            var MandatoryField = data.required ? data.destination + "*" : data.destination;
            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Padding = 0
            };

            var entry1 = new Entry()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Keyboard = Keyboard.Numeric,
                Placeholder = data.destination,
                FontSize = 19,
                TextColor = Color.FromArgb("#113564"),
                FontFamily = "Metropolis-SemiBold",
                ClassId = data.destination,
                Text = !string.IsNullOrEmpty(data.valueAsString) ? data.valueAsString : string.Empty
            };
            entry1.Unfocused += (sender, e) =>
            {
                var entry = (Entry)sender;
                var Id = entry.ClassId;
                var value = entry1.Text;
                SetData(entry1.ClassId, value);
            };

            var Datatitle = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = MandatoryField,
                FontSize = 14,
                TextColor = Color.FromArgb("#505050"),
                FontFamily = "Metropolis-Regular",
            };
            layout.Children.Add(Datatitle);
            layout.Children.Add(entry1);
            return layout;
        }

        /// <summary>
        /// Builds a fixed horizontal row with a Date Of Sale picker and an Invoice Number entry.
        /// Each change in the entry is copied into requestPayLoad.invoiceNumber.
        /// </summary>
        public StackLayout SetMandatoryOfflineFields()
        {
            var ivTitleLbl1 = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Date Of Sale",
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.DarkOrange
            };

            // MinimumDate and MaximumDate are both today, so today is the only date that can be
            // picked.
            CustomDatePicker datPicker = new CustomDatePicker
            {
                PlaceHolder = "    ",
                MaximumDate = DateTime.Today,
                MinimumDate = DateTime.Today,
                Format = "yyyy-MM-dd",
                _originalFormat = "yyyy-MM-dd",
                NullableDate = null
            };

            var ivTitleLbl2 = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = "Invoice Number",
                FontSize = 14,
                TextColor = Color.FromArgb("#505050"),
                FontFamily = "Metropolis-Regular",
            };

            var _InvoiceEntry = new Entry()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                FontAttributes = FontAttributes.Bold
            };
            _InvoiceEntry.TextChanged += (sender, e) =>
            {
                requestPayLoad.invoiceNumber = _InvoiceEntry.Text;
            };

            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Padding = 0
            };

            layout.Children.Add(ivTitleLbl1);
            layout.Children.Add(datPicker);
            layout.Children.Add(ivTitleLbl2);
            layout.Children.Add(_InvoiceEntry);

            return layout;
        }

        /// <summary>
        /// Builds a free-text row for a header field. When the destination contains organisation in
        /// any letter case, typing also filters orgDataVal into a suggestion list placed between
        /// the title and the entry.
        /// </summary>
        public StackLayout SetEntryLayout(Models.InvoiceSubsmissionRequestModel.FieldArray data)
        {
            var MandatoryField = data.required ? data.destination + "*" : data.destination;
            // The list stays hidden until typing produces matches. Each row is 90 units high.
            ListView filterlistview = new ListView
            {
                HeightRequest = 90,
                SeparatorVisibility = SeparatorVisibility.None,
                HasUnevenRows = false,
                BackgroundColor = Color.FromArgb("#121212"),
                IsVisible = false
            };

            StackLayout layout = new StackLayout()
            {
                Orientation = StackOrientation.Horizontal,
                Margin = 0,
                Padding = 0
            };

            var entry1 = new Entry()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Placeholder = data.destination,
                FontSize = 19,
                TextColor = Color.FromArgb("#113564"),
                FontFamily = "Metropolis-SemiBold",
                ClassId = data.destination,
                Text = !string.IsNullOrEmpty(data.valueAsString) ? data.valueAsString : string.Empty
            };

          

            entry1.TextChanged += (sender, e) =>
            {
                try
                {
                    // Filters by case-insensitive substring, keeping orgDataVal's order; typing ac
                    // lists every organisation name that contains ac. An empty entry or no match
                    // hides the list.
                    if (data.destination.ToLower().Contains("organisation"))
                    {
                        entryDealerText = entry1.Text;
                        if (!string.IsNullOrEmpty(entryDealerText))
                        {
                            filterlistview.IsVisible = true;
                            var filroxiter = orgDataVal.Where(x => (x.organisationName.ToLower()).IndexOf(entryDealerText.ToLower()) != -1).Select(x => x.organisationName).ToList();
                            if (filroxiter.Count == 0)
                            {
                               filterlistview.IsVisible = false;
                            }
                            else
                            {
                                filterlistview.IsVisible = true;
                                filterlistview.ItemsSource = filroxiter;
                            }
                        }
                        else
                        {
                            filterlistview.IsVisible = false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex);
                }

                // This runs for every destination, organisation or not. It sits after the filter's
                // try block, so the text is still stored when filtering fails.
                var entry = (Entry)sender;
                var Id = entry.ClassId;
                var value = entry1.Text;

                SetData(entry1.ClassId, value);
            };

            // Setting the entry text first raises TextChanged, which stores the name and shows the
            // filtered list again. The list is hidden only afterwards, so these lines must keep
            // this order. First throws if the tapped name is no longer in orgDataVal.
            filterlistview.ItemTapped += (sender, e) =>
            {
                entry1.Text = e.Item.ToString();

                filterlistview.IsVisible = false;

                selectedDealer = orgDataVal.Where(x => x.organisationName.Equals(e.Item.ToString())).Select(x => x.organisationName).First();
            };

            var Datatitle = new Label()
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Text = MandatoryField,
                FontSize = 14,
                TextColor = Color.FromArgb("#505050"),
                FontFamily = "Metropolis-Regular",
            };

            layout.Children.Add(Datatitle);
            layout.Children.Add(filterlistview);
            layout.Children.Add(entry1);
            return layout;
        }

        /// <summary>
        /// Removes the file from the list and its name from uploadedFilenames, so the same name can
        /// be added again. An empty list brings back the add-file button; otherwise the height is
        /// recomputed at 45 per row, so 2 files give 90.
        /// </summary>
        internal void RemoveInvoice(FileHolder selectedInvoice)
        {
            if (selectedInvoice != null && InvoiceFileList != null && InvoiceFileList.Count > 0)
            {
                InvoiceFileList.Remove(selectedInvoice);
                uploadedFilenames = uploadedFilenames.Replace(selectedInvoice.fileName, "");

                if (InvoiceFileList.Count == 0)
                {
                    AddInvoiceFileVisible = true;
                    InvoiceFileListVisible = false;
                }
                else
                {
                    InvoiceFileListHeight = InvoiceFileList.Count > 0 ? InvoiceFileList.Count * 45 : 0;
                }
            }
        }

        /// <summary>
        /// Removes the product from LineItemCollection. That list shares its instance with
        /// AppConstants.ClaimItems.lineItems, so submit no longer sends the item. Emptying the list
        /// brings back the add-product button; otherwise the height is recomputed at 70 per row, so
        /// 2 items give 140.
        /// </summary>
        internal void RemoveProduct(InvoiceSubmissionRequest.SalesLineItem selectedproduct)
        {
            if (LineItemCollection != null && LineItemCollection.Count > 0)
            {
                LineItemCollection.Remove(selectedproduct);

                if (LineItemCollection.Count == 0)
                {
                    AddProductVisible = true;
                    AddItemsVisible = false;
                }
                else if (LineItemCollection != null && LineItemCollection.Count >= 0)
                {
                    ProductListHeight = LineItemCollection.Count > 0 ? LineItemCollection.Count * 70 : 0;
                }
            }
        }

        /// <summary>
        /// Required by submit. It is also part of the offline submissionId and is the value
        /// compared to detect a duplicate in the offline queue.
        /// </summary>
        string invoiceNumber;
        /// <summary>
        /// Gets or sets the Invoicenumber.
        /// </summary>
        public string InvoiceNumber
        {
            get { return invoiceNumber; }
            set { this.RaiseAndSetIfChanged(ref invoiceNumber, value); }
        }

        string invoiceDateEntryText;
        /// <summary>
        /// Gets or sets the InvoiceDateEntryText.
        /// </summary>
        public string InvoiceDateEntryText
        {
            get { return invoiceDateEntryText; }
            set { this.RaiseAndSetIfChanged(ref invoiceDateEntryText, value); }
        }


        /// <summary>
        /// Sent only as totalAmount in requests queued offline; the online requests built in this
        /// class carry no amount.
        /// </summary>
        string invoiceAmount;
        /// <summary>
        /// Gets or sets the InvoiceAmount.
        /// </summary>
        public string InvoiceAmount
        {
            get { return invoiceAmount; }
            set { this.RaiseAndSetIfChanged(ref invoiceAmount, value); }
        }

        public UploadFileInfo UploadFileInfo
        {
            get { return uploadFileInfo; }
            set { this.RaiseAndSetIfChanged(ref uploadFileInfo, value); }
        }

        public AdditonalAttributes AdditonalProductAttributes
        {
            get { return additonalAttributes; }
            set { this.RaiseAndSetIfChanged(ref additonalAttributes, value); }
        }

        DateTime invoiceDate;
        /// <summary>
        /// Gets or sets the InvoiceDate.
        /// </summary>
        public DateTime InvoiceDate
        {
            get { return invoiceDate; }
            set { this.RaiseAndSetIfChanged(ref invoiceDate, value); }
        }


        string productCount;
        /// <summary>
        /// Gets or sets the ProductCount.
        /// </summary>
        public string ProductCount
        {
            get { return productCount; }
            set { this.RaiseAndSetIfChanged(ref productCount, value); }
        }

        /// <summary>
        /// Cleared when a submission starts and set back on the submit handler's exits, so the
        /// button stays disabled while a submission is in progress.
        /// </summary>
        bool submitBtnEnable;
        /// <summary>
        /// Gets or sets the SubmitBtnEnable.
        /// </summary>
        public bool SubmitBtnEnable
        {
            get { return submitBtnEnable; }
            set { this.RaiseAndSetIfChanged(ref submitBtnEnable, value); }
        }


        /// <summary>
        /// InvoiceFileListVisible and AddInvoiceFileVisible are kept opposite by the pickers and
        /// RemoveInvoice. The list shows once it holds a file, and the add button shows only while
        /// it is empty.
        /// </summary>
        bool invoiceFileListVisible;
        /// <summary>
        /// Gets or sets the InvoiceFileListVisible.
        /// </summary>
        public bool InvoiceFileListVisible
        {
            get { return invoiceFileListVisible; }
            set { this.RaiseAndSetIfChanged(ref invoiceFileListVisible, value); }
        }

        bool addInvoiceFileVisible;
        /// <summary>
        /// Gets or sets the AddInvoiceFileVisible.
        /// </summary>
        public bool AddInvoiceFileVisible
        {
            get { return addInvoiceFileVisible; }
            set { this.RaiseAndSetIfChanged(ref addInvoiceFileVisible, value); }
        }

        /// <summary>
        /// 45 per listed file, so 3 files give 135; 0 when the list is empty.
        /// </summary>
        int invoiceFileListHeight;
        /// <summary>
        /// Gets or sets the InvoiceFileListHeight.
        /// </summary>
        public int InvoiceFileListHeight
        {
            get { return invoiceFileListHeight; }
            set { this.RaiseAndSetIfChanged(ref invoiceFileListHeight, value); }
        }

        /// <summary>
        /// 70 per line item; 0 after SetEmptyValues.
        /// </summary>
        int productListHeight;
        /// <summary>
        /// Gets or sets the ProductListHeight.
        /// </summary>
        public int ProductListHeight
        {
            get { return productListHeight; }
            set { this.RaiseAndSetIfChanged(ref productListHeight, value); }
        }

        /// <summary>
        /// Files are held in memory as FileHolder bytes. Online submit uploads each one, and
        /// offline queueing stores the whole list as JSON under the submissionId key.
        /// SetEmptyValues replaces it with a new empty list.
        /// </summary>
        ObservableCollection<FileHolder> invoiceFileList;
        /// <summary>
        /// Gets or sets the InvoiceFileList.
        /// </summary>
        public ObservableCollection<FileHolder> InvoiceFileList
        {
            get { return invoiceFileList; }
            set { this.RaiseAndSetIfChanged(ref invoiceFileList, value); }
        }

        /// <summary>
        /// Gets or sets the InvoiceSubmitCommand.
        /// </summary>
        public ReactiveCommand<Unit, Unit> InvoiceSubmitCommand { get; }

        /// <summary>
        /// Gets or sets the backButtonCommand.
        /// </summary>
        public ReactiveCommand<Unit, Unit> backButtonCommand { get; set; }

        /// <summary>
        /// Gets or sets the AddNewProductCommand.
        /// </summary>
        public ReactiveCommand<Unit, Unit> AddNewProductCommand { get; set; }

        /// <summary>
        /// Written only by the invoice-number entry that SetMandatoryOfflineFields builds.
        /// </summary>
        public InvoiceSubmissionRequest requestPayLoad { get; set; }

        /// <summary>
        /// Gets or sets the SubmitInvoiceCommand.
        /// </summary>
        public ReactiveCommand<Unit, Unit> SubmitInvoiceCommand { get; set; }

        private ObservableCollection<AttributesDto> attributesDtos;

        public ObservableCollection<AttributesDto> AttributesDtos
        {
            get { return attributesDtos; }
            set { this.RaiseAndSetIfChanged(ref attributesDtos, value); }
        }

        private ObservableCollection<InvoiceSubmissionRequest.SalesLineItem> _LineItemCollection;

        /// <summary>
        /// Gets or sets the LineItemCollection.
        /// </summary>
        public ObservableCollection<InvoiceSubmissionRequest.SalesLineItem> LineItemCollection
        {
            get { return _LineItemCollection; }
            set { this.RaiseAndSetIfChanged(ref _LineItemCollection, value); }
        }

        string bgColor;
        /// <summary>
        /// Gets or sets the BgColor.
        /// </summary>
        public string BgColor
        {
            get { return bgColor; }
            set { this.RaiseAndSetIfChanged(ref bgColor, value); }
        }

        bool addItemsVisible;
        /// <summary>
        /// Gets or sets the AddItemsVisible.
        /// </summary>
        public bool AddItemsVisible
        {
            get { return addItemsVisible; }
            set { this.RaiseAndSetIfChanged(ref addItemsVisible, value); }
        }

        /// <summary>
        /// Gets or sets the EnablePage.
        /// </summary>
        public bool EnablePage
        {
            get { return enablePage; }
            set { this.RaiseAndSetIfChanged(ref enablePage, value); }
        }

        public long maxDaysAllowedForClaim { get; set; }

        private bool addProductVisible;
        /// <summary>
        /// Gets or sets the AddProductVisible.
        /// </summary>
        public bool AddProductVisible
        {
            get { return addProductVisible; }
            set { this.RaiseAndSetIfChanged(ref addProductVisible, value); }
        }

        StackLayout OuterLayout = new StackLayout();
        /// <summary>
        /// Gets or sets the formContents.
        /// </summary>
        public StackLayout FormContents
        {
            get { return OuterLayout; }
            set { this.RaiseAndSetIfChanged(ref OuterLayout, value); }
        }

        Color frameColor;
        /// <summary>
        /// Gets or sets the form background color.
        /// </summary>
        public Color FrameColor
        {
            get { return frameColor; }
            set { this.RaiseAndSetIfChanged(ref frameColor, value); }
        }

        /// <summary>
        /// The pickers check _maxNoFiles, which the claim configuration sets, rather than this
        /// property.
        /// </summary>
        public int maxNoOfFiles { get; set; }
        /// <summary>
        /// In a resubmission, invoiceResubmitId becomes the request id and the target for file
        /// uploads, and lineItemResubmitId is copied onto each resubmitted line item.
        /// SetEmptyValues clears both.
        /// </summary>
        public string invoiceResubmitId { get; set; }
        /// <summary>
        /// Passed to AddNewProductPage when the add-product command runs.
        /// </summary>
        public Dealers SelectedDealers { get; set; }
        public string lineItemResubmitId { get; set; }
        public bool isInvoiceUploadMandatory { get; set; }
        public bool isProductAdditionalField { get; set; }
        public string ReferenceId { get; set; }

        /// <summary>
        /// Parses the translation JSON into AppConstants.ApiUrl.MultiLanguage on each call. It then
        /// picks the entry whose CultureName matches the user's culture, ignoring case, so en-gb
        /// matches en-GB. The toasts in this class read their texts from that selected entry. No
        /// match sets SelectedCultureTrans to null and leaves the labels unset, and parse errors
        /// are only logged.
        /// </summary>
        async void getLanguage()
        {
            try
            {
                AppConstants.ApiUrl.MultiLanguage = JsonConvert.DeserializeObject<List<Language>>
                    (AppConstants.ApiUrl.ApiLanguageJson);
                var list = AppConstants.ApiUrl.MultiLanguage;
                if (!string.IsNullOrEmpty(Global.userdata.culture))
                {
                    AppConstants.ApiUrl.SelectedCultureTrans = (list.ToList().Where(x => x.CultureName.ToLower() == Global.userdata.culture.ToLower())).FirstOrDefault();
                    if (AppConstants.ApiUrl.SelectedCultureTrans != null)
                    {
                        HeaderText = AppConstants.ApiUrl.SelectedCultureTrans.AddInvoiceHeaderText;
                        AddInvoiceSubmit = AppConstants.ApiUrl.SelectedCultureTrans.SubmitTrans;
                        InvoicePicText = AppConstants.ApiUrl.SelectedCultureTrans.InvoicePicTrans;
                        UploadInvoiceText = AppConstants.ApiUrl.SelectedCultureTrans.HomeUploadInvoice;
                        InNumberText = AppConstants.ApiUrl.SelectedCultureTrans.InvoiceNumTrans;
                        invnumberPH = AppConstants.ApiUrl.SelectedCultureTrans.EnterNumberPlaceHolder;
                        InDateText = AppConstants.ApiUrl.SelectedCultureTrans.InvoiceDateTrans;
                        AddProductLabel = AppConstants.ApiUrl.SelectedCultureTrans.AddProductsTrans;
                        AddProdText = AppConstants.ApiUrl.SelectedCultureTrans.AddProductsTrans;
                        txtAmtPH = AppConstants.ApiUrl.SelectedCultureTrans.TotAmtPlaceHolder;
                        // TotAmtText starts at 0 whatever the culture.
                        TotAmtText = "0";

                    }
                }
                else
                {
                    Console.WriteLine("failed language");
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }

        }
        /// <summary>
        /// Format for dateOfSale: the date part of InvoiceDate followed by the literal T00:00:00Z.
        /// Any time of day is dropped, so an invoice dated at 14:30 still sends midnight.
        /// </summary>
        string isoTimezone = "yyyy-MM-dd'T'00:00:00'Z'";
        /// <summary>
        /// Captures a photo on the main thread and adds it to InvoiceFileList after checks in this
        /// order: camera support, camera permission, configured file count, duplicate name,
        /// extension and size. A rejection shows a toast and returns before the list or its
        /// visibility flags change.
        /// </summary>
        public async void onCameraChoice()
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {

                    if (!MediaPicker.IsCaptureSupported)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.NoCameraText);

                        return;
                    }

                    PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Camera>();

                    if (status != PermissionStatus.Granted)
                    {
                        status = await Permissions.RequestAsync<Permissions.Camera>();
                        if (status != PermissionStatus.Granted)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.UnableTakePicText);
                            return;
                        }
                    }
                    // While _maxNoFiles is 0, as it is before the configuration loads, no photo is
                    // taken. When the list already holds the limit, a further photo is refused.
                    if (_maxNoFiles == 0)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileUploadConfigText);
                    }
                    else if (_maxNoFiles <= InvoiceFileList?.Count)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileExceedCheckTrans);
                    }
                    else
                    {
                        FileResult streamImage = await MediaPicker.CapturePhotoAsync();
                        // A cancelled capture returns null, which clears PhotoPath and changes
                        // nothing else.
                        if (streamImage == null)
                        {
                            PhotoPath = null;
                            return;
                        }
                        // The name, with slashes removed, is searched in uploadedFilenames. A name
                        // not seen before is appended there at once.
                        if (uploadedFilenames.IndexOf(streamImage.FileName.Replace("/", "")) > -1)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.DuplicateFileCheckTrnas);
                            return;
                        }
                        else uploadedFilenames += streamImage.FileName.Replace("/", "");

                        // The photo bytes are copied into memory. newFile is only a path under
                        // folderPath used to derive the stored name; this method writes no file
                        // there.
                        string newFile = Path.Combine(folderPath, streamImage.FileName);

                        MemoryStream ms = new MemoryStream();
                        Stream stream = await streamImage.OpenReadAsync();
                        await stream.CopyToAsync(ms);

                        byte[] bytes = ms.ToArray();
                        PhotoPath = newFile;

                        try
                        {
                            var picName = PhotoPath.Substring(PhotoPath.LastIndexOf("/"));
                            picName = picName.Replace("/", "");
                            // The camera path checks this fixed list, not the configured
                            // supportedFileExtension. It takes the text after the first dot,
                            // lowercases it and tests it as a substring of the list, so scan.JPG
                            // passes as jpg. A name with no dot throws at the index and the catch
                            // below logs it.
                            var supportedFileExtension = ".jpg,.jpeg,.png,.pdf,.xlsx,.doc,.docx";
                            var splitName = picName.Split('.');

                            if (splitName.Length > 1)
                            {
                                splitName[1] = splitName[1].ToLower();
                            }
                            if (!supportedFileExtension.Contains(splitName[1]))
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileTypeCheckTrans);

                                return;
                            }

                            // Limit in bytes. fileSize is treated as kilobytes and multiplied by
                            // 1024 once more when the metric is mb in any letter case. For
                            // example, 5 with MB gives 5 * 1024 * 1024 = 5,242,880 bytes, and 500
                            // with KB gives 512,000.
                            int fileSize = UploadFileInfo.fileSize * 1024;
                            if (UploadFileInfo.fileSizeMetrics.ToLower() == "mb")
                            {
                                fileSize = fileSize * 1024;
                            }

                            if (stream.Length > fileSize)
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileUploadExceedCheckTrans);
                                return;
                            }

                            // Creates the invoice folder under folderPath when it is missing. The
                            // FileHolder only records invoicePath; its bytes stay in memory.
                            if (!Directory.Exists(Path.Combine(folderPath, AppConstants.ApiUrl.SelectedCultureTrans.AchievoInvoicesTrans)))
                            {
                                Directory.CreateDirectory(Path.Combine(folderPath, AppConstants.ApiUrl.SelectedCultureTrans.AchievoInvoicesTrans));
                            }

                            string invoicePath = Path.Combine(Path.Combine(folderPath, AppConstants.ApiUrl.SelectedCultureTrans.AchievoInvoicesTrans + picName));

                            FileHolder fileHolder = new FileHolder
                            {
                                fileData = bytes,
                                filePath = invoicePath,
                                fileName = picName
                            };

                            InvoiceFileList.Add(fileHolder);

                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                    // Runs on every path that does not return, including after a logged failure.
                    // It shows the list once it has one file, hides the add button, and sizes the
                    // list at 45 per row.
                    InvoiceFileListVisible = InvoiceFileList.Count > 0;
                    AddInvoiceFileVisible = !InvoiceFileListVisible;
                    InvoiceFileListHeight = InvoiceFileList.Count > 0 ? InvoiceFileList.Count * 45 : 0;
                });
            }
            catch (Exception ex)
            {
            }
        }
        public string PhotoPath { get; set; }

        /// <summary>
        /// Follows the same flow as onCameraChoice for a picked file, with three differences: it
        /// asks for media permission, checks the configured supportedFileExtension, and runs
        /// directly rather than through MainThread. A cancelled pick or any failure falls into the
        /// empty catch, and the list is left unchanged.
        /// </summary>
        public async void OnFilePickerChosen()
        {
            try
            {
                fileCollection chosenFileAttributes = new fileCollection();

                PermissionStatus status = await Permissions.CheckStatusAsync<Permissions.Media>();

                if (status != PermissionStatus.Granted)
                {
                    status = await Permissions.RequestAsync<Permissions.Media>();
                    if (status != PermissionStatus.Granted)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.UnabletostorefilesTrans);
                        return;
                    }
                }

                if (_maxNoFiles == 0)
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileSupportCheckTrans);
                    return;
                }
                else if (_maxNoFiles <= InvoiceFileList?.Count)
                {
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileExceedCheckTrans);
                    return;
                }
                else
                {
                    var chosenFile = await FilePicker.Default.PickAsync();
                    // The raw picked name is searched, but the name is recorded with slashes
                    // removed.
                    if (uploadedFilenames.IndexOf(chosenFile.FileName) > -1)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.DuplicateFileCheckTrnas);
                        return;
                    }
                    else uploadedFilenames += chosenFile.FileName.Replace("/", "");

                    FileHolder fileHolder = new FileHolder();
                    if (chosenFile != null)
                    {
                        direct.GetFiles();
                        string newFile = Path.Combine(folderPath, chosenFile.FileName);
                        PhotoPath = newFile;
                        // fileName is the part of PhotoPath after its last slash. The FileHolder
                        // carries this name, and the uploads use it.
                        var fileName = PhotoPath.Substring(PhotoPath.LastIndexOf("/"));
                        fileName = fileName.Replace("/", "");

                        // The extension test matches the camera path: text after the first dot,
                        // lowercased, as a substring of the configured list. For example,
                        // report.PDF passes when the list contains .pdf.
                        var supportedFileExtension = UploadFileInfo.supportedFileExtension;
                        var splitName = chosenFile.FileName.Split('.');
                        if (splitName.Length > 1)
                        {
                            splitName[1] = splitName[1].ToLower();
                        }
                        if (!supportedFileExtension.Contains(splitName[1]))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileTypeCheckTrans);
                            return;
                        }

                        var stream = await chosenFile.OpenReadAsync();

                        MemoryStream ms = new MemoryStream();

                        await stream.CopyToAsync(ms);
                        byte[] bytes = ms.ToArray();

                        // Uses the same byte limit as the camera path; 2 with mb gives 2,097,152
                        // bytes.
                        int fileSize = UploadFileInfo.fileSize * 1024;
                        if (UploadFileInfo.fileSizeMetrics.ToLower() == "mb")
                        {
                            fileSize = fileSize * 1024;
                        }

                        if (stream.Length > fileSize)
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileUploadExceedCheckTrans);
                            return;
                        }
                        chosenFileAttributes.fileName = chosenFile.FileName;

                        if (!Directory.Exists(Path.Combine(folderPath, AppConstants.ApiUrl.SelectedCultureTrans.AchievoInvoicesTrans)))

                        {
                            Directory.CreateDirectory(Path.Combine(folderPath, AppConstants.ApiUrl.SelectedCultureTrans.AchievoInvoicesTrans));
                        }

                        string invoicePath = Path.Combine(new string[] { Path.Combine(folderPath, AppConstants.ApiUrl.SelectedCultureTrans.AchievoInvoicesTrans + fileName) });

                        fileHolder = new FileHolder
                        {
                            fileData = bytes,
                            filePath = invoicePath,
                            fileName = fileName
                        };

                        // Recreates the list if it is null before adding.
                        if (InvoiceFileList == null)
                        {
                            InvoiceFileList = new ObservableCollection<FileHolder>();
                        }

                        InvoiceFileList.Add(fileHolder);
                    }
                }

                InvoiceFileListVisible = InvoiceFileList.Count > 0;
                AddInvoiceFileVisible = !InvoiceFileListVisible;
                InvoiceFileListHeight = InvoiceFileList.Count > 0 ? InvoiceFileList.Count * 45 : 0;
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens AddNewProductPage for SelectedDealers on the main thread and returns at once. The
        /// returned observable completes before navigation ends, and the command discards it.
        /// </summary>
        private IObservable<Unit> ExecuteAddNewProductCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {

                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new AddNewProductPage(SelectedDealers));

            });


            return Observable.Return(Unit.Default);
        }
        /// <summary>
        /// Pops the current page on the main thread; the command does not wait for the pop to
        /// finish.
        /// </summary>
        private IObservable<Unit> ExecuteBackCommand()
        {

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Submits invoice for approval
        /// </summary>
        private IObservable<Unit> ExecuteSubmitInvoiceCommand()
        {
            // The whole submission runs on the main thread: validation, request building, then one
            // of several routes chosen by connectivity and the cached organisation code. The
            // command returns before any of it finishes.
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    #region Validations
                    // Submit stays disabled while the attempt runs, and each validation failure
                    // below re-enables it.
                    SubmitBtnEnable = false;
                    EnablePage = true;
                    // Checks stop at the first failure, in this order: invoice number, at least
                    // one file, at least one line item in the shared static list, then each
                    // required header field with an empty value. The toast for a header field
                    // begins with its destination.
                    if (string.IsNullOrEmpty(InvoiceNumber))
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvoiceNoCheck);
                        SubmitBtnEnable = true;
                        return;
                    }
                    else if (InvoiceFileList?.Count() == 0)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileUploadMandatoryCheck);
                        SubmitBtnEnable = true;
                        return;
                    }
                    else if (AppConstants.ClaimItems.lineItems?.Count == 0)
                    {
                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.ProductMandatoryCheck);
                        SubmitBtnEnable = true;
                        return;
                    }

                    foreach (var data in additionHeaderFields.ToList())
                    {
                        if (data.required == true && string.IsNullOrEmpty(data.valueAsString))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg(data.destination + AppConstants.ApiUrl.SelectedCultureTrans.MandatoryText);
                            SubmitBtnEnable = true;
                            return;
                        }
                    }
                    #endregion

                    // AppConstants.resubmit picks the request type. False builds a new claim
                    // request; true builds a resubmission request that carries invoiceResubmitId.
                    if (AppConstants.resubmit == false)
                    {
                        var _request = new InvoiceSubmissionRequestNew();

                        List<InvoiceSubmissionRequestNew.addAttr> attributes = new List<InvoiceSubmissionRequestNew.addAttr>();
                        // Only header fields that hold a value become attributes, so empty
                        // optional fields are left out. Each one is copied field by field into the
                        // request's own addAttr type.
                        foreach (var header in additionHeaderFields.ToList())
                        {
                            if (!string.IsNullOrEmpty(header.valueAsString))
                            {
                                var updateHeaderFields = new InvoiceSubmissionRequestNew.addAttr();
                                updateHeaderFields.dataType = new InvoiceSubmissionRequestNew.DataType();
                                updateHeaderFields.dataType.displayName = header.dataType.displayName;
                                updateHeaderFields.dataType.name = header.dataType.name;
                                updateHeaderFields.dataType.index = header.dataType.index;
                                updateHeaderFields.isKey = header.isKey;
                                updateHeaderFields.name = header.name;
                                updateHeaderFields.sortOrder = header.sortOrder;
                                updateHeaderFields.valueAsString = header.valueAsString;
                                attributes.Add(updateHeaderFields);
                            }
                        }

                        // Repeats the main validation checks as a guard around building and
                        // sending the request.
                        if (!string.IsNullOrEmpty(InvoiceNumber) && InvoiceFileList?.Count() > 0 && AppConstants.ClaimItems.lineItems?.Count > 0)
                        {
                            _request.claimConfigurationId = AppConstants.Settings.InvoiceClaimConfig;
                            _request.dateOfSale = InvoiceDate.ToString(isoTimezone);
                            _request.invoiceNumber = InvoiceNumber;

                            var salesLineItems = new List<InvoiceSubmissionRequestNew.SalesLineItem>();
                            // Copies each line item, with its additional attributes one by one,
                            // into the request's SalesLineItem type. ToList iterates a snapshot of
                            // the shared list.
                            foreach (var lineitem in AppConstants.ClaimItems.lineItems.ToList())
                            {
                                var updateLineItemFields = new InvoiceSubmissionRequestNew.SalesLineItem();
                                updateLineItemFields.product = lineitem.product;
                                updateLineItemFields.quantity = lineitem.quantity;
                                updateLineItemFields.productName = lineitem.productName;
                                updateLineItemFields.value = lineitem.value;
                                updateLineItemFields.attributeJson = lineitem.attributeJson;
                                updateLineItemFields.additionalAttributes = new List<InvoiceSubmissionRequestNew.addAttr>();
                                foreach (var additional in lineitem.additionalAttributes.ToList())
                                {
                                    var updateadditionalLineitemFieldsItems = new InvoiceSubmissionRequestNew.addAttr();
                                    updateadditionalLineitemFieldsItems.isKey = additional.isKey;
                                    updateadditionalLineitemFieldsItems.name = additional.name;
                                    updateadditionalLineitemFieldsItems.sortOrder = additional.sortOrder;
                                    updateadditionalLineitemFieldsItems.valueAsString = additional.valueAsString;
                                    updateadditionalLineitemFieldsItems.dataType.name = additional.dataType.name;
                                    updateadditionalLineitemFieldsItems.dataType.displayName = additional.dataType.displayName;
                                    updateadditionalLineitemFieldsItems.dataType.index = additional.dataType.index;
                                    updateLineItemFields.additionalAttributes.Add(updateadditionalLineitemFieldsItems);
                                }

                                salesLineItems.Add(updateLineItemFields);
                            }
                            _request.salesLineItems = salesLineItems;
                            _request.attributes = attributes;

                            // PreLoggedInOrgCode from the user cache decides the offline route. A
                            // missing key throws, and the catch leaves the code empty.
                            var existingOrg = "";
                            try
                            {
                                existingOrg = await BlobCache.UserAccount.GetObject<string>("PreLoggedInOrgCode");
                            }
                            catch (Exception ex)
                            { }

                            // Each condition runs its own connectivity test. Offline with no
                            // cached code, the claim is refused. Offline with a code equal to
                            // acvo2 after trimming and lowercasing, for example " ACVO2 ", the
                            // claim is queued locally. Offline with any other code, it is refused
                            // and the toast names acvo2. When online, the claim is sent.
                            if (NetworkConnector.CheckInternetConnectivity() == false && string.IsNullOrEmpty(existingOrg))
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.OfflineDataToastForCurrentOrgCode);
                                SubmitBtnEnable = true;
                                return;
                            }
                            else if (NetworkConnector.CheckInternetConnectivity() == false && !string.IsNullOrEmpty(existingOrg) && existingOrg.Trim().ToLower() == "acvo2")
                            {
                                // The queued entry keeps the raw header fields in Attributes, with
                                // an empty attributes list and an empty InvoiceID. Its
                                // salesLineItems is the shared list instance itself. submissionId
                                // is ReferenceId, an underscore and the invoice number, so abc and
                                // INV7 give abc_INV7.
                                var requestOffline = new InvoiceSubmissionRequest();
                                // When the ISave service reports no free space, nothing is queued
                                // and a storage toast is shown.
                                if (DependencyService.Get<ISave>().isFreeSpaceAvailable())
                                {
                                    requestOffline.referenceId = ReferenceId;
                                    requestOffline.submissionId = ReferenceId + "_" + InvoiceNumber;
                                    requestOffline.Orgcode = existingOrg;
                                    requestOffline.salesLineItems = AppConstants.ClaimItems.lineItems;
                                    requestOffline.totalAmount = InvoiceAmount;
                                    requestOffline.invoiceNumber = InvoiceNumber;
                                    requestOffline.dateOfSale = InvoiceDate.ToString(isoTimezone);
                                    requestOffline.claimConfigurationId = AppConstants.Settings.InvoiceClaimConfig;
                                    requestOffline.Attributes = additionHeaderFields;
                                    requestOffline.attributes = new List<InvoiceSubmissionRequest.addAttr>();
                                    requestOffline.InvoiceID = "";

                                    try
                                    {
                                        List<InvoiceSubmissionRequest> claimRequest;
                                        // Reads the queue stored under UploadInvoice. A missing
                                        // key throws KeyNotFoundException, and that catch starts a
                                        // new queue holding only this entry.
                                        claimRequest = await BlobCache.UserAccount.GetObject<List<InvoiceSubmissionRequest>>("UploadInvoice");

                                        // The entry is appended only when no queued entry has the
                                        // same invoice number; a match shows only a duplicate
                                        // toast. The files are stored separately as JSON under the
                                        // submissionId key, then read back and deserialized once.
                                        // A failure in any of these steps shows an error and
                                        // returns without clearing the form.
                                        if (claimRequest?.Count == 0 || !(claimRequest.Count >= 1 && claimRequest.Any(c => c.invoiceNumber == _request.invoiceNumber)))
                                        {
                                            try
                                            {
                                                claimRequest.Add(requestOffline);
                                                await BlobCache.UserAccount.InsertObject("UploadInvoice", claimRequest);

                                                var fileData = JsonConvert.SerializeObject(InvoiceFileList);
                                                await BlobCache.UserAccount.InsertObject(requestOffline.submissionId, fileData);
                                                var dataobj = await BlobCache.UserAccount.GetObject<string>(requestOffline.submissionId);
                                                var data = JsonConvert.DeserializeObject<ObservableCollection<FileHolder>>(dataobj);
                                                uploadedFilenames = string.Empty;
                                            }
                                            catch (Exception)
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                                                SubmitBtnEnable = true;
                                                return;
                                            }
                                        }
                                        else if (claimRequest.Count >= 1 && claimRequest.Any(c => c.invoiceNumber == _request.invoiceNumber))
                                        {
                                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.DuplicateInvoiceNoSubmissionText);
                                            SubmitBtnEnable = true;
                                        }

                                        Console.WriteLine(claimRequest);
                                    }
                                    catch (KeyNotFoundException)
                                    {
                                        // For the first offline invoice, the queue is created with
                                        // this single entry and the files are stored the same way.
                                        try
                                        {
                                            var claimRequest = new List<InvoiceSubmissionRequest>();
                                            claimRequest.Add(requestOffline);
                                            await BlobCache.UserAccount.InsertObject("UploadInvoice", claimRequest);

                                            var fileData = JsonConvert.SerializeObject(InvoiceFileList);
                                            await BlobCache.UserAccount.InsertObject(requestOffline.submissionId, fileData);
                                            var dataobj = await BlobCache.UserAccount.GetObject<string>(requestOffline.submissionId);
                                            var data = JsonConvert.DeserializeObject<ObservableCollection<FileHolder>>(dataobj);
                                            uploadedFilenames = string.Empty;
                                        }
                                        catch (Exception)
                                        {
                                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                                            SubmitBtnEnable = true;
                                            return;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex);
                                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                                        SubmitBtnEnable = true;
                                        return;
                                    }

                                    // The form is cleared once the queue write has run, even if a
                                    // duplicate invoice number stopped the queuing.
                                    SetEmptyValues();
                                }
                                else
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.StorageErrorTrans);
                                }
                                SubmitBtnEnable = true;
                            }
                            else if (NetworkConnector.CheckInternetConnectivity() == false && !string.IsNullOrEmpty(existingOrg) && existingOrg.Trim().ToLower() != "acvo2")
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.OfflineDataToastForAcvo2OrgCode + "acvo2" + AppConstants.ApiUrl.SelectedCultureTrans.OrganisationCodeTrans);
                                SubmitBtnEnable = true;
                                return;
                            }
                            else
                            {
                                // On the online route the claim is posted first, and its response
                                // must be 200 before any file is uploaded.
                                var response = await App.claimService.SubmitInvoiceClaim(_request);
                                if (response.StatusCode == System.Net.HttpStatusCode.OK && response != null)
                                {
                                    var addfileStatus = false;
                                    if (response.StatusCode.Equals(System.Net.HttpStatusCode.OK))
                                    {
                                        var invoiceResponse = JsonConvert.DeserializeObject<InvoiceSuccessResponse>(response.Content);
                                        // The file uploads run one after another against the
                                        // InvoiceID returned by the claim submission.
                                        // addfileStatus is false if any upload fails.
                                        foreach (var fileUpload in InvoiceFileList.ToList())
                                        {
                                            var fileresponse = await App.claimService.SubmitInvoiceFileUpload(invoiceResponse.InvoiceID, fileUpload.fileData, fileUpload.fileName);
                                            if (fileresponse.StatusCode == System.Net.HttpStatusCode.OK)
                                            {
                                                addfileStatus = true;
                                            }
                                            else
                                            {
                                                addfileStatus = false;
                                                break;
                                            }
                                        }
                                        // The form is cleared and the history page opened only
                                        // when every file uploaded. After a failed upload the
                                        // claim has already been accepted; only the failure toast
                                        // is shown and the form keeps its data.
                                        if (addfileStatus)
                                        {
                                            SetEmptyValues();
                                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvoiceSubmissionSuccessToast + _request.invoiceNumber);
                                            SubmitBtnEnable = true;
                                            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new InvoiceHistoryContentPage());
                                        }
                                        else
                                        {
                                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileUploadFailesTrans);
                                            SubmitBtnEnable = true;
                                        }
                                    }
                                    else if (response.StatusCode == System.Net.HttpStatusCode.BadRequest)
                                    {
                                        var errorResponse = JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content);
                                        if (errorResponse.ModelState.UniqueInvoiceNumber != null)
                                        {
                                            SubmitBtnEnable = true;
                                            DependencyService.Get<IToast>().ShowToastMsg(errorResponse.ModelState.UniqueInvoiceNumber[0]);
                                        }
                                    }
                                    else
                                    {
                                        SubmitBtnEnable = true;
                                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvocieSubmissionFailedTrans);
                                    }
                                }
                                else
                                {
                                    // A 400 response shows the server's first UniqueInvoiceNumber
                                    // message when the body has one, and otherwise the line-item
                                    // message. Any other status shows a generic error.
                                    if (System.Net.HttpStatusCode.BadRequest == response.StatusCode)
                                    {
                                        SubmitBtnEnable = true;
                                        DependencyService.Get<IToast>().ShowToastMsg(JsonConvert.DeserializeObject<ValidateErrorResponse>(response.Content)?.ModelState?.UniqueInvoiceNumber?[0] ?? AppConstants.ApiUrl.SelectedCultureTrans.InvoiceSaleLineItemCheck);
                                    }
                                    else
                                    {
                                        SubmitBtnEnable = true;
                                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        // The resubmission is built the same way as a new claim, but with the
                        // resubmission request types.
                        var _request = new InvoiceReSubmissionRequestNew();
                        List<InvoiceReSubmissionRequestNew.addAttr> attributes = new List<InvoiceReSubmissionRequestNew.addAttr>();
                        foreach (var header in additionHeaderFields.ToList())
                        {
                            if (!string.IsNullOrEmpty(header.valueAsString))
                            {
                                var updateHeaderFields = new InvoiceReSubmissionRequestNew.addAttr();
                                updateHeaderFields.dataType = new InvoiceReSubmissionRequestNew.DataType();
                                updateHeaderFields.dataType.displayName = header.dataType.displayName;
                                updateHeaderFields.dataType.name = header.dataType.name;
                                updateHeaderFields.dataType.index = header.dataType.index;
                                updateHeaderFields.isKey = header.isKey;
                                updateHeaderFields.name = header.name;
                                updateHeaderFields.sortOrder = header.sortOrder;
                                updateHeaderFields.valueAsString = header.valueAsString;
                                attributes.Add(updateHeaderFields);
                            }
                        }

                        if (!string.IsNullOrEmpty(InvoiceNumber) && InvoiceFileList?.Count() > 0 && AppConstants.ClaimItems.lineItems?.Count > 0)
                        {
                            _request.claimConfigurationId = AppConstants.Settings.InvoiceClaimConfig;
                            // id carries invoiceResubmitId, or null when it is empty.
                            _request.id = !string.IsNullOrEmpty(invoiceResubmitId) ? invoiceResubmitId : null;
                            _request.dateOfSale = InvoiceDate.ToString(isoTimezone);
                            _request.invoiceNumber = InvoiceNumber;
                            var salesLineItems = new List<InvoiceReSubmissionRequestNew.SalesLineItem>();
                            foreach (var lineitem in AppConstants.ClaimItems.lineItems.ToList())
                            {
                                var updateLineItemFields = new InvoiceReSubmissionRequestNew.SalesLineItem();
                                updateLineItemFields.product = lineitem.product;
                                updateLineItemFields.quantity = lineitem.quantity;
                                updateLineItemFields.productName = lineitem.productName;
                                updateLineItemFields.value = lineitem.value;
                                // Each line item gets the same lineItemResubmitId, or null when it
                                // is empty.
                                updateLineItemFields.lineItemId = !string.IsNullOrEmpty(lineItemResubmitId) ? lineItemResubmitId : null;
                                updateLineItemFields.attributeJson = lineitem.attributeJson;
                                updateLineItemFields.additionalAttributes = new List<InvoiceReSubmissionRequestNew.addAttr>();

                                foreach (var additional in lineitem.additionalAttributes.ToList())
                                {
                                    var updateadditionalLineitemFieldsItems = new InvoiceReSubmissionRequestNew.addAttr();
                                    updateadditionalLineitemFieldsItems.isKey = additional.isKey;
                                    updateadditionalLineitemFieldsItems.name = additional.name;
                                    updateadditionalLineitemFieldsItems.sortOrder = additional.sortOrder;
                                    updateadditionalLineitemFieldsItems.valueAsString = additional.valueAsString;
                                    updateadditionalLineitemFieldsItems.dataType.name = additional.dataType.name;
                                    updateadditionalLineitemFieldsItems.dataType.displayName = additional.dataType.displayName;
                                    updateadditionalLineitemFieldsItems.dataType.index = additional.dataType.index;
                                    updateLineItemFields.additionalAttributes.Add(updateadditionalLineitemFieldsItems);
                                }

                                salesLineItems.Add(updateLineItemFields);
                            }

                            _request.salesLineItems = salesLineItems;
                            _request.attributes = attributes;

                            var existingOrg = "";

                            try
                            {
                                existingOrg = await BlobCache.UserAccount.GetObject<string>("PreLoggedInOrgCode");
                            }
                            catch (Exception ex)
                            {

                            }
                            if (NetworkConnector.CheckInternetConnectivity() == false && string.IsNullOrEmpty(existingOrg))
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.OfflineDataToastForCurrentOrgCode);
                                SubmitBtnEnable = true;
                                return;
                            }
                            else if (NetworkConnector.CheckInternetConnectivity() == false && !string.IsNullOrEmpty(existingOrg) && existingOrg.Trim().ToLower() == "acvo2")
                            {
                                // An offline resubmission is queued exactly like a new claim, in
                                // the same UploadInvoice queue and with the same entry type.
                                // invoiceResubmitId is not stored with it.
                                var requestOffline = new InvoiceSubmissionRequest();
                                if (DependencyService.Get<ISave>().isFreeSpaceAvailable())
                                {
                                    requestOffline.referenceId = ReferenceId;
                                    requestOffline.submissionId = ReferenceId + "_" + InvoiceNumber;
                                    requestOffline.Orgcode = existingOrg;
                                    requestOffline.salesLineItems = AppConstants.ClaimItems.lineItems;
                                    requestOffline.totalAmount = InvoiceAmount;
                                    requestOffline.invoiceNumber = InvoiceNumber;
                                    requestOffline.dateOfSale = InvoiceDate.ToString(isoTimezone);
                                    requestOffline.claimConfigurationId = AppConstants.Settings.InvoiceClaimConfig;
                                    requestOffline.Attributes = additionHeaderFields;
                                    requestOffline.attributes = new List<InvoiceSubmissionRequest.addAttr>();
                                    requestOffline.InvoiceID = "";

                                    try
                                    {
                                        List<InvoiceSubmissionRequest> claimRequest;
                                        claimRequest = await BlobCache.UserAccount.GetObject<List<InvoiceSubmissionRequest>>("UploadInvoice");

                                        if (claimRequest?.Count == 0 || !(claimRequest.Count >= 1 && claimRequest.Any(c => c.invoiceNumber == _request.invoiceNumber)))
                                        {
                                            try
                                            {
                                                claimRequest.Add(requestOffline);
                                                await BlobCache.UserAccount.InsertObject("UploadInvoice", claimRequest);

                                                var fileData = JsonConvert.SerializeObject(InvoiceFileList);
                                                await BlobCache.UserAccount.InsertObject(requestOffline.submissionId, fileData);
                                                var dataobj = await BlobCache.UserAccount.GetObject<string>(requestOffline.submissionId);
                                                var data = JsonConvert.DeserializeObject<ObservableCollection<FileHolder>>(dataobj);
                                                uploadedFilenames = string.Empty;
                                            }
                                            catch (Exception)
                                            {
                                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                                                SubmitBtnEnable = true;
                                                return;
                                            }
                                        }
                                        else if (claimRequest.Count >= 1 && claimRequest.Any(c => c.invoiceNumber == _request.invoiceNumber))
                                        {
                                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.DuplicateInvoiceNoSubmissionText);
                                            SubmitBtnEnable = true;
                                        }

                                        Console.WriteLine(claimRequest);
                                    }
                                    catch (KeyNotFoundException)
                                    {
                                        try
                                        {
                                            var claimRequest = new List<InvoiceSubmissionRequest>();
                                            claimRequest.Add(requestOffline);
                                            await BlobCache.UserAccount.InsertObject("UploadInvoice", claimRequest);

                                            var fileData = JsonConvert.SerializeObject(InvoiceFileList);
                                            await BlobCache.UserAccount.InsertObject(requestOffline.submissionId, fileData);
                                            var dataobj = await BlobCache.UserAccount.GetObject<string>(requestOffline.submissionId);
                                            var data = JsonConvert.DeserializeObject<ObservableCollection<FileHolder>>(dataobj);
                                            uploadedFilenames = string.Empty;
                                        }
                                        catch (Exception)
                                        {
                                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                                            SubmitBtnEnable = true;
                                            return;
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex);
                                        DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                                        SubmitBtnEnable = true;
                                        return;
                                    }

                                    SetEmptyValues();
                                }
                                else
                                {
                                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.StorageErrorTrans);
                                }
                                SubmitBtnEnable = true;
                            }
                            else if (NetworkConnector.CheckInternetConnectivity() == false && !string.IsNullOrEmpty(existingOrg) && existingOrg.Trim().ToLower() != "acvo2")
                            {
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.OfflineDataToastForAcvo2OrgCode + "acvo2" + AppConstants.ApiUrl.SelectedCultureTrans.OrganisationCodeTrans);
                                SubmitBtnEnable = true;
                                return;
                            }
                            else
                            {
                                // A progress toast is shown before the resubmission call.
                                DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvoiceSubmissionToast);

                                var response = await App.claimService.ReSubmitInvoiceClaim(_request);
                                if (response.StatusCode == System.Net.HttpStatusCode.OK)
                                {
                                    // AppConstants.reSubmitFile decides whether the files are
                                    // uploaded again; without it, the accepted resubmission alone
                                    // counts as success. On success the resubmit, reSubmitFile and
                                    // deletedFileName globals are reset, so later submissions take
                                    // the new-claim route.
                                    if (AppConstants.reSubmitFile)
                                    {
                                        var addfileStatus = false;
                                        foreach (var fileUpload in InvoiceFileList.ToList())
                                        {
                                            // Uploads go one at a time to _request.id and stop at
                                            // the first response that is not 200.
                                            var fileresponse = await App.claimService.SubmitReInvoiceFileUpload(_request.id, fileUpload.fileData, fileUpload.fileName);
                                            if (fileresponse.StatusCode == System.Net.HttpStatusCode.OK)
                                            {
                                                addfileStatus = true;
                                            }
                                            else
                                            {
                                                addfileStatus = false;
                                                break;
                                            }
                                        }
                                        if (addfileStatus)
                                        {
                                            SetEmptyValues();
                                            DependencyService.Get<IToast>().ShowToastMsg("Invoice Resubmitted Successfully...");
                                            AppConstants.resubmit = false;
                                            AppConstants.reSubmitFile = false;
                                            AppConstants.deletedFileName = "";
                                            SubmitBtnEnable = true;
                                            await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new InvoiceHistoryContentPage());
                                        }
                                        else
                                        {
                                            DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.FileUploadFailesTrans);
                                            SubmitBtnEnable = true;
                                        }
                                    }
                                    else
                                    {
                                        SetEmptyValues();
                                        DependencyService.Get<IToast>().ShowToastMsg("Invoice Resubmitted Successfully...");
                                        AppConstants.resubmit = false;
                                        AppConstants.reSubmitFile = false;
                                        AppConstants.deletedFileName = "";
                                        SubmitBtnEnable = true;
                                        await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PushAsync(new InvoiceHistoryContentPage());
                                    }
                                }
                                else
                                {
                                    // Any resubmission response that is not 200 shows a failure
                                    // toast and leaves the form as it is.
                                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.InvocieSubmissionFailedTrans);
                                    SubmitBtnEnable = true;
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any exception that escapes the steps above is logged, shown as a generic
                    // error, and re-enables submit.
                    Console.WriteLine(ex);
                    DependencyService.Get<IToast>().ShowToastMsg(AppConstants.ApiUrl.SelectedCultureTrans.SomethigWentWrongTrans);
                    SubmitBtnEnable = true;
                }
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// Resets the form after a submission. It clears the number and amount, sets InvoiceDate to
        /// local now, empties and hides both lists, shows both add buttons and clears the resubmit
        /// ids. ReferenceId, uploadedFilenames and AppConstants.resubmit keep their values.
        /// </summary>
        void SetEmptyValues()
        {
            InvoiceNumber = InvoiceAmount = string.Empty;
            InvoiceDate = DateTime.Now;
            LineItemCollection = new ObservableCollection<InvoiceSubmissionRequest.SalesLineItem>();
            InvoiceFileList = new ObservableCollection<FileHolder>();
            // A new static list is created and LineItemCollection is pointed at it, so both stay
            // the same instance after this reset.
            LineItemCollection = AppConstants.ClaimItems.lineItems = new ObservableCollection<InvoiceSubmissionRequest.SalesLineItem>();
            // Both heights go to 0 along with the emptied lists.
            InvoiceFileListHeight = ProductListHeight = 0;
            AddItemsVisible = InvoiceFileListVisible = false;
            invoiceResubmitId = string.Empty;
            lineItemResubmitId = string.Empty;
            AddInvoiceFileVisible = AddProductVisible = true;
        }
    }
}
