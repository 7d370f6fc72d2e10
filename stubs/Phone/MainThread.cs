// Part of the stand-in for the phone (see Phone.cs): the phone's main thread and its platform
// services. Everything the app posts to the main thread, timers, animation frames and the
// continuations of its awaits, goes into one queue that the thread running the phone's commands
// drains. Time is the phone's own: timers and animations move only when a command lets time pass.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace Phone
{
    public class MainThread : SynchronizationContext, IPlatformServices, ISystemResourcesProvider
    {
        static readonly HttpClient _http = new HttpClient();
        static readonly FieldInfo _tickerTimeouts = typeof(Ticker).GetField("_timeouts", BindingFlags.Instance | BindingFlags.NonPublic);

        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        readonly List<(long Due, TimeSpan Interval, Func<bool> Callback)> _timers = new List<(long, TimeSpan, Func<bool>)>();
        readonly FrameTicker _ticker = new FrameTicker();
        int _thread;
        int _operations;
        long _now;

        /// <summary>Called on the main thread, after each piece of work it runs.</summary>
        public Action AfterWork;
        public Action<Exception> Crashed;
        /// <summary>How many alerts wait for the user's answer.</summary>
        public Func<int> OpenAlerts;

        /// <summary>
        /// Makes the calling thread the main thread while the work runs, and then until the app
        /// is idle again.
        /// </summary>
        public void Do(Action work)
        {
            var previous = Current;
            _thread = Environment.CurrentManagedThreadId;
            SetSynchronizationContext(this);
            Ticker.SetDefault(_ticker);
            try
            {
                work();
                Settle();
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        public override void Post(SendOrPostCallback d, object state) => _queue.Add(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (!IsInvokeRequired) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                _queue.Add(() => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }

        public override void OperationStarted() => Interlocked.Increment(ref _operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref _operations);
        public override SynchronizationContext CreateCopy() => this;

        void Run(Action action)
        {
            try { action(); }
            catch (Exception e) { Crashed?.Invoke(e); }
            AfterWork?.Invoke();
        }

        /// <summary>
        /// Runs the queue until the app is idle: nothing queued, and every async operation still
        /// open waits for the user (an open alert) or for time to pass (a running animation).
        /// </summary>
        void Settle()
        {
            var deadline = DateTime.UtcNow.AddSeconds(30);
            while (true)
            {
                while (_queue.TryTake(out var action)) Run(action);
                var waiting = OpenAlerts() + ((System.Collections.IList)_tickerTimeouts.GetValue(_ticker)).Count;
                if (Volatile.Read(ref _operations) <= waiting || DateTime.UtcNow > deadline) return;
                if (_queue.TryTake(out var next, 50)) Run(next);
            }
        }

        /// <summary>Lets the phone's clock move on, a frame at a time.</summary>
        public void Pass(TimeSpan time)
        {
            const int frame = 16;
            for (long end = _now + (long)time.TotalMilliseconds; _now < end;)
            {
                var step = (int)Math.Min(frame, end - _now);
                _now += step;
                if (_ticker.Enabled) Run(() => _ticker.Tick(step));
                foreach (var timer in _timers.Where(t => t.Due <= _now).ToList())
                {
                    _timers.Remove(timer);
                    Run(() =>
                    {
                        if (timer.Callback()) _timers.Add((_now + (long)timer.Interval.TotalMilliseconds, timer.Interval, timer.Callback));
                    });
                }
                Settle();
            }
        }

        class FrameTicker : Ticker
        {
            public bool Enabled;
            protected override void EnableTimer() => Enabled = true;
            protected override void DisableTimer() => Enabled = false;
            public void Tick(int milliseconds) => SendSignals(milliseconds);
        }

        // IPlatformServices: what a phone's Forms.Init hands to Xamarin.Forms.
        public bool IsInvokeRequired => Environment.CurrentManagedThreadId != _thread;
        public OSAppTheme RequestedTheme => OSAppTheme.Light;
        public string RuntimePlatform => Device.Android;
        public void BeginInvokeOnMainThread(Action action) => _queue.Add(action);
        public Ticker CreateTicker() => _ticker;
        public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

        public string GetHash(string input)
        {
            using (var md5 = MD5.Create())
                return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
        }

        public string GetMD5Hash(string input) => GetHash(input);

        public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
        {
            switch (size)
            {
                case NamedSize.Micro: return 10;
                case NamedSize.Small: return 14;
                case NamedSize.Large: return 22;
                default: return 17;
            }
        }

        public Color GetNamedColor(string name) => Color.Default;
        public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => _http.GetStreamAsync(uri);
        public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException("This phone keeps no isolated storage.");
        public void OpenUriAction(Uri uri) => Console.WriteLine($"[opens {uri}]");

        public void StartTimer(TimeSpan interval, Func<bool> callback)
        {
            _queue.Add(() => _timers.Add((_now + (long)interval.TotalMilliseconds, interval, callback)));
        }

        public void QuitApplication() => Console.WriteLine("[app quits]");
        public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest(Size.Zero);

        public IResourceDictionary GetSystemResources() => new ResourceDictionary();
    }
}
