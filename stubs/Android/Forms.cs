// Stand-in for Xamarin.Forms.Platform.Android's Forms.Init and the device's main thread: headless
// platform services for Xamarin.Forms (Device, DependencyService, Application) on one main loop.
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
using Xamarin.Forms.Internals;

namespace Android.OS
{
    /// <summary>The device's main (UI) thread: one thread draining a queue, with its SynchronizationContext.</summary>
    public static class MainThread
    {
        static readonly BlockingCollection<Action> s_queue = new BlockingCollection<Action>();
        static Thread s_thread;
        static int s_busy;

        /// <summary>Exceptions that escaped work run on the main thread (Android would crash with them).</summary>
        public static List<Exception> Errors { get; } = new List<Exception>();

        public static bool IsMainThread => Thread.CurrentThread == s_thread;

        internal static void Start()
        {
            lock (s_queue)
            {
                if (s_thread != null)
                    return;
                s_thread = new Thread(Loop) { IsBackground = true, Name = "main" };
                s_thread.Start();
            }
        }

        static void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(new MainSynchronizationContext());
            foreach (var action in s_queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref s_busy);
                try { action(); }
                catch (Exception e)
                {
                    lock (Errors) Errors.Add(e);
                    Console.Error.WriteLine("main thread: " + e);
                }
                finally { Interlocked.Decrement(ref s_busy); }
            }
        }

        public static void Post(Action action)
        {
            Start();
            s_queue.Add(action);
        }

        public static void Invoke(Action action) => Invoke<object>(() => { action(); return null; });

        /// <summary>Runs on the main thread and waits for the result (inline when already there).</summary>
        public static T Invoke<T>(Func<T> func)
        {
            if (IsMainThread)
                return func();
            var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Post(() =>
            {
                try { done.SetResult(func()); }
                catch (Exception e) { done.SetException(e); }
            });
            return done.Task.GetAwaiter().GetResult();
        }

        /// <summary>Waits until the queue is drained and nothing runs.</summary>
        public static void WaitIdle(TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            int quiet = 0;
            while (quiet < 3 && DateTime.UtcNow < end)
            {
                Thread.Sleep(5);
                quiet = s_queue.Count == 0 && Volatile.Read(ref s_busy) == 0 ? quiet + 1 : 0;
            }
        }

        /// <summary>Waits until the condition, evaluated on the main thread, holds; false on timeout.</summary>
        public static bool RunUntil(Func<bool> condition, TimeSpan? timeout = null)
        {
            var end = DateTime.UtcNow + (timeout ?? TimeSpan.FromSeconds(10));
            while (!Invoke(condition))
            {
                if (DateTime.UtcNow > end)
                    return false;
                Thread.Sleep(10);
            }
            return true;
        }

        class MainSynchronizationContext : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) => MainThread.Post(() => d(state));

            public override void Send(SendOrPostCallback d, object state) => Invoke(() => d(state));

            public override SynchronizationContext CreateCopy() => this;
        }
    }
}

namespace Xamarin.Forms
{
    using Android.OS;

    public static class Forms
    {
        public static Android.Content.Context Context { get; private set; }

        public static bool IsInitialized { get; private set; }

        /// <summary>Installs the platform services; a second call keeps the same main loop.</summary>
        public static void Init(Android.Content.Context activity, Bundle bundle)
        {
            MainThread.Start();
            if (activity != null)
                Context = activity;
            if (IsInitialized)
                return;
            IsInitialized = true;
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
        }

        class ResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// These are fixed screen sizes and scale, where Android takes them from the device's
            /// display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);
            public override Size ScaledScreenSize => new Size(360, 640);
            public override double ScalingFactor => 3;
        }

        class AndroidTicker : Ticker
        {
            bool _enabled;

            protected override void EnableTimer()
            {
                _enabled = true;
                Device.StartTimer(TimeSpan.FromMilliseconds(16), () => { if (_enabled) SendSignals(); return _enabled; });
            }

            protected override void DisableTimer() => _enabled = false;
        }

        class AndroidPlatformServices : IPlatformServices
        {
            static readonly HttpClient s_http = new HttpClient();

            public bool IsInvokeRequired => !MainThread.IsMainThread;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// Always Light here, where Android reports the system's night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => MainThread.Post(action);

            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) =>
                string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Header: return 14;
                    case NamedSize.Medium: return 17;
                    case NamedSize.Large: return 22;
                    case NamedSize.Title: return 24;
                    case NamedSize.Caption: return 12;
                    default: return 16;
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) =>
                await s_http.GetStreamAsync(uri, cancellationToken);

            /// <summary>
            /// Throws here, where Android returns the app's isolated storage.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            /// <summary>Android would hand the uri to another app; the device records it.</summary>
            public void OpenUriAction(Uri uri) => Xamarin.Forms.Platform.Android.Platform.OpenedUris.Add(uri);

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Task.Delay(interval).ContinueWith(_ => MainThread.Post(() =>
                {
                    if (callback())
                        StartTimer(interval, callback);
                }));
            }

            public void QuitApplication() => Android.OS.Process.KillProcess(Android.OS.Process.MyPid());

            /// <summary>
            /// Always 0 by 0 here, where Android measures the view's native control.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) =>
                new SizeRequest(new Size(0, 0));
        }
    }
}
