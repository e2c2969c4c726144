/*
 * View model for a points statement screen with an earned tab and a redeemed tab. Construction
 * starts both statement fetches, each of which runs on the main thread, awaits App.PagesService,
 * deserializes the JSON body and hands the entries to GetDataByDate. GetDataByDate groups the
 * entries by day-and-month label into the bound lists and sets the matching no-record flag. The
 * two tab commands only swap the pair of visibility flags. Filtered fetches read FromDate, ToDate
 * and promotionId from AppConstants.Settings, which is state shared with code outside this class.
 */
using System.Net;
using System.Reactive;
using System.Reactive.Linq;
using ALNERIO.Achievo.Constants;
using static ALNERIO.Achievo.Models.PointsStatement;
using Newtonsoft.Json;
using Plugin.Multilingual;
using ReactiveUI;
using Sentry;

namespace ALNERIO.Achievo.ViewModels;

public class PointsStatementViewModel : ReactiveUI.ReactiveObject
{
    #region -- Public Properties --

    /// <summary>
    /// Backing field for the earned groups, one pointList per day-and-month label; GetDataByDate
    /// returns this field directly.
    /// </summary>
    List<pointList> lstPointsStatementEarned;

    public List<pointList> ListOfPointsStatementEarned
    {
        get => lstPointsStatementEarned;
        set => this.RaiseAndSetIfChanged(ref lstPointsStatementEarned, value);
    }

    List<pointList> listOfPointsStatementRedeemed;

    public List<pointList> ListOfPointsStatementRedeemed
    {
        get => listOfPointsStatementRedeemed;
        set => this.RaiseAndSetIfChanged(ref listOfPointsStatementRedeemed, value);
    }

    private bool noRecordMessageRedeemed;

    public bool NoRecordMessageRedeemed
    {
        get => noRecordMessageRedeemed;
        set => this.RaiseAndSetIfChanged(ref noRecordMessageRedeemed, value);
    }

    private bool noRecordMessageEarned;

    public bool NoRecordMessageEarned
    {
        get => noRecordMessageEarned;
        set => this.RaiseAndSetIfChanged(ref noRecordMessageEarned, value);
    }

    /// <summary>
    /// The earned tab starts visible and the redeemed tab hidden; the tab commands always set the
    /// two flags as a pair.
    /// </summary>
    private bool showEarnedTab = true;

    public bool ShowEarnedTab
    {
        get => showEarnedTab;
        set => this.RaiseAndSetIfChanged(ref showEarnedTab, value);
    }

    private bool showRedeemedTab = false;

    public bool ShowRedeemedTab
    {
        get => showRedeemedTab;
        set => this.RaiseAndSetIfChanged(ref showRedeemedTab, value);
    }

    #endregion

    #region -- Public Command --

    public ReactiveUI.ReactiveCommand<Unit, Unit> TheEarnedTabClicked { get; internal set; }

    public ReactiveUI.ReactiveCommand<Unit, Unit> TheRedeemedTabClicked { get; internal set; }

    /// <summary>
    /// In the constructor this is still at its default of false, so both initial fetches take the
    /// unfiltered one-year path.
    /// </summary>
    private bool isFilter;

    #endregion

    #region -- Constructor --

    public PointsStatementViewModel()
    {
        // Both lists start empty so bindings see non-null lists before any response arrives; the
        // fetch calls below return at once because their work is queued on the main thread.
        ListOfPointsStatementEarned = new List<pointList>();
        ListOfPointsStatementRedeemed = new List<pointList>();
        this.getEarnedStatement(isFilter);
        this.getRedeemedStatement(isFilter);
        // The unfiltered path passes its own empty promotion argument, so clearing this shared
        // setting only affects later filtered calls.
        AppConstants.Settings.promotionId = string.Empty;
        TheEarnedTabClicked = ReactiveUI.ReactiveCommand.Create(() => { ExecuteTheEarnedTabClickedCommand(); });
        TheRedeemedTabClicked = ReactiveUI.ReactiveCommand.Create(() => { ExecuteTheRedeemedTabClickedCommand(); });
        // Exceptions raised inside either command go to Sentry instead of surfacing as unhandled
        // command errors.
        TheEarnedTabClicked.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
        TheRedeemedTabClicked.ThrownExceptions.Subscribe(ex => SentrySdk.CaptureException(ex));
    }

    #endregion

    #region -- Private helpers --
    /// <summary>
    /// The command lambda discards the returned observable, and the flag changes are queued on the
    /// main thread, so they apply after the command has already completed.
    /// </summary>
    IObservable<Unit> ExecuteTheRedeemedTabClickedCommand()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            ShowEarnedTab = false;
            ShowRedeemedTab = true;
        });
        return Observable.Return(Unit.Default);
    }

    IObservable<Unit> ExecuteTheEarnedTabClickedCommand()
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            ShowRedeemedTab = false;
            ShowEarnedTab = true;
        });
        return Observable.Return(Unit.Default);
    }

    #endregion
    /// <summary>
    /// Unfiltered, the window runs from the same calendar day one year back at T00:00:00 through
    /// today at T23:59:59.999, in local time with no offset in the string.
    /// </summary>
    public void getRedeemedStatement(bool isFilter)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                if (!isFilter)
                {
                    string startTime = DateTimeOffset.Now.DateTime.AddYears(-1).ToString("yyyy-MM-dd") + "T00:00:00";
                    string endTime = DateTimeOffset.Now.DateTime.ToString("yyyy-MM-dd") + "T23:59:59.999";

                    var items = await App.PagesService.GetRedeemedPointStatement(isFilter, startTime, endTime, "");
                    // A null body or any status other than OK leaves the current list and its
                    // no-record flag unchanged.
                    if (items.Content is not null && items.StatusCode == HttpStatusCode.OK)
                    {
                        var pointsStatementHistoryList = JsonConvert.DeserializeObject<PointsStatementHistoryList>(items.Content);
                        GetDataByDate(pointsStatementHistoryList.pointsStatementLists, false);
                    }
                }
                else
                {
                    var items = await App.PagesService.GetRedeemedPointStatement(isFilter, AppConstants.Settings.FromDate.ToString("yyyy-MM-dd") + "T00:00:00", AppConstants.Settings.ToDate.ToString("yyyy-MM-dd") + "T23:59:59.999", AppConstants.Settings.promotionId);
                    if (items.Content is not null && items.StatusCode == HttpStatusCode.OK)
                    {
                        // After a successful filtered fetch, the shared dates are reset to now, so
                        // a later filtered call covers only today unless the dates are set again.
                        AppConstants.Settings.FromDate = DateTime.Now;
                        AppConstants.Settings.ToDate = DateTime.Now;
                        var pointsStatementHistoryList = JsonConvert.DeserializeObject<PointsStatementHistoryList>(items.Content);
                        GetDataByDate(pointsStatementHistoryList.pointsStatementLists, false);
                    }
                }
            }
            catch (Exception ex)
            {
                // Network, deserialization or null-list failures are only written to the console
                // and are not sent to Sentry; the existing list stays as it was.
                Console.WriteLine(ex);
            }
        });
    }
    /// <summary>
    /// Mirrors getRedeemedStatement but calls the earned endpoint and passes true to GetDataByDate,
    /// so results land in the earned list and flag.
    /// </summary>
    public void getEarnedStatement(bool isFilter)
    {
        MainThread.BeginInvokeOnMainThread(async () =>
        {
            try
            {
                if (!isFilter)
                {
                    string startTime = DateTimeOffset.Now.DateTime.AddYears(-1).ToString("yyyy-MM-dd") + "T00:00:00";
                    string endTime = DateTimeOffset.Now.DateTime.ToString("yyyy-MM-dd") + "T23:59:59.999";
                    
                    var items = await App.PagesService.GetEarnedPointStatement(isFilter, startTime, endTime, "");
                    if (items.Content is not null && items.StatusCode == HttpStatusCode.OK)
                    {
                        var pointsStatementHistoryList = JsonConvert.DeserializeObject<PointsStatementHistoryList>(items.Content);
                        GetDataByDate(pointsStatementHistoryList.pointsStatementLists, true);
                    }
                }
                else
                {
                    var items = await App.PagesService.GetEarnedPointStatement(isFilter, AppConstants.Settings.FromDate.ToString("yyyy-MM-dd") + "T00:00:00", AppConstants.Settings.ToDate.ToString("yyyy-MM-dd") + "T23:59:59.999", AppConstants.Settings.promotionId);
                    if (items.Content is not null && items.StatusCode == HttpStatusCode.OK)
                    {
                        AppConstants.Settings.FromDate = DateTime.Now;
                        AppConstants.Settings.ToDate = DateTime.Now;
                        var pointsStatementHistoryList = JsonConvert.DeserializeObject<PointsStatementHistoryList>(items.Content);
                        GetDataByDate(pointsStatementHistoryList.pointsStatementLists, true);
                    }
                }
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex);
            }
        });
    }

    /// <summary>
    /// Groups entries by date formatted as "dd MMM" with the current culture, keeping groups in
    /// order of first appearance. For example, two entries on 05 Mar and one on 07 Mar give two
    /// groups, "05 Mar" with two items and "07 Mar" with one. The key has no year, so the same day
    /// and month in different years share a group.
    /// </summary>
    public List<pointList> GetDataByDate(List<PointsStatementList> items, bool isEarned)
    {
        if(isEarned)
        {
            // A null input sets the list to null rather than empty, and the check below treats
            // null the same as no groups.
            ListOfPointsStatementEarned = items == null ? null : items.GroupBy(x => x.date.ToString("dd MMM")).Select(x => new pointList(x.Key, x.ToList())).ToList();
            if(ListOfPointsStatementEarned == null || ListOfPointsStatementEarned.Count == 0)
            {
                NoRecordMessageEarned = true;
            }
            else
            {
                NoRecordMessageEarned = false;
            }
            // Returns the backing field, which now holds the list just assigned through the
            // property.
            return lstPointsStatementEarned;
        }
        else
        {
            ListOfPointsStatementRedeemed = items == null ? null : items.GroupBy(x => x.date.ToString("dd MMM")).Select(x => new pointList(x.Key, x.ToList())).ToList();
            if (ListOfPointsStatementRedeemed == null || ListOfPointsStatementRedeemed.Count == 0)
            {
                NoRecordMessageRedeemed = true;
            }
            else
            {
                NoRecordMessageRedeemed = false;
            }
            return listOfPointsStatementRedeemed;
        }
    }
}
