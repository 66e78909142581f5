// Stands in for the Android main (UI) thread and its Looper: one thread with a queue that runs all
// app code, MAUI's IDispatcher / IDispatcherProvider on it, and a SynchronizationContext so that
// awaits in app code come back to it as they do on the device. It also tells the front when the app
// has gone quiet (queue empty, no async-void handler or HTTP request still running).
using System.Collections.Concurrent;
using System.Diagnostics;
using Microsoft.Maui.Dispatching;

namespace StandIn.Host
{
    public sealed class UiThread : IDispatcher, IDispatcherProvider
    {
        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        readonly Thread thread;
        readonly UiContext context;
        readonly Stopwatch clock = Stopwatch.StartNew();
        long lastBusy;
        int running;
        int asyncVoid;
        int asyncVoidFloor;

        /// <summary>Called with each exception that escapes app code on this thread.</summary>
        public Action<Exception> Unhandled { get; set; }

        public UiThread()
        {
            context = new UiContext(this);
            thread = new Thread(Loop) { Name = "UI", IsBackground = true };
            thread.Start();
        }

        public bool IsUiThread => Thread.CurrentThread == thread;

        public bool IsDispatchRequired => !IsUiThread;

        public bool Dispatch(Action action)
        {
            if (queue.IsAddingCompleted)
            {
                return false;
            }
            Touch();
            queue.Add(action);
            return true;
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Task.Delay(delay).ContinueWith(_ => Dispatch(action));
            return true;
        }

        public IDispatcherTimer CreateTimer() => new UiTimer(this);

        /// <summary>One UI thread for the whole process, whichever thread asks.</summary>
        public IDispatcher GetForCurrentThread() => this;

        /// <summary>Runs a function on the UI thread and waits for its result.</summary>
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

        public void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>
        /// Waits until the app is quiet: the queue has been empty for quietMs, no HTTP request is in
        /// flight and no async-void handler is still running (unless it waits for the user, who must
        /// answer something shown first); at most cap. When the queue is quiet, onQuiet runs on this
        /// thread and may start more work (true). Async-void handlers that outlive a cap (endless
        /// loops) are not waited for again.
        /// </summary>
        public void WaitIdle(int quietMs, TimeSpan cap, Func<bool> onQuiet, Func<bool> waitingForUser)
        {
            var end = clock.Elapsed + cap;
            while (clock.Elapsed < end)
            {
                Thread.Sleep(25);
                var voids = Volatile.Read(ref asyncVoid);
                if (voids < asyncVoidFloor)
                {
                    asyncVoidFloor = voids;
                }
                var quiet = queue.Count == 0 && Volatile.Read(ref running) == 0
                    && clock.ElapsedMilliseconds - Interlocked.Read(ref lastBusy) >= quietMs;
                if (!quiet)
                {
                    continue;
                }
                if (onQuiet != null && Invoke(onQuiet))
                {
                    Touch();
                    continue;
                }
                if (HttpWatch.InFlight == 0 && (voids <= asyncVoidFloor || waitingForUser()))
                {
                    return;
                }
            }
            asyncVoidFloor = Math.Max(asyncVoidFloor, Volatile.Read(ref asyncVoid));
        }

        public void Stop() => queue.CompleteAdding();

        void Touch() => Interlocked.Exchange(ref lastBusy, clock.ElapsedMilliseconds);

        void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(context);
            foreach (var action in queue.GetConsumingEnumerable())
            {
                Interlocked.Exchange(ref running, 1);
                try
                {
                    action();
                }
                catch (Exception ex)
                {
                    Unhandled?.Invoke(ex);
                }
                finally
                {
                    Touch();
                    Interlocked.Exchange(ref running, 0);
                }
            }
        }

        sealed class UiContext : SynchronizationContext
        {
            readonly UiThread ui;

            public UiContext(UiThread ui)
            {
                this.ui = ui;
            }

            public override void Post(SendOrPostCallback d, object state) => ui.Dispatch(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => ui.Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;

            // async void methods started on the UI thread count as work until they finish.
            public override void OperationStarted()
            {
                Interlocked.Increment(ref ui.asyncVoid);
                ui.Touch();
            }

            public override void OperationCompleted()
            {
                Interlocked.Decrement(ref ui.asyncVoid);
                ui.Touch();
            }
        }

        sealed class UiTimer : IDispatcherTimer
        {
            readonly UiThread ui;
            Timer timer;

            public UiTimer(UiThread ui)
            {
                this.ui = ui;
            }

            public TimeSpan Interval { get; set; }

            public bool IsRepeating { get; set; } = true;

            public bool IsRunning => timer != null;

            public event EventHandler Tick;

            public void Start()
            {
                Stop();
                var period = IsRepeating ? Interval : Timeout.InfiniteTimeSpan;
                timer = new Timer(_ => ui.Dispatch(() =>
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
                }), null, Interval, period);
            }

            public void Stop()
            {
                timer?.Dispose();
                timer = null;
            }
        }
    }

    /// <summary>Counts the HTTP requests in flight, through HttpClient's diagnostic events.</summary>
    public static class HttpWatch
    {
        static int inFlight;
        static int started;

        public static int InFlight => Volatile.Read(ref inFlight);

        public static void Start()
        {
            if (Interlocked.Exchange(ref started, 1) == 1)
            {
                return;
            }
            DiagnosticListener.AllListeners.Subscribe(new Observer<DiagnosticListener>(listener =>
            {
                if (listener.Name == "HttpHandlerDiagnosticListener")
                {
                    listener.Subscribe(new Observer<KeyValuePair<string, object>>(e =>
                    {
                        if (e.Key == "System.Net.Http.HttpRequestOut.Start")
                        {
                            Interlocked.Increment(ref inFlight);
                        }
                        else if (e.Key == "System.Net.Http.HttpRequestOut.Stop")
                        {
                            Interlocked.Decrement(ref inFlight);
                        }
                    }), (name, _, _) => name.StartsWith("System.Net.Http.HttpRequestOut", StringComparison.Ordinal));
                }
            }));
        }

        sealed class Observer<T> : IObserver<T>
        {
            readonly Action<T> next;

            public Observer(Action<T> next)
            {
                this.next = next;
            }

            public void OnCompleted()
            {
            }

            public void OnError(Exception error)
            {
            }

            public void OnNext(T value) => next(value);
        }
    }
}
