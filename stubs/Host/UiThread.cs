// Stands in for the phone's UI thread (its Looper): one thread that runs one queue. It is the
// SynchronizationContext of that thread (so awaits come back to it), MAUI's IDispatcher and
// IDispatcherProvider (the dispatcher of that thread; other threads have none, as on Android), and
// it knows when the app has settled: nothing queued for a quiet while, no async void work of the app
// still running, and no HTTP request of the app in flight.
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace Achievo.Host;

public sealed class UiThread : SynchronizationContext, IDispatcher, IDispatcherProvider
{
    readonly BlockingCollection<Action> queue = new();
    readonly Stopwatch clock = Stopwatch.StartNew();
    readonly HttpWatch http = new();
    readonly Thread thread;
    long lastWork;
    int busy;
    int asyncVoid;

    public UiThread(Action<Exception> unhandled)
    {
        Unhandled = unhandled;
        DiagnosticListener.AllListeners.Subscribe(http);
        thread = new Thread(Run) { Name = "UI", IsBackground = true };
        thread.Start();
    }

    /// <summary>Where an exception that escapes the app's UI work goes (the phone would crash).</summary>
    public Action<Exception> Unhandled { get; }

    /// <summary>Runs after each piece of UI work (the host attaches new pages there).</summary>
    public Action AfterWork { get; set; }

    public bool IsUiThread => Thread.CurrentThread == thread;

    public bool IsDispatchRequired => !IsUiThread;

    /// <summary>Queue work for the UI thread.</summary>
    public override void Post(SendOrPostCallback d, object state) => queue.Add(() => d(state));

    public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

    public override SynchronizationContext CreateCopy() => this;

    // async void methods started on the UI thread count as work still running.
    public override void OperationStarted() => Interlocked.Increment(ref asyncVoid);

    public override void OperationCompleted() => Interlocked.Decrement(ref asyncVoid);

    public bool Dispatch(Action action)
    {
        queue.Add(action);
        return true;
    }

    public bool DispatchDelayed(TimeSpan delay, Action action)
    {
        Timer timer = null;
        timer = new Timer(_ =>
        {
            timer.Dispose();
            Dispatch(action);
        });
        timer.Change(delay, Timeout.InfiniteTimeSpan);
        return true;
    }

    public IDispatcherTimer CreateTimer() => new UiTimer(this);

    public IDispatcher GetForCurrentThread() => IsUiThread ? this : null;

    /// <summary>Runs <paramref name="func"/> on the UI thread and waits for it.</summary>
    public T Invoke<T>(Func<T> func)
    {
        if (IsUiThread)
        {
            return func();
        }

        var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
        Dispatch(() =>
        {
            try
            {
                done.SetResult(func());
            }
            catch (Exception ex)
            {
                done.SetException(ex);
            }
        });
        return done.Task.GetAwaiter().GetResult();
    }

    public void Invoke(Action action) => Invoke(() =>
    {
        action();
        return 0;
    });

    /// <summary>
    /// Waits until the app has settled: <paramref name="quiet"/> without UI work, with no async void
    /// work running (unless <paramref name="waitingForUser"/> says it waits for the user) and no
    /// HTTP request in flight. Returns false when <paramref name="timeout"/> passed first.
    /// </summary>
    public bool WaitUntilIdle(TimeSpan quiet, TimeSpan timeout, Func<bool> waitingForUser)
    {
        var end = clock.Elapsed + timeout;
        while (clock.Elapsed < end)
        {
            var settled = queue.Count == 0
                && Volatile.Read(ref busy) == 0
                && clock.ElapsedTicks - Interlocked.Read(ref lastWork) >= quiet.TotalSeconds * Stopwatch.Frequency
                && Volatile.Read(ref http.InFlight) == 0
                && (Volatile.Read(ref asyncVoid) <= 0 || waitingForUser());
            if (settled)
            {
                return true;
            }

            Thread.Sleep(20);
        }

        return false;
    }

    void Run()
    {
        SetSynchronizationContext(this);
        foreach (var work in queue.GetConsumingEnumerable())
        {
            Volatile.Write(ref busy, 1);
            try
            {
                work();
                AfterWork?.Invoke();
            }
            catch (Exception ex)
            {
                Unhandled(ex);
            }
            finally
            {
                Interlocked.Exchange(ref lastWork, clock.ElapsedTicks);
                Volatile.Write(ref busy, 0);
            }
        }
    }

    /// <summary>A dispatcher timer: its ticks are UI work.</summary>
    sealed class UiTimer : IDispatcherTimer
    {
        readonly UiThread ui;
        Timer timer;

        public UiTimer(UiThread ui) => this.ui = ui;

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => timer != null;

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            timer = new Timer(_ => ui.Dispatch(OnTick), null, Interval, IsRepeating ? Interval : Timeout.InfiniteTimeSpan);
        }

        public void Stop()
        {
            timer?.Dispose();
            timer = null;
        }

        void OnTick()
        {
            if (timer == null)
            {
                return;
            }

            if (!IsRepeating)
            {
                Stop();
            }

            Tick?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>Counts the HttpClient requests in flight (HttpClient's own diagnostic events).</summary>
    sealed class HttpWatch : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        public int InFlight;

        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        public void OnNext(KeyValuePair<string, object> e)
        {
            if (e.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref InFlight);
            }
            else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref InFlight);
            }
        }

        public void OnCompleted()
        {
        }

        public void OnError(Exception error)
        {
        }
    }
}
