/*
 * Code-behind for the add-invoice page that loads data for an invoice being resubmitted and builds
 * input controls at run time for the claim's extra header fields. getClaimProducts fetches the
 * product list, and only when that list is non-empty does it start getResubmissionInvoice. That
 * method fills the invoice number, date, uploaded files and line items, then starts
 * getAdditionalItems, which fetches field definitions and adds one labelled control per header
 * field. The page fields getProducts, additionResubmitHeaderFields, additionHeaderFields and
 * invoiceResubmitId are shared between these steps, along with static AppConstants state. Every
 * control stores its value through SetData, keyed by the field's destination name, and each step
 * catches its exceptions and writes them to the console.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using static ALNERIO.Achievo.Models.Claim;
using static ALNERIO.Achievo.Models.InvoiceClaim;
using static ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel;
using ALNERIO.Achievo.ViewModels;
using Microsoft.Maui.Controls.Internals;
using Newtonsoft.Json;
using System.Collections.ObjectModel;
using System.Net;
using Color = Microsoft.Maui.Graphics.Color;
using Keyboard = Microsoft.Maui.Keyboard;


namespace ALNERIO.Achievo.Views;

public partial class AddInvoicePage : ReactiveUI.Maui.ReactiveContentPage<ALNERIO.Achievo.ViewModels.AddInvoicePageViewModel>
{
    /// <summary>
    /// Tap handler for the remove icon in the uploaded-file list. The tapped Image's BindingContext
    /// is the FileHolder to remove, and the view model does the removal. If the sender is not an
    /// Image, or any other step throws, the exception is caught and only logged.
    /// </summary>
    private void RemoveInvoice_Tapped(object sender, EventArgs e)
    {
        try
        {
            Microsoft.Maui.Controls.Image sentImg = (sender as Microsoft.Maui.Controls.Image);
            // In resubmit mode, the image's ClassId is recorded in shared AppConstants state and
            // the reSubmitFile flag is raised. deletedFileName holds a single string, so each tap
            // replaces the name stored by the previous one.
            if(AppConstants.resubmit)
            {
                AppConstants.deletedFileName = sentImg.ClassId;
                AppConstants.reSubmitFile = true;
            }
            var selectedInvoiceImage = sentImg.BindingContext as FileHolder;
            ViewModel.RemoveInvoice(selectedInvoiceImage);
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Loads the product list for the configured product master and claim configuration into
    /// getProducts. Resubmission data is loaded only after this, because getResubmissionInvoice
    /// resolves each line item's product name from getProducts.
    /// </summary>
    private async void getClaimProducts()
    {
        try
        {
            var serviceResponse = await App.claimService.GetClaimProducts(AppConstants.Settings.InvoiceClaimProductMasterID, AppConstants.Settings.InvoiceClaimConfig);
            // A non-OK status or null content skips the rest without any message, and getProducts
            // keeps whatever it held before.
            if (serviceResponse.Content != null && serviceResponse.StatusCode == System.Net.HttpStatusCode.OK)
            {
                 getProducts = JsonConvert.DeserializeObject<ObservableCollection<getProductListDetails>>(serviceResponse.Content);

                // With an empty product list the resubmission load never starts, so the form stays
                // unfilled.
                if(getProducts.Count > 0)
                {
                    getResubmissionInvoice();
                }
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Fetches the invoice identified by invoiceResubmitId and copies its header, files, attributes
    /// and line items into the page, the view model and AppConstants.
    /// </summary>
    private async void getResubmissionInvoice()
    {
        try
        {
           var serviceResponse = await App.claimService.ResubmissionInvoice(invoiceResubmitId);
            if(serviceResponse.StatusCode == HttpStatusCode.OK && serviceResponse.Content != null)
            {
                var resConten = JsonConvert.DeserializeObject<Resubmission>(serviceResponse.Content);

                invnumber.Text = resConten.invoiceNumber;
                // The entry shows the sale date as two-digit day, two-digit month and four-digit
                // year separated by slashes, while the view model receives the DateTime value
                // itself.
                invoiceDateEntry.Text = resConten.dateOfSale.ToString("dd/MM/yyyy");
                ViewModel.InvoiceDate = resConten.dateOfSale;
                var resUploadFileData = new ObservableCollection<FileHolder>();
                var resubmitLineItems = new ObservableCollection<InvoiceSubmissionRequest.SalesLineItem>();
                var resubmitHeaderFields = new List<FieldArray>();

                // Each uploaded file name becomes a FileHolder carrying only that name.
                foreach(var x in resConten.uploadedFiles)
                {
                    var ad = new FileHolder { fileName = x };
                    resUploadFileData.Add(ad);
                }

                // Each saved header attribute is copied into a FieldArray. Both source and
                // destination are set to the attribute name and required is always true, so every
                // resubmitted field is labelled with an asterisk. SetData also uses the attribute
                // name as its key.
                foreach(var x in resConten.attributesDto)
                {
                    var resultCV = new FieldArray();
                    resultCV.isKey = x.isKey;
                    resultCV.sortOrder = x.sortOrder;
                    resultCV.source = x.name;
                    resultCV.valueAsString = x.valueAsString;
                    resultCV.destination = x.name;
                    resultCV.required = true;
                    resultCV.dataType = new InvoiceSubmissionRequest.DataType();
                    resultCV.dataType.name = x.dataType.name;
                    resultCV.dataType.displayName = x.dataType.displayName;
                    resultCV.dataType.index = x.dataType.index;
                    resubmitHeaderFields.Add(resultCV);

                }
                
                // This is assigned before getAdditionalItems starts, so its resubmit branch sees
                // these saved fields. If the list is empty, that branch falls back to the server's
                // field definitions.
                additionResubmitHeaderFields = resubmitHeaderFields;

                // Quantity and value are stored as strings. productName is the externalIdentifier
                // of the product in getProducts whose id matches, or null when no product matches.
                foreach (var saleLineItem in resConten.salesLineItems)
                {
                    var resultLn = new InvoiceSubmissionRequest.SalesLineItem
                    {
                        additionalAttributes = new List<InvoiceSubmissionRequest.addAttr>()
                    };

                    resultLn.quantity = saleLineItem.quantity.ToString();
                    resultLn.product = saleLineItem.product;
                    resultLn.attributeJson = saleLineItem.attributeJson;
                    resultLn.value = saleLineItem.value.ToString();
                    resultLn.productName = getProducts.Where(x => x.id == saleLineItem.product).Select(x => x.externalIdentifier).FirstOrDefault();

                    foreach (var x in saleLineItem.additionalAttributesDto)
                    {
                        var resultCV = new InvoiceSubmissionRequest.addAttr();
                        resultCV.isKey = x.isKey;
                        resultCV.name = x.name;
                        resultCV.sortOrder = x.sortOrder;
                        resultCV.valueAsString = x.valueAsString;
                        resultCV.dataType.name = x.dataType.name;
                        resultCV.dataType.index = x.dataType.index;
                        resultCV.dataType.displayName = x.dataType.displayName;
                        resultLn.additionalAttributes.Add(resultCV);
                    }
                    resubmitLineItems.Add(resultLn);
                }

                // getAdditionalItems is started without being awaited, so the lines below run
                // while its requests are still pending. The line-item and file lists are therefore
                // set before the header-field controls are built.
                getAdditionalItems();

                // This chained assignment gives the ListView, the view model and
                // AppConstants.ClaimItems the same collection instance, so a change made through
                // any one of them is seen by all three.
                lstLineItems.ItemsSource = ViewModel.LineItemCollection = AppConstants.ClaimItems.lineItems =  resubmitLineItems;
                InvoiceFileList.ItemsSource =  ViewModel.InvoiceFileList = resUploadFileData;
                // The file grid and the add-invoice control are mutually exclusive. For example,
                // with two files the grid shows and AddInvoice hides, and with none the reverse
                // happens.
                InvoiceFileListGrid.IsVisible = resUploadFileData.Count > 0;
                AddInvoice.IsVisible = !InvoiceFileListGrid.IsVisible;
                // Heights are fixed per row. For example, three files give 3 × 45 = 135, and two
                // line items give 2 × 70 = 140.
                InvoiceFileList.HeightRequest = resUploadFileData.Count > 0 ? resUploadFileData.Count * 45 : 0;
                lstLineItems.HeightRequest = resubmitLineItems.Count > 0 ? resubmitLineItems.Count * 70 : 0;
                AddItems.IsVisible = true;
                AddProductFrame.IsVisible = false;
                productCount.Text = resubmitLineItems.Count > 0 ? resubmitLineItems.Count.ToString() : "0";

                // The ids are cleared only after an OK response has been applied. A failed or
                // thrown request leaves them unchanged.
                invoiceResubmitId = string.Empty;
                lineItemResubmitId =string.Empty;
            }
        }
        catch (Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Fetches the eligible organisations into orgDataVal, then the header and line-item field
    /// definitions for the claim configuration. Both are stored on the page and the view model.
    /// When header fields exist, the method builds the request payload and adds one control per
    /// field to OuterLayout.
    /// </summary>
    private async void getAdditionalItems()
    {
        try
        {
            var orgVal = await App.claimService.GetEligibleOrganisation(AppConstants.Settings.InvoiceClaimConfig);

            // If the organisation request fails, orgDataVal keeps its previous value and the field
            // request still runs.
            if (orgVal.Content != null && orgVal.StatusCode == System.Net.HttpStatusCode.OK)
            {
                orgDataVal = JsonConvert.DeserializeObject<ObservableCollection<orgList>>(orgVal.Content);
            }
            

            var serviceResponse = await App.claimService.GetInvoiceAdditionalFields(AppConstants.Settings.InvoiceClaimConfig);

            if(serviceResponse.StatusCode == System.Net.HttpStatusCode.OK && !string.IsNullOrEmpty(serviceResponse.Content))
            {
                Additionfield = JsonConvert.DeserializeObject<InvoiceClaimField>(serviceResponse.Content);
                AdditionLineItemFields = Additionfield.lineItemFields;
                ViewModel.AdditionLineItemFields = Additionfield.lineItemFields;
                additionHeaderFields = Additionfield.headerFields;
                ViewModel.additionHeaderFields = Additionfield.headerFields;
                // `?.Count > 0` turns a null lineItemFields into false, because a null compared
                // with 0 gives false. All three flags are set the same way.
                AppConstants.InvoiceTransitData.isAdditionalLineItemField = Additionfield.lineItemFields?.Count > 0;
                isProductAdditionalField = Additionfield.lineItemFields?.Count > 0;
                ViewModel.isProductAdditionalField = Additionfield.lineItemFields?.Count > 0;

                if (Additionfield.headerFields != null)
                {
                    // requestPayLoad.Attributes and additionHeaderFields both refer to the same
                    // headerFields list. Values that SetData writes into additionHeaderFields are
                    // therefore already present in the payload.
                    requestPayLoad = new Models.InvoiceSubsmissionRequestModel.InvoiceSubmissionRequest();

                    requestPayLoad.Attributes = Additionfield.headerFields;
                    requestPayLoad.claimConfigurationId = AppConstants.Settings.InvoiceClaimConfig;

                    OuterLayout.Padding = 2;
                    OuterLayout.Spacing = 5;
                    // There are three paths. A resubmit with no saved attributes renders the
                    // server definitions. A resubmit with saved attributes renders those,
                    // pre-filled. A new invoice renders the server definitions.
                    if(AppConstants.resubmit)
                    {
                        // The Count > 0 test guards a list that is already known to be non-null.
                        // The else branch also handles a resubmit where both lists are empty, and
                        // in that case it renders nothing.
                        if(additionResubmitHeaderFields.Count == 0 && Additionfield.headerFields.Count >0 )
                        {
                            for (int i = 0; i < Additionfield.headerFields.Count; i++) {
                                var fieldDetail = Additionfield.headerFields[i];
                                var sLayout = new StackLayout();
                                // "Text" and "Date" are compared with exact case, while integer,
                                // decimal and email are compared case-insensitively. Any other
                                // type name adds the empty StackLayout created above.
                                if (fieldDetail.dataType.name == "Text")
                                {
                                    sLayout = SetEntryLayout(Additionfield.headerFields[i]);
                                }
                                else if (fieldDetail.dataType.name.ToString().ToLower().Equals("integer"))
                                {
                                    sLayout = SetEntryNumberLayout(Additionfield.headerFields[i]);
                                }
                                else if (fieldDetail.dataType.name.ToString().ToLower().Equals("decimal"))
                                {
                                    sLayout = SetEntryDecimalLayout(Additionfield.headerFields[i]);
                                }
                                else if (fieldDetail.dataType.name.ToString().ToLower().Equals("email"))
                                {
                                    // Email fields reuse the decimal layout with an email
                                    // keyboard, and store their value only on unfocus.
                                    sLayout = SetEntryEmailLayout(Additionfield.headerFields[i]);
                                }
                                else if (fieldDetail.dataType.name == "Date")
                                {

                                    // A date field gets a label without a required asterisk and a
                                    // picker capped at today, so future dates cannot be chosen.
                                    var layout = new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical
                                    };

                                    var lbl = new Label()
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Text = fieldDetail.destination,
                                        FontAttributes = FontAttributes.Bold,
                                        TextColor = Colors.DarkOrange
                                    };
                                    var date = new CustomDatePicker()
                                    {
                                        PlaceHolder = "     ",
                                        MaximumDate = DateTime.Today,
                                        _originalFormat = "dd-MM-yyyy",
                                        Format = "dd-MM-yyyy",
                                        NullableDate = null
                                    };
                                    // The lambda captures fieldDetail, which is declared inside
                                    // the loop, so each picker writes to its own field. The value
                                    // is stored as year-month-day even though the picker displays
                                    // day-month-year.
                                    date.DateSelected += (sender, e) =>
                                    {
                                        SetData(fieldDetail.destination, date.Date?.ToString("yyyy-MM-dd"));
                                    };



                                    layout.Children.Add(lbl);
                                    layout.Children.Add(date);




                                    sLayout = layout;
                                }

                                // Content is reassigned on every pass to the same OuterLayout,
                                // which gives the same result as assigning it once after the loop.
                                OuterLayout.Children.Add(sLayout);
                                addProductFormContents.Content = OuterLayout;
                            }
                        }
                        else
                        {
                            // Controls here are pre-filled from the saved valueAsString. SetData
                            // still writes edits into additionHeaderFields, the server list, by
                            // matching on destination, so a saved field whose name has no server
                            // counterpart keeps its edits nowhere.
                            for (int i = 0; i < additionResubmitHeaderFields.Count; i++)
                            {
                                var fieldDetail = additionResubmitHeaderFields[i];
                                var sLayout = new StackLayout();
                                if (fieldDetail.dataType.name == "Text")
                                {
                                    sLayout = SetEntryLayout(additionResubmitHeaderFields[i]);
                                }
                                else if (fieldDetail.dataType.name.ToString().ToLower().Equals("integer"))
                                {
                                    sLayout = SetEntryNumberLayout(additionResubmitHeaderFields[i]);
                                }
                                else if (fieldDetail.dataType.name.ToString().ToLower().Equals("decimal"))
                                {
                                    sLayout = SetEntryDecimalLayout(additionResubmitHeaderFields[i]);
                                }
                                else if (fieldDetail.dataType.name.ToString().ToLower().Equals("email"))
                                {
                                    sLayout = SetEntryEmailLayout(additionResubmitHeaderFields[i]);
                                }
                                else if (fieldDetail.dataType.name == "Date")
                                {

                                    var layout = new StackLayout
                                    {
                                        Orientation = StackOrientation.Vertical
                                    };

                                    var lbl = new Label()
                                    {
                                        HorizontalOptions = LayoutOptions.FillAndExpand,
                                        Text = fieldDetail.destination,
                                        FontAttributes = FontAttributes.Bold,
                                        TextColor = Colors.DarkOrange
                                    };
                                    var date = new CustomDatePicker()
                                    {
                                        PlaceHolder = "     ",
                                        MaximumDate = DateTime.Today,
                                        _originalFormat = "dd-MM-yyyy",
                                        Format = "dd-MM-yyyy",
                                        NullableDate = null
                                    };
                                    date.DateSelected += (sender, e) =>
                                    {
                                        SetData(fieldDetail.destination, date.Date?.ToString("yyyy-MM-dd"));
                                    };



                                    layout.Children.Add(lbl);
                                    layout.Children.Add(date);


                                    sLayout = layout;
                                }

                                OuterLayout.Children.Add(sLayout);
                                addProductFormContents.Content = OuterLayout;
                            }
                        }
                        
                    }
                    else
                    {
                        // New-invoice path: every server-defined header field starts with its own
                        // valueAsString, which is empty when the server sends none.
                        for (int i = 0; i < Additionfield.headerFields.Count; i++)
                        {
                            var fieldDetail = Additionfield.headerFields[i];
                            var sLayout = new StackLayout();
                            if (fieldDetail.dataType.name == "Text")
                            {
                                sLayout = SetEntryLayout(Additionfield.headerFields[i]);
                            }
                            else if (fieldDetail.dataType.name.ToString().ToLower().Equals("integer"))
                            {
                                sLayout = SetEntryNumberLayout(Additionfield.headerFields[i]);
                            }
                            else if (fieldDetail.dataType.name.ToString().ToLower().Equals("decimal"))
                            {
                                sLayout = SetEntryDecimalLayout(Additionfield.headerFields[i]);
                            }
                            else if (fieldDetail.dataType.name.ToString().ToLower().Equals("email"))
                            {
                                sLayout = SetEntryEmailLayout(Additionfield.headerFields[i]);
                            }
                            else if (fieldDetail.dataType.name == "Date")
                            {

                                var layout = new StackLayout
                                {
                                    Orientation = StackOrientation.Vertical
                                };

                                var lbl = new Label()
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    Text = fieldDetail.destination,
                                    FontAttributes = FontAttributes.Bold,
                                    TextColor = Colors.DarkOrange
                                };
                                var date = new CustomDatePicker()
                                {
                                    PlaceHolder = "     ",
                                    MaximumDate = DateTime.Today,
                                    _originalFormat = "dd-MM-yyyy",
                                    Format = "dd-MM-yyyy",
                                    NullableDate = null
                                };
                                date.DateSelected += (sender, e) =>
                                {
                                    SetData(fieldDetail.destination, date.Date?.ToString("yyyy-MM-dd"));
                                };



                                layout.Children.Add(lbl);
                                layout.Children.Add(date);




                                sLayout = layout;
                            }

                            OuterLayout.Children.Add(sLayout);
                            addProductFormContents.Content = OuterLayout;
                        }
                    }
                   
                }

            }

        }
        catch(Exception ex)
        {
            Console.WriteLine(ex);
        }
    }

    /// <summary>
    /// Writes the value into the first header field whose destination equals ClassId with an exact,
    /// case-sensitive match. If nothing matches, nothing changes. If several fields share a
    /// destination, only the first is updated.
    /// </summary>
    private void SetData(string ClassId, string value)
    {
        if (additionHeaderFields.Where(x => x.destination.Equals(ClassId)).Any())
        {
            additionHeaderFields.Where(x => x.destination.Equals(ClassId)).FirstOrDefault().valueAsString = value;
        }
    }


    
    /// <summary>
    /// Builds a label and a numeric-keyboard entry for an integer field. The entry's ClassId is the
    /// destination, which is the key SetData uses. The entry's value is stored on every text change
    /// rather than on unfocus.
    /// </summary>
    public StackLayout SetEntryNumberLayout(FieldArray data)
    {
        // A required field's label gets an asterisk, so a destination of "Qty" is shown as "Qty*".
        string strrequiredField = data.required ? data.destination + "*" : data.destination;
        StackLayout slayout = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Margin = 0,
            Padding = 0
        };
        // The initial Text comes from valueAsString, with null or empty giving an empty string.
        // The TextChanged handler is attached after this, so the initial value is not written back
        // through SetData.
        Entry itemEntry = new Entry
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
        // The handler removes decimal points; for example, typing "12.5" becomes "125". Setting
        // Text raises TextChanged again with the dot-free value, so SetData runs for both the
        // cleaned text and the outer call.
        itemEntry.TextChanged += (sender, e) =>
        {
            var value = sender as Entry;
            if (e.NewTextValue.Contains("."))
            {
                itemEntry.Text = itemEntry.Text.Replace(".", "");
            }

            SetData(itemEntry.ClassId, itemEntry.Text); 
        };
        Label label = new Label
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = strrequiredField,
            FontSize = 14,
            TextColor = Color.FromArgb("#505050"),
            FontFamily = "Metropolis-Regular"
        };
        slayout.Children.Add(label);
        slayout.Children.Add(itemEntry);
        return slayout;
    }


    public StackLayout SetEntryDecimalLayout(ALNERIO.Achievo.Models.InvoiceSubsmissionRequestModel.FieldArray data)
    {

        string strrequiredField = data.required ? data.destination + "*" : data.destination;
        StackLayout slayout = new StackLayout
        {
            Orientation = StackOrientation.Vertical,
            Margin = 0,
            Padding = 0,
        };
        Entry itemEntry = new Entry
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
        // Decimal fields do no character filtering and store their value only when the entry loses
        // focus. Text that is still being edited is not yet in additionHeaderFields.
        itemEntry.Unfocused += (sender, e) =>
        {
            var id = (sender as Entry).ClassId;
            var value = itemEntry.Text;
            SetData(itemEntry.ClassId, value);
        };
        Label label = new Label
        {
            HorizontalOptions = LayoutOptions.FillAndExpand,
            Text = strrequiredField,
            FontSize = 14,
            TextColor = Color.FromArgb("#505050"),
            FontFamily = "Metropolis-Regular"
        };
        slayout.Children.Add(label);
        slayout.Children.Add(itemEntry);
        return slayout;
    }

    /// <summary>
    /// Reuses the decimal layout, so the label, styling and unfocus-based storage are the same, and
    /// then swaps the keyboard.
    /// </summary>
    private StackLayout SetEntryEmailLayout(FieldArray data)
    {
        StackLayout slayout = SetEntryDecimalLayout(data);
        // Only the Entry child is changed, and the label is left as it is.
        foreach (var child in slayout.Children)
        {
            if (child is Entry entry)
            {
                entry.Keyboard = Keyboard.Email;
            }
        }
        return slayout;
    }
}
