/*
 * Shows an article page. The image and description passed in are shown at once, and the article
 * body is fetched on a background thread. If the response is an offline placeholder, a toast is
 * shown and the app goes back to the previous page. A 200 response becomes an HtmlWebViewSource on
 * the main thread, and image data is filled in first when the HTML contains img tags. The Source
 * property notifies the bound web view.
 */
using Newtonsoft.Json;
using ReactiveUI;
using ALNERIO.Achievo.ComponentData;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service;
using DependencyService = Microsoft.Maui.Controls.DependencyService;

namespace ALNERIO.Achievo.ViewModels
{
    public class ArticleContentPageViewModel : ReactiveObject
    {
 
        private string image;
        private string description;
        public ArticleContentPageViewModel(string selectedID, string bannerID, string image, string description)
		{
			try
			{
				Image = image;
				Description = description;
				// The fetch runs on the thread pool without being awaited, so Source stays null
				// until the content arrives.
				_ = Task.Run(async () =>
				{
					try
					{
						var responseWrapper = await App.hubService.GetArticleContentAsync(AppConstants.bearerToken, selectedID,bannerID
							);

                        // Offline placeholder content stops processing: the toast is shown, the
                        // app navigates back, and Source is never set.
                        if (ALNERIO.Achievo.Service.Services.Networking.NetworkConnector.CheckForOfflineData(responseWrapper.Content))
                        {
                            DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                            ALNERIO.Achievo.Service.Services.Networking.NetworkConnector.NavigateToPreviousPage();
                            return;
                        }


                        var Homemodel = new MostRedeemedItems();

						if (responseWrapper != null && responseWrapper.StatusCode == System.Net.HttpStatusCode.OK)
						{
                           
                            var articleDetailResponse = JsonConvert.DeserializeObject<ArticleResponse>(responseWrapper.Content);

							// Building and assigning the web view source touches bound UI, so it
							// is marshalled to the main thread.
							MainThread.BeginInvokeOnMainThread(async () =>
							{
							
								var htmlSource = articleDetailResponse.fullText;
								// Image data is filled in only when the markup contains "<img";
								// otherwise fullText is used unchanged.
								if (articleDetailResponse.fullText.Contains("<img"))
								{
									htmlSource = await CmsData.PopulateWebviewImageData(articleDetailResponse.fullText);
								}
								var source = new HtmlWebViewSource
								{
									Html = htmlSource
								};
								this.Source = source;

							});
						};

						Console.WriteLine(responseWrapper);
					}
					catch (Exception e)
					{
						// Fetch or parse errors are only logged, and the page keeps just its image
						// and description.
						Console.WriteLine(e);
					}
				});
			}
			catch (Exception e)
			{
				Console.WriteLine(e);
			}
		}
		public string Image
		{
			get => image;
			set => this.RaiseAndSetIfChanged(ref image, value);
		}
		public string Description
		{
			get => description;
			set => this.RaiseAndSetIfChanged(ref description, value);
		}
        private HtmlWebViewSource source;
		


		public HtmlWebViewSource Source
		{
			get => source;
			set => this.RaiseAndSetIfChanged(ref source, value);
		}


    }
}
