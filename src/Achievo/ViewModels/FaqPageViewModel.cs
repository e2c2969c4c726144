/*
 * Backs a FAQ page with observable collections (Items, articles, expanderList) whose setters raise
 * change notifications through ReactiveUI, so bound views refresh when a collection is replaced.
 * fillFaqPage gets the raw FAQ article content for a page id from App.faqService and returns it as
 * a string. If the service reports offline data, it shows a toast, navigates back and returns
 * nothing. A tap handler flips an expand/collapse state stored in an icon's ClassId and swaps the
 * arrow image.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using System.Collections.ObjectModel;
using System.Reactive.Linq;
using ReactiveUI;
using static ALNERIO.Achievo.Models.FAQPageModel;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Service.Services.Networking;
using Microsoft.Maui.Controls;
using ALNERIO.Achievo.DependencyServices;
using CommunityToolkit.Maui.Views;
using ALNERIO.Achievo.Models;


namespace ALNERIO.Achievo.ViewModels
{
    public class FaqPageViewModel : ReactiveObject
    {
        private ObservableCollection<Models.MenuViewModel> items;
        public ObservableCollection<Models.MenuViewModel> Items
        {
            get
            {
                return items;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref items, value);
            }
        }

        private ObservableCollection<ALNERIO.Achievo.Models.FAQPageModel.FaqArticles> _articles;
        public ObservableCollection<ALNERIO.Achievo.Models.FAQPageModel.FaqArticles> articles
        {
            get
            {
                return _articles;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _articles, value);
            }
        }

        public string faqPageId { get; set; }

        public FaqPageViewModel(string faqPageID)
        {

        }

        private ObservableCollection<Expander> _expanderlist;
        public ObservableCollection<Expander> expanderList
        {
            get
            {
                return _expanderlist;
            }
            set
            {
                this.RaiseAndSetIfChanged(ref _expanderlist, value);
            }
        }

        /// <summary>
        /// The result is the response content only when the status is OK and the content is
        /// non-null. The offline case, any other status and any exception (written to the console)
        /// all yield an empty string.
        /// </summary>
        public async Task<string> fillFaqPage(string fagPageID)
        {
            string response = String.Empty;

            try
            {
                Models.ServiceResponse responseService = await App.faqService.GetFaqArticles(fagPageID);

                // When the content is the offline marker, there is nothing cached to show, so the
                // user is sent back to the previous page.
                if (NetworkConnector.CheckForOfflineData(responseService.Content))
                {
                    DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                    NetworkConnector.NavigateToPreviousPage();
                    return "";
                }
                else
                {
                    if (responseService.StatusCode == HttpStatusCode.OK && responseService.Content != null)
                    {
                        response = responseService.Content;
                        return response;
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }


            return response;
        }


        /// <summary>
        /// Expects the sender to be a StackLayout whose first child is the arrow Image. Its ClassId
        /// holds the state. Null or empty counts as closed, so the first tap goes from "" to
        /// "opened" with the down arrow, and the next goes to "closed" with the right arrow.
        /// </summary>
        private void _tap_Tapped(object sender, EventArgs e)
        {
            var stackLayout = sender as StackLayout;

            // The cast throws if the first child is not an Image, and stackLayout is null if the
            // sender is not a StackLayout.
            Image imgSrc = (Image)stackLayout.Children[0] as Image;

            if (string.IsNullOrEmpty(imgSrc.ClassId) || imgSrc.ClassId == "closed")
            {
                imgSrc.ClassId = "opened";
            }
            else if (imgSrc.ClassId == "opened")
            {
                imgSrc.ClassId = "closed";
            }

            // Any ClassId other than "opened" or "closed" is left unchanged and gets the right
            // arrow.
            if (imgSrc.ClassId == "opened")
            {
                imgSrc.Source = ImageSource.FromFile("icon_outlined_directional_down.png");
            }
            else
            {
                imgSrc.Source = ImageSource.FromFile("icon_outlined_directional_right.png");
            }
        }
    }
}
