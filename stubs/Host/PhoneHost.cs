// Stands in for the phone: starts the app as Android does (MainApplication, then MainActivity, whose
// own code builds the MAUI app and its window), gives it a UI thread, the platform's Essentials and
// headless handlers, and lets a user see the screen and act on it with typed commands. Program.cs
// runs it on the console; tests start the app the same way through this class.
using System.Reactive.Concurrency;
using System.Reflection;
using System.Text;
using Acr.UserDialogs;
using ALNERIO.Achievo;
using ALNERIO.Achievo.Constants;
using Android.Gms.Auth.Api.Phone;
using Android.Runtime;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Dispatching;
using Mopups.Services;
using Plugin.Fingerprint;
using ReactiveUI;
using ZXing.Net.Maui.Controls;

namespace Achievo.Host;

public sealed class PhoneHost
{
    public const string Help =
        "commands: tap N | type N TEXT | pick N ITEM | go N URL | back | scan CODE | sms TEXT | finger ok|fail | " +
        "online | offline | sleep | resume | wait MS | screen | quit; when a question waits, the next line answers it";

    static readonly MethodInfo SendTapped = typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic);

    readonly List<string> messages = new();
    readonly List<(string Text, Func<string, bool> Answer)> questions = new();
    IMauiContext context;
    ScreenReader shown;

    PhoneHost(string dataDir)
    {
        DataDirectory = Path.GetFullPath(dataDir);
        Ui = new UiThread(ex => Message("[unhandled] " + ex));
    }

    /// <summary>The one phone of this process (MAUI's state is static), or null before Start.</summary>
    public static PhoneHost Current { get; private set; }

    /// <summary>The console the host prints on (the app's own console output is captured into the messages).</summary>
    public TextWriter Stdout { get; private set; }

    public string DataDirectory { get; }

    public UiThread Ui { get; }

    public StandInNetwork Network { get; } = new();

    public MainActivity Activity { get; private set; }

    public Window Window { get; private set; }

    /// <summary>How long the UI must be quiet before the app counts as settled.</summary>
    public TimeSpan Quiet { get; set; } = TimeSpan.FromMilliseconds(300);

    /// <summary>The longest a command waits for the app to settle.</summary>
    public TimeSpan SettleTimeout { get; set; } = TimeSpan.FromSeconds(15);

    /// <summary>True while the app waits for the user: a dialog or question, or a fingerprint.</summary>
    public bool WaitingForUser => QuestionWaiting || CrossFingerprint.Pending != null;

    /// <summary>True while a dialog or question waits: the next command line answers it.</summary>
    public bool QuestionWaiting
    {
        get
        {
            lock (questions)
            {
                return questions.Count > 0;
            }
        }
    }

    /// <summary>
    /// Starts the app with its data in <paramref name="dataDir"/> (Preferences, SecureStorage, the
    /// Akavache folder and Android's storage), the server at <paramref name="apiUrl"/> if given, and
    /// waits until it has settled.
    /// </summary>
    public static PhoneHost Start(string dataDir, string apiUrl = null)
    {
        if (Current != null)
        {
            throw new InvalidOperationException("The phone is already started (one per process).");
        }

        var host = Current = new PhoneHost(dataDir);
        Directory.CreateDirectory(host.DataDirectory);
        host.Stdout = Console.Out;
        Console.SetOut(new LineWriter(host.Message));
        host.Ui.AfterWork = host.AttachNew;
        host.Ui.Invoke(() => host.Boot(apiUrl));
        host.Settle();
        return host;
    }

    void Boot(string apiUrl)
    {
        Android.App.Application.DataDirectory = DataDirectory;
        Akavache.BlobCache.Folder = Path.Combine(DataDirectory, "akavache");
        if (apiUrl != null)
        {
            AppConstants.ApiUrl.InstanceFetchURL = apiUrl.EndsWith('/') ? apiUrl : apiUrl + "/";
        }

        DispatcherProvider.SetCurrent(Ui);
        RxApp.MainThreadScheduler = new SynchronizationContextScheduler(Ui, false);
        Essentials.Install(this, DataDirectory);
        DependencyService.RegisterSingleton<IFontNamedSizeService>(new NamedSizes());
        UserDialogs.Print = Message;
        UserDialogs.ConfirmAnswer = config => Confirm(Join("confirm", config.Title, config.Message), config.OkText, config.CancelText);
        UserDialogs.AlertAnswer = config => Confirm(Join("alert", null, config.Message), null, config.OkText);

        // As Android: the process starts the application, then the launcher activity.
        var application = new MainApplication(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
        // The activity is created with a null saved state, as on a fresh launch. The window's
        // Created and Activated events are raised by hand once its handler is set.
        application.OnCreate();
        Activity = new MainActivity();
        Activity.PerformCreate(null);
        Window = (Window)Activity.MauiWindow;
        context = new MauiContext(new HostServices(Activity.MauiContext.Services, this));
        var applicationHandler = new HostApplicationHandler();
        applicationHandler.SetMauiContext(context);
        ((Application)application.Application).Handler = applicationHandler;
        var handler = new HostWindowHandler();
        handler.SetMauiContext(context);
        Window.Handler = handler;
        AttachNew();
        ((IWindow)Window).Created();
        ((IWindow)Window).Activated();
    }

    /// <summary>Gives <paramref name="page"/> a headless handler (once), as the platform does when it shows a page.</summary>
    internal void Attach(Page page)
    {
        if (page?.Handler != null || context == null || page is not (ContentPage or NavigationPage))
        {
            return;
        }

        IElementHandler handler = page is NavigationPage ? new HostNavigationHandler(this) : new HostPageHandler();
        handler.SetMauiContext(context);
        page.Handler = (IViewHandler)handler;
    }

    /// <summary>After each piece of UI work: pages newly shown get handlers; a popup gets the window's page as parent (as Mopups does).</summary>
    void AttachNew()
    {
        var root = Window?.Page;
        if (root == null)
        {
            return;
        }

        Attach(root);
        if (root is NavigationPage navigation)
        {
            Attach(navigation.CurrentPage);
        }

        foreach (var popup in MopupService.Instance.PopupStack)
        {
            popup.Parent ??= root;
            Attach(popup);
        }

        // A web view on the page on top gets one too, so that the scripts the app runs in it finish.
        foreach (var web in ((IVisualTreeElement)ScreenReader.TopPage(Window))?.GetVisualTreeDescendants().OfType<WebView>() ?? Enumerable.Empty<WebView>())
        {
            if (web.Handler == null)
            {
                var handler = new HostWebViewHandler(this);
                handler.SetMauiContext(context);
                web.Handler = handler;
            }
        }
    }

    /// <summary>Waits until the app has settled (see <see cref="UiThread.WaitUntilIdle"/>).</summary>
    public bool Settle()
    {
        var settled = Ui.WaitUntilIdle(Quiet, SettleTimeout, () => WaitingForUser);
        if (!settled)
        {
            Message($"(the app is still busy after {SettleTimeout.TotalSeconds:0} s)");
        }

        return settled;
    }

    /// <summary>The page on top, numbered, and the question waiting for an answer, if any.</summary>
    public IReadOnlyList<string> Screen()
    {
        shown = Ui.Invoke(() => ScreenReader.Read(Window));
        var lines = shown.Lines.ToList();
        lock (questions)
        {
            lines.AddRange(questions.Take(1).Select(q => "?? " + q.Text));
        }

        if (CrossFingerprint.Pending is { } finger)
        {
            lines.Add($"?? fingerprint: {finger.Title}: {finger.Reason} (finger ok|fail)");
        }

        if (UserDialogs.IsLoading)
        {
            lines.Add($"(loading {UserDialogs.LoadingTitle})".Replace(" )", ")"));
        }

        return lines;
    }

    /// <summary>What the app printed since the last call: toasts, alerts, its console output.</summary>
    public IReadOnlyList<string> TakeMessages()
    {
        lock (messages)
        {
            var taken = messages.ToList();
            messages.Clear();
            return taken;
        }
    }

    public void Message(string text)
    {
        lock (messages)
        {
            messages.AddRange(text.ReplaceLineEndings("\n").Split('\n'));
        }
    }

    /// <summary>
    /// Runs one command (or answers the question that waits), waits until the app has settled, and
    /// returns what the app printed meanwhile followed by the screen. Quit returns nothing.
    /// </summary>
    public IReadOnlyList<string> Execute(string command)
    {
        command = command.Trim();
        if (command == "quit")
        {
            return Array.Empty<string>();
        }

        try
        {
            if (command.StartsWith("wait") && !QuestionWaiting)
            {
                Thread.Sleep(int.TryParse(command[4..], out var ms) ? ms : 1000);
            }
            else if (command.Length > 0)
            {
                Ui.Invoke(() => Run(command));
            }
        }
        catch (Exception ex)
        {
            Message("[error] " + ex.Message);
        }

        Settle();
        return TakeMessages().Concat(Screen()).ToList();
    }

    void Run(string command)
    {
        (string Text, Func<string, bool> Answer) question;
        lock (questions)
        {
            question = questions.FirstOrDefault();
        }

        if (question.Answer != null)
        {
            if (question.Answer(command))
            {
                lock (questions)
                {
                    questions.Remove(question);
                }
            }

            return;
        }

        var parts = command.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
        var rest = command.Length > parts[0].Length ? command[parts[0].Length..].Trim() : "";
        switch (parts[0])
        {
            case "tap" when parts.Length == 2:
                Tap(TargetAt(parts[1]));
                break;
            case "type" when parts.Length >= 2:
                Type(TargetAt(parts[1]).Element, parts.Length == 3 ? parts[2] : "");
                break;
            case "pick" when parts.Length == 3:
                Pick(TargetAt(parts[1]).Element as Picker ?? throw new ArgumentException("that is not a picker"), parts[2]);
                break;
            case "go" when parts.Length == 3:
                Go(TargetAt(parts[1]).Element as WebView ?? throw new ArgumentException("that is not a web view"), parts[2]);
                break;
            case "back":
                Activity.OnBackPressed();
                if (Activity.IsFinishing)
                {
                    Message("(back on the last screen: the activity finished)");
                }

                break;
            case "scan" when rest.Length > 0:
                var camera = (shown ?? ScreenReader.Read(Window)).Targets.Select(t => t.Element).OfType<CameraBarcodeReaderView>().FirstOrDefault()
                    ?? throw new ArgumentException("no camera on the screen");
                if (!camera.SimulateScan(rest))
                {
                    Message("(the camera is not detecting)");
                }

                break;
            case "sms" when rest.Length > 0:
                if (!SmsRetriever.Deliver(rest))
                {
                    Message("(no SMS retriever is waiting)");
                }

                break;
            case "finger" when rest is "ok" or "fail":
                if (!CrossFingerprint.Answer(rest == "ok"))
                {
                    Message("(no fingerprint request is waiting)");
                }

                break;
            case "online":
            case "offline":
                Network.Set(parts[0] == "online");
                break;
            // Only the window's lifecycle events are raised here, Deactivated and then Stopped, in
            // the order Android's pause and stop give them. The activity itself gets no callback.
            case "sleep":
                ((IWindow)Window).Deactivated();
                ((IWindow)Window).Stopped();
                break;
            // Resumed comes before Activated, matching MAUI on Android, where a restart raises
            // Resumed and the following resume raises Activated.
            case "resume":
                ((IWindow)Window).Resumed();
                ((IWindow)Window).Activated();
                break;
            case "screen":
                break;
            default:
                Message(Help);
                break;
        }
    }

    Target TargetAt(string number)
    {
        var targets = (shown ?? ScreenReader.Read(Window)).Targets;
        return int.TryParse(number, out var n) && n >= 1 && n <= targets.Count
            ? targets[n - 1]
            : throw new ArgumentException($"no line {number} on the screen");
    }

    void Tap(Target target)
    {
        if (target.Element is VisualElement { IsEnabled: false })
        {
            Message("(disabled)");
            return;
        }

        switch (target)
        {
            case { Kind: "span" }:
                foreach (var tap in ((Span)target.Item).GestureRecognizers.OfType<TapGestureRecognizer>())
                {
                    // No real touch reaches the recognizer. Its non-public SendTapped is called
                    // directly with a null position getter, so a handler asking for the tap
                    // position gets no point.
                    SendTapped.Invoke(tap, new object[] { target.Element, null });
                }

                return;
            case { Kind: "item", List: ListView list }:
                list.NotifyRowTapped(target.Group, target.Index, (Cell)target.Element);
                TapView(ScreenReader.ItemTap(target.Element));
                return;
            case { Kind: "item", List: SelectableItemsView list }:
                if (list.SelectionMode == SelectionMode.Multiple)
                {
                    if (!list.SelectedItems.Remove(target.Item))
                    {
                        list.SelectedItems.Add(target.Item);
                    }
                }
                else if (list.SelectionMode == SelectionMode.Single)
                {
                    list.SelectedItem = target.Item;
                }

                TapView(ScreenReader.ItemTap(target.Element));
                return;
            case { Kind: "item" }:
                TapView(ScreenReader.ItemTap(target.Element));
                return;
        }

        switch (target.Element)
        {
            case ToolbarItem item:
                ((IMenuItemController)item).Activate();
                break;
            case Button button:
                button.SendClicked();
                break;
            case ImageButton button:
                button.SendClicked();
                break;
            case Switch toggle:
                toggle.IsToggled = !toggle.IsToggled;
                break;
            case CheckBox check:
                check.IsChecked = !check.IsChecked;
                break;
            case RadioButton radio:
                radio.IsChecked = true;
                break;
            case View view when ScreenReader.HasTap(view):
                TapView(view);
                break;
            case InputView input:
                // A tapped field takes the focus (raising Focused again when it already had it).
                ((IView)input).IsFocused = false;
                ((IView)input).IsFocused = true;
                break;
            default:
                Message("(nothing happens: use type, pick or go for it)");
                break;
        }
    }

    static void TapView(View view)
    {
        foreach (var tap in view?.GestureRecognizers.OfType<TapGestureRecognizer>().ToList() ?? new())
        {
            SendTapped.Invoke(tap, new object[] { view, null });
        }
    }

    static void Type(Element element, string text)
    {
        switch (element)
        {
            case InputView input:
                input.Text = text;
                break;
            case DatePicker date:
                // A phone opens a date dialog. Here the typed text is parsed with the invariant
                // culture instead, and text that does not parse throws, which Execute prints as an
                // error line.
                date.Date = DateTime.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                break;
            case TimePicker time:
                time.Time = TimeSpan.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
                break;
            default:
                throw new ArgumentException("that is not a text field");
        }
    }

    static void Pick(Picker picker, string choice)
    {
        var items = picker.Items.Count > 0 ? picker.Items : picker.ItemsSource?.Cast<object>().Select(i => i?.ToString()).ToList() ?? new List<string>();
        var index = items.ToList().FindIndex(i => string.Equals(i, choice, StringComparison.OrdinalIgnoreCase));
        // A phone shows a list to choose from. Here the text is matched against the items ignoring
        // case and, failing that, read as a 1-based number. For example, "pick 4 2" selects index
        // 1 unless an item's text is itself "2".
        if (index < 0 && int.TryParse(choice, out var n) && n >= 1 && n <= items.Count)
        {
            index = n - 1;
        }

        picker.SelectedIndex = index >= 0 ? index : throw new ArgumentException($"no item \"{choice}\" in [{string.Join(" | ", items)}]");
    }

    /// <summary>The web page navigates to <paramref name="url"/> (as a link or a redirect inside it would).</summary>
    static void Go(WebView web, string url)
    {
        var controller = (IWebViewController)web;
        // Unlike a platform web view, no page is loaded. Navigated follows Navigating at once with
        // Success unless a handler set Cancel. web.Source is never changed, so both events carry
        // the old Source.
        var navigating = new WebNavigatingEventArgs(WebNavigationEvent.NewPage, web.Source, url);
        controller.SendNavigating(navigating);
        if (!navigating.Cancel)
        {
            controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, web.Source, url, WebNavigationResult.Success));
        }
    }

    /// <summary>Asks the user; the next input line is the answer.</summary>
    public Task<string> Ask(string text)
    {
        var answer = new TaskCompletionSource<string>();
        Pose(text, line =>
        {
            answer.SetResult(line);
            return true;
        });
        return answer.Task;
    }

    void Pose(string text, Func<string, bool> answer)
    {
        lock (questions)
        {
            questions.Add((text, answer));
        }
    }

    static string Join(string kind, string title, string message) =>
        string.Join(": ", new[] { kind, title, message }.Where(t => !string.IsNullOrEmpty(t)));

    static bool? YesNo(string line) => line.Trim().ToLowerInvariant() switch
    {
        "yes" or "y" or "ok" or "1" => true,
        "no" or "n" or "cancel" or "2" => false,
        _ => null,
    };

    internal Task<bool> Alert(Page page, AlertArguments alert) => Confirm(Join("alert", alert.Title, alert.Message), alert.Accept, alert.Cancel);

    /// <summary>A yes/no question (an alert with one button takes any answer as that button).</summary>
    Task<bool> Confirm(string text, string accept, string cancel)
    {
        var result = new TaskCompletionSource<bool>();
        Pose(text + (accept != null ? $" [yes: {accept}]" : "") + $" [no: {cancel}]", line =>
        {
            var yes = accept == null ? false
                : string.Equals(line, accept, StringComparison.OrdinalIgnoreCase) ? true
                : string.Equals(line, cancel, StringComparison.OrdinalIgnoreCase) ? false
                : YesNo(line);
            if (yes == null)
            {
                Message("answer yes or no");
                return false;
            }

            result.SetResult(yes.Value);
            return true;
        });
        return result.Task;
    }

    internal Task<string> ActionSheet(Page page, ActionSheetArguments sheet)
    {
        var result = new TaskCompletionSource<string>();
        var choices = (sheet.Buttons ?? Enumerable.Empty<string>()).Append(sheet.Destruction).Append(sheet.Cancel).Where(c => c != null).ToList();
        var text = Join("choose", sheet.Title, null) + ": " + string.Join(" ", choices.Select((c, i) => $"{i + 1}) {c}"));
        Pose(text, line =>
        {
            var index = choices.FindIndex(c => string.Equals(c, line, StringComparison.OrdinalIgnoreCase));
            if (index < 0 && int.TryParse(line, out var n) && n >= 1 && n <= choices.Count)
            {
                index = n - 1;
            }

            if (index < 0 && line != "cancel")
            {
                Message("answer with a choice or its number");
                return false;
            }

            // A line reading "cancel" that matches no listed choice yields sheet.Cancel, which is
            // null when the sheet has no cancel button.
            result.SetResult(index < 0 ? sheet.Cancel : choices[index]);
            return true;
        });
        return result.Task;
    }

    internal Task<string> Prompt(Page page, PromptArguments prompt)
    {
        var result = new TaskCompletionSource<string>();
        var text = Join("prompt", prompt.Title, prompt.Message)
            + (string.IsNullOrEmpty(prompt.Placeholder) ? "" : $" ({prompt.Placeholder})")
            + (string.IsNullOrEmpty(prompt.InitialValue) ? "" : $" [{prompt.InitialValue}]")
            + $" (type the text, or cancel)";
        Pose(text, line =>
        {
            // A line reading exactly "cancel" stands for the cancel button and gives null, as
            // MAUI's prompt does when cancelled. Any other line, including an empty one, is
            // returned as typed.
            result.SetResult(line == "cancel" ? null : line);
            return true;
        });
        return result.Task;
    }

    /// <summary>Android's named font sizes (MAUI's Android head registers the same service).</summary>
    sealed class NamedSizes : IFontNamedSizeService
    {
        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
        {
            NamedSize.Micro => 10,
            NamedSize.Small => 14,
            NamedSize.Medium => 17,
            NamedSize.Large => 22,
            NamedSize.Body => 16,
            NamedSize.Caption => 12,
            NamedSize.Header => 14,
            NamedSize.Subtitle => 16,
            NamedSize.Title => 24,
            _ => 14,
        };
    }

    /// <summary>The app's console: each line it writes becomes a message.</summary>
    sealed class LineWriter : TextWriter
    {
        readonly Action<string> line;
        readonly StringBuilder pending = new();

        public LineWriter(Action<string> line) => this.line = line;

        public override Encoding Encoding => Encoding.UTF8;

        public override void Write(char value)
        {
            lock (pending)
            {
                if (value == '\n')
                {
                    line(pending.ToString().TrimEnd('\r'));
                    pending.Clear();
                }
                else
                {
                    pending.Append(value);
                }
            }
        }
    }
}
