/*
 * Fetches a CMS page by guid while online, wraps the returned HTML in a white-background document
 * and exposes it as Source for a web view to bind. The constructor only queues the load on the
 * main thread and returns at once, so Source is filled in later; RaiseAndSetIfChanged then tells
 * the bound view. If the content is flagged by NetworkConnector.CheckForOfflineData, a toast
 * appears and the app navigates back. When the stored network status is not Internet, only a toast
 * is shown. The class also offers a back command that pops the navigation stack, and a helper that
 * turns HTML into plain text.
 */
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using System.Text.RegularExpressions;
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.DependencyServices;
using ALNERIO.Achievo.Models;
using ALNERIO.Achievo.Service.Services.Networking;
using Microsoft.Maui.Networking;
using Plugin.Multilingual;
using ReactiveUI;
using Sentry;
using ALNERIO.Achievo.ComponentData;

namespace ALNERIO.Achievo.ViewModels
{
    public class AboutUSContentPageViewModel : ReactiveObject
    {
        private MenuItem menuSelected = new MenuItem();

        public MenuItem MenuSelected
        {
            get => menuSelected;
            // A change notification is raised only when the new value differs from the current
            // one.
            set => this.RaiseAndSetIfChanged(ref menuSelected, value);
        }

        public ReactiveCommand<Unit, Unit> TheBackBtnCommand { get; }

        private HtmlWebViewSource source;
        public HtmlWebViewSource Source
        {
            get => source;
            set => this.RaiseAndSetIfChanged(ref source, value);
        }

        /// <summary>
        /// With this constructor, TheBackBtnCommand and Source stay null.
        /// </summary>
        public AboutUSContentPageViewModel()
        {
        }

        public AboutUSContentPageViewModel(string guid, string name)
        {
            try
            {
                // The lambda runs after the constructor has returned. Exceptions thrown inside it
                // therefore never reach the outer catch; only the inner try blocks handle them.
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    // Reads the cached AppConstants.NetworkStatus value rather than querying
                    // connectivity at this moment.
                    if (AppConstants.NetworkStatus == NetworkAccess.Internet)
                    {
                        ServiceResponse serviceResponse = await App.menuService.GetPageContentAsync(AppConstants.bearerToken, guid);
                        // This check runs before the content test below, so serviceResponse is
                        // tested for null here first.
                        if(serviceResponse != null && NetworkConnector.CheckForOfflineData(serviceResponse.Content))
                        {
                            // The return ends the lambda, so Source is never set for content that
                            // has been flagged as offline.
                            DependencyService.Get<IToast>().ShowToastMsg("The requested page has no offline cached to show in offline mode!");
                            NetworkConnector.NavigateToPreviousPage();
                            return;
                        }
                        // A null response, empty content or any status other than OK leaves Source
                        // null and shows no message.
                        if (serviceResponse != null && !string.IsNullOrEmpty(serviceResponse.Content))
                        {
                            if (serviceResponse.StatusCode == HttpStatusCode.OK)
                            {
                                try
                                {
                                    var htmlContent = serviceResponse.Content;
                                    // Image processing runs only when the HTML contains "<img". It
                                    // happens on a worker thread through Task.Run, and if it
                                    // throws, the unmodified HTML is still used.
                                    if (htmlContent.Contains("<img"))
                                    {
                                        try
                                        {
                                            var updatedContent = await Task.Run(() => CmsData.PopulateWebviewImageData(htmlContent));
                                            htmlContent = updatedContent;
                                        }
                                        catch (Exception ex)
                                        {
                                            Console.WriteLine(ex);
                                        }
                                    }
                                    // Both branches produce the same wrapper, so "<p>x</p>"
                                    // becomes "<html><body style='background-color:
                                    // #ffffff;'><p>x</p></body></html>". A null name throws in
                                    // ToLower, and the empty catch then leaves Source unset.
                                    HtmlWebViewSource webViewSource = new HtmlWebViewSource() { Html = name.ToLower().Contains("about") ? string.Format("{0}{1}{2}", "<html><body style='background-color: #ffffff;'>", htmlContent, "</body></html>") : string.Format("{0}{1}{2}", "<html><body style='background-color: #ffffff;'>", htmlContent, "</body></html>") };
                                    Source = webViewSource;
                                }
                                catch (Exception)
                                {
                                }
                            }
                        }

                    }
                    else
                    {
                        DependencyService.Get<IToast>().ShowToastMsg("Please Check Internet Connectivity");
                    }
                });

                // Any exception thrown by the command is sent to Sentry through ThrownExceptions
                // instead of being rethrown.
                TheBackBtnCommand = ReactiveCommand.Create(() => { ExecuteTheBackBtnCommand(); });
                TheBackBtnCommand.ThrownExceptions
                    .Subscribe(ex =>
                    {
                        SentrySdk.CaptureException(ex);
                    });
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        }

        /// <summary>
        /// Returns an observable that completes immediately. The page is popped later on the main
        /// thread, and the command's lambda ignores the returned value.
        /// </summary>
        private IObservable<Unit> ExecuteTheBackBtnCommand()
        {
            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Microsoft.Maui.Controls.Application.Current.MainPage.Navigation.PopAsync();
            });
            return Observable.Return(Unit.Default);
        }

        /// <summary>
        /// The pattern "&lt;.*?&gt;" does not match across newlines, because "." excludes "\n", so
        /// a tag split over two lines stays in the output.
        /// </summary>
        public string StripHTML(string input)
        {
            // Removes tags with a non-greedy match, then decodes entities; for example
            // "<b>a&amp;b</b>" becomes "a&b".
            if ((input == null) || (input == string.Empty))
                return "";
            else
                return WebUtility.HtmlDecode(Regex.Replace(input, "<.*?>", string.Empty));
        }
    }
}
