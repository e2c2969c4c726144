/*
 * Rewrites page HTML so images referenced by tag attributes can be shown in the app, fetching each
 * image's bytes and either inlining them as base64 data URIs or returning them as a collection of
 * image sources. PopulateCMSData and PopulateWebviewImageData both pull bytes through
 * App.cmsService.GetFileLibrary and return rewritten HTML. PopulateData instead downloads over
 * HttpClient with the bearer token from AppConstants and returns ImageData items, leaving the HTML
 * alone. The two tag-walking methods first count "<img" occurrences with CheckOccurrences, then
 * scan forward from each match in turn. A failed image is logged or passed over, so the output can
 * hold fewer images than the input has tags.
 */
using ALNERIO.Achievo.Constants;
using ALNERIO.Achievo.Models;
using Microsoft.Maui.Controls;
using Plugin.Multilingual;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Application = Microsoft.Maui.Controls.Application;

namespace ALNERIO.Achievo.ComponentData
{
    public class CmsData
    {
        public string pageHtmlContent;
        public string Culture;
        /// <summary>
        /// One image downloaded by PopulateData; id is the Id given to that call, so every item
        /// from one call shares it, and ImageAsBytes keeps the raw bytes behind ImageFileSource.
        /// </summary>
        public class ImageData
        {
            public string id { get; set; }
            public ImageSource ImageFileSource { get; set; }
            public byte[] ImageAsBytes { get; set; }
        }
        /// <summary>
        /// Renames each data-original-src attribute to src and, where the file library returns the
        /// image, swaps its value for a base64 JPEG data URI. Example: &lt;img src=""
        /// data-original-src="abc" /&gt; loses its empty src, splits into "&lt;img  " and "\"abc\"
        /// /&gt;", and comes out as &lt;img  src="data:image/jpeg;base64,..." /&gt;. A failed or
        /// non-OK fetch keeps "abc" under the src name.
        /// </summary>
        public static async Task<string> PopulateCMSData(string pageHtmlContent)
        {
            string resultContent = "";
            try
            {
                // The check matches the text img anywhere, not only in tags; without it nothing is
                // appended and the input is returned unchanged.
                if (pageHtmlContent.Contains("img"))
                {
                    // Empty src attributes are dropped first so the tag does not carry two src
                    // attributes once data-original-src is renamed.
                    pageHtmlContent = pageHtmlContent.Replace("src=\"\"", "");
                    // Splitting consumes the attribute name, so each later piece starts with the
                    // quoted value, and the "src=" prefix added on output puts a name back in
                    // front of it.
                    string[] split = pageHtmlContent.Split("data-original-src=");
                    for (int i = 0; i < split.Length; i++)
                    {
                        // The piece before the first attribute holds no value and is copied
                        // through as is.
                        if (i != 0)
                        {
                            // subsplit[1] is the text between the first and second quote, which is
                            // the attribute value.
                            string[] subsplit = split[i].Split("\"");
                            if (subsplit[1] != null)
                            {
                                try
                                {
                                    // Images are fetched one at a time in document order; each
                                    // await finishes before the next piece is handled.
                                    FileWebResponse response = await App.cmsService.GetFileLibrary(subsplit[1]);
                                    // Both 200 and 202 count as success; a null fileArray falls
                                    // through and keeps the original value.
                                    if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Accepted)
                                    {
                                        if (response.fileArray != null)
                                        {
                                            byte[] bytes = response.fileArray;
                                            string str = Convert.ToBase64String(bytes, 0, bytes.Length);
                                            // The bytes are labelled image/jpeg whatever their
                                            // actual format.
                                            string imgsrc = "data:image/jpeg;base64," + str;
                                            resultContent = resultContent + "src=" + split[i].Replace(subsplit[1], imgsrc);
                                            // Skips the fallback append below so the piece is not
                                            // added twice.
                                            continue;
                                        }
                                    }
                                    resultContent = resultContent + "src=" + split[i];
                                }
                                catch (Exception ex)
                                {
                                    // An exception from the fetch keeps the piece with its
                                    // original value, so one bad image does not stop the rest.
                                    resultContent = resultContent + "src=" + split[i];
                                }
                            }
                        }
                        else
                            resultContent += split[i];
                    }

                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
                // Any other failure, including a null pageHtmlContent at the Contains call,
                // returns this fixed text in place of HTML.
                return "Some went wrong!";
            }
            // When nothing was appended, the input is returned, with empty src attributes already
            // removed if it contained img.
            return string.IsNullOrEmpty(resultContent) ? pageHtmlContent : resultContent;
        }

        /// <summary>
        /// Downloads the image named by each tag's data-original-src attribute and returns them in
        /// tag order as ImageData; the HTML string is not changed or returned.
        /// </summary>
        public static async Task<ObservableCollection<ImageData>> PopulateData(string pageHtmlContent, string Id = null)
        {
            string ModifiedHtmlDataContent = string.Empty;
            ObservableCollection<ImageData> ModifiedIMGTag = new ObservableCollection<ImageData>();
            if (pageHtmlContent.Contains("img"))
            {
                string pattern = "<img";
                string subjectString = pageHtmlContent;
                Match m = Regex.Match(subjectString, pattern);
                // The loop runs once per "<img" counted here, so each pass expects IndexOf to find
                // one more tag.
                int occurrences = CheckOccurrences(pageHtmlContent, pattern);
                int searchFrom = 0;
                
                for (int i = 1; i <= occurrences; i++)
                {
                    string tstStart = "<img";
                    // Each pass searches on from just after the img tag found by the previous pass.
                    int starting_pos = pageHtmlContent.IndexOf(tstStart, searchFrom);
                    searchFrom = starting_pos + tstStart.Length;
                    string tst = " /></p>";
                    int ending_pos = pageHtmlContent.IndexOf(tst, starting_pos);
                    string substring = ending_pos < 0 ? string.Empty : pageHtmlContent.Substring(starting_pos, (ending_pos + tst.Length) - starting_pos);

                    // The +1 skips the opening quote after data-original-src=, and end is the
                    // closing quote, so data-original-src="u" gives httpsrc u.
                    int start = pageHtmlContent.IndexOf("data-original-src=", starting_pos) + "data-original-src=".Length + 1;
                    int end = pageHtmlContent.IndexOf("\"", start);
                    string httpsrc = pageHtmlContent.Substring(start, end - start);

                    HttpClient client = new HttpClient();
                    client.MaxResponseContentBufferSize = 256000;
                    // Each image gets its own HttpClient carrying AppConstants.bearerToken under
                    // the Bearer scheme from AppStrings.
                    client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(AppStrings.Bearer, AppConstants.bearerToken);


                    string imgSrc = httpsrc;
                    // A tag whose attribute value is empty adds nothing to the collection.
                    if (!(string.IsNullOrEmpty(imgSrc)))
                    {
                        var url = new Uri(imgSrc);
                        try
                        {
                            // The download runs on a pool thread but is awaited before the next
                            // tag, so items are added one at a time in tag order.
                            await Task.Run(async () =>
                            {
                                try
                                {
                                    var stream = await client.GetStreamAsync(url);
                                    var m = new MemoryStream();
                                    stream.CopyTo(m);
                                    byte[] thebytes = m.ToArray();
                                    // The factory wraps the kept byte array in a fresh
                                    // MemoryStream on each call, so the ImageSource can be loaded
                                    // more than once.
                                    var theimage = ImageSource.FromStream(() => new MemoryStream(thebytes));
                                    ModifiedIMGTag.Add(new ImageData() { id = Id, ImageAsBytes = thebytes, ImageFileSource = theimage });
                                }
                                catch (Exception ex)
                                {
                                    // A failed download is only logged, so the collection can be
                                    // shorter than the tag count.
                                    Console.WriteLine(ex);
                                }
                            });
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }

                }

            }
            // Input without img text returns an empty collection.
            return ModifiedIMGTag;
        }

        /// <summary>
        /// Copies input from its current position to the end into memory and returns those bytes;
        /// input is not closed here.
        /// </summary>
        public static byte[] streamToByteArray(Stream input)
        {
            var m = new MemoryStream();
            input.CopyTo(m);
            return m.ToArray();
        }

        /// <summary>
        /// Replaces each &lt;img&gt; tag ending in http-src-type="view" /&gt; with a new tag whose
        /// src is a base64 data URI from the file library, keeping the old width and height values.
        /// It pads a page that has img text with a 100px spacer and wraps the result in a div.
        /// </summary>
        public static async Task<string> PopulateWebviewImageData(string pageHtmlContent)
        {
            string culture = Global.userdata.culture;
            string ModifiedHtmlDataContent = string.Empty;
            string substring = string.Empty;
            List<string> ModifiedIMGTag = new List<string>();
            try
            {
                if (pageHtmlContent.Contains("img"))
                {
                    string pattern = "<img";
                    string subjectString = pageHtmlContent;
                    Match m = Regex.Match(subjectString, pattern);
                    // Counted before any replacement; the placeholders put in below contain no
                    // "<img", so later passes still reach the remaining original tags.
                    int occurrences = CheckOccurrences(pageHtmlContent, pattern);
                    var guidList = new List<string>();
                    int searchFrom = 0;
                    for (int i = 1; i <= occurrences; i++)
                    {
                        string tstStart = "<img";
                        int starting_pos = pageHtmlContent.IndexOf(tstStart, searchFrom);
                        searchFrom = starting_pos + tstStart.Length;
                        // Only a tag ending with this exact marker is rewritten.
                        string tst = "http-src-type=\"view\" />";
                        int ending_pos = pageHtmlContent.IndexOf(tst, starting_pos);
                        int next_pos = pageHtmlContent.IndexOf(tstStart, searchFrom);
                        // A tag without its own end marker before the next img is left as it is.
                        if (ending_pos > starting_pos && (next_pos < 0 || ending_pos < next_pos))
                        {
                            substring = pageHtmlContent.Substring(starting_pos, (ending_pos + tst.Length) - starting_pos);
                        }
                        else
                        {
                            continue;
                        }
                        
                        string widthtag = "document.getElementsByTagName('img')[" + i + "].width";
                        string heighttag = "document.getElementsByTagName('img')[" + i + "].height";
                        try
                        {
                            // Each value starts after the attribute name and its opening quote and
                            // stops at the next quote, searching from the tag start: http-src="k"
                            // width="50%" height="20px" gives k, 50% and 20px.
                            int start = pageHtmlContent.IndexOf("http-src=", starting_pos) + "http-src=".Length + 1;
                            int end = pageHtmlContent.IndexOf("\"", start);
                            string httpsrc = pageHtmlContent.Substring(start, end - start);
                            int start4 = pageHtmlContent.IndexOf("height=", starting_pos) + "height=".Length + 1;
                            int end4 = pageHtmlContent.IndexOf("\"", start4);

                            int start1 = pageHtmlContent.IndexOf("width=", starting_pos) + "width=".Length + 1;
                            int end1 = pageHtmlContent.IndexOf("\"", start1);
                            string width = pageHtmlContent.Substring(start1, end1 - start1);

                            string height = pageHtmlContent.Substring(start4, end4 - start4);

                            string imgSrc = httpsrc;
                            // The http-src value is passed to the file library as the token; tags
                            // are fetched one at a time.
                            FileWebResponse response = await App.cmsService.GetFileLibrary(imgSrc);
                            if (response.StatusCode == System.Net.HttpStatusCode.OK || response.StatusCode == System.Net.HttpStatusCode.Accepted)
                            {
                                if (response.fileArray != null)
                                {
                                    byte[] bytes = response.fileArray;
                                    string str = Convert.ToBase64String(bytes, 0, bytes.Length);
                                    // The new tag is built only from fixed text, the base64 data,
                                    // width and height; the old tag's other attributes are not
                                    // carried over.
                                    string finalstring = "<img src=\"data:image/jpeg;base64," + str + "\" style=\"width: " + width + ";\" height:" + height + ";\" />";
                                    ModifiedIMGTag.Add(finalstring);
                                    // ModifiedIMGTag and guidList grow together, so entry k of one
                                    // belongs to entry k of the other; the new GUID makes each
                                    // placeholder unique.
                                    guidList.Add(Guid.NewGuid().ToString());
                                    string toreplace = "Imagetoreplace" + guidList[guidList.Count - 1].ToString();
                                    // The tag is swapped for the placeholder; the following pass
                                    // searches on past it.
                                    pageHtmlContent = pageHtmlContent.Replace(substring, toreplace);
                                }
                            }
                        }
                        catch (Exception ex)
                        {

                        }
                    }
                    // Appended only when the page has img text, before the final wrap.
                    pageHtmlContent += "<div style='height:100px !important;'></div>";
                    if (ModifiedIMGTag.Count > 0 && ModifiedIMGTag != null)
                    {
                        int index = 1;
                        foreach (var str in ModifiedIMGTag.ToArray())
                        {
                            // Each placeholder is swapped for its stored tag by pairing
                            // ModifiedIMGTag[index - 1] with guidList[index - 1].
                            var toreplace = "Imagetoreplace" + guidList[index - 1].ToString();
                            pageHtmlContent = pageHtmlContent.Replace(toreplace, str);
                            index++;
                        }
                    }
                }
                // The output is wrapped in a div whether or not any image was replaced.
                return $"<div>{pageHtmlContent}</div>";
            }
            catch (Exception ex)
            {
                // A null pageHtmlContent, or any failure outside the per-tag try, returns this
                // fixed text in place of HTML.
                return "Something went wrong in webview html parsing";
            }
        }

        /// <summary>
        /// Counts non-overlapping matches by jumping past each one: "&lt;img&lt;img" with "&lt;img"
        /// gives 2, and "aaa" with "aa" gives 1. pattern must be non-empty, since an empty match
        /// would not move inStr forward.
        /// </summary>
        public static int CheckOccurrences(string str1, string pattern)
        {
            int count1 = 0;
            int inStr = 0;
            while ((inStr = str1.IndexOf(pattern, inStr)) != -1)
            {
                inStr += pattern.Length;
                count1++;
            }
            return count1;
        }
    }
}
