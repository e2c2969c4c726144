/*
 * Shows CMS content in a web view. The constructor that takes a guid and payload queues all its
 * work on the main thread. When the stored network status is Internet, it fetches the component,
 * leaves for the previous page if the response is an offline placeholder, and deserializes the CMS
 * content. When the HTML contains images, it runs the image processing on the thread pool. It then
 * wraps the HTML in a minimal document and assigns Source. Without internet it only shows a toast.
 * The parameterless constructor leaves Source null.
 */
using System.Net;
using Newtonsoft.Json;
using ReactiveUI;
using System.Reactive;
using System.Net.Http.Json;
using HtmlAgilityPack;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.DependencyServices;
using DependencyService = Microsoft.Maui.Controls.DependencyService;
using ALNERIO.Achievo.Views;
using Microsoft.Maui.Authentication;
using Microsoft.Maui.Graphics.Platform;
using ALNERIO.Achievo.Constants;


namespace ALNERIO.Achievo.ViewModels
{
    public class CMSPageViewModel : ReactiveObject
    {
        public CMSPageViewModel()
        {
        }

        private HtmlWebViewSource source;
       
        private bool isProgressVisible = true;
        private MenuItem menuSelected = new MenuItem();
        public bool IsProgressVisible { get => isProgressVisible; set => this.RaiseAndSetIfChanged(ref isProgressVisible, value); } 
        public ReactiveCommand<Unit, Unit> TheBackBtnCommand { get; }
        
        public MenuItem MenuSelected { get => menuSelected; set => this.RaiseAndSetIfChanged(ref menuSelected, value); }

        public HtmlWebViewSource Source { get => source; set => this.RaiseAndSetIfChanged(ref source, value); }

        public CMSPageViewModel(string guid, string payload)
        {
           
            try
            {
                // The async lambda is queued and the constructor returns at once; each await
                // releases the UI thread while the request or image work is pending.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Connectivity is read from the stored AppConstants value, not queried live;
                    // any state other than Internet shows a toast and sends no request.
                    if (AppConstants.NetworkStatus == Microsoft.Maui.Networking.NetworkAccess.Internet)
                    {
                        
                        var responseWrapper = await App.PagesService.GetHubPIndividualComponents(AppConstants.bearerToken, guid, payload);
                        
                        // Offline placeholder content triggers a toast and back-navigation, and
                        // nothing is rendered.
                        if (responseWrapper != null && ALNERIO.Achievo.Service.Services.Networking.NetworkConnector.CheckForOfflineData(responseWrapper.Content))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                            ALNERIO.Achievo.Service.Services.Networking.NetworkConnector.NavigateToPreviousPage();
                            return;
                        }

                        // A null response, empty content or non-200 status falls through silently,
                        // so Source stays unset.
                        if (responseWrapper != null && !string.IsNullOrEmpty(responseWrapper.Content) && responseWrapper.StatusCode == HttpStatusCode.OK)
                        {

                            CMSContent cMSContentResponse;
                            try
                            {
                                cMSContentResponse = JsonConvert.DeserializeObject<CMSContent>(responseWrapper.Content);
                                var htmlContent = cMSContentResponse.cmsContent;


                                // Image processing runs only when the markup contains "<img".
                                if (htmlContent.Contains("<img"))
                                {
                                    try
                                    {
                                        // PopulateCMSData runs off the main thread. If it throws,
                                        // the error is logged and the unprocessed HTML is still
                                        // rendered.
                                        var response = await Task.Run(() => ALNERIO.Achievo.ComponentData.CmsData.PopulateCMSData(htmlContent));
                                        htmlContent = response;
                                    }
                                    catch (Exception ex)
                                    {
                                        Console.WriteLine(ex);
                                    }
                                  
                                }

                                // The fragment is wrapped in html and body tags before it is
                                // handed to the web view.
                                var source = new HtmlWebViewSource
                                {
                                    Html = "<html><body>" + htmlContent + "</body></html>"

                                };
                                this.Source = source;

                            }
                            catch (Exception e){}
                           
                        };
                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Please Check Internet Connectivity");
                    }
              
                });

            }
            catch (Exception ex)
            {
                // This catch covers only the BeginInvokeOnMainThread call itself; the queued
                // lambda runs later, outside it.
                Console.WriteLine(ex);
            }
        }
    }
}
