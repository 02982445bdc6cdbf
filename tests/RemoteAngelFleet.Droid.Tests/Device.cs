extern alias fleet;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using DorteTia.Mobile.Application;
using DorteTia.Mobile.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCaseOrderer("RemoteAngelFleet.Droid.Tests.ByName", "RemoteAngelFleet.Droid.Tests")]

namespace RemoteAngelFleet.Droid.Tests
{
    /// <summary>Runs a class's tests in the order of their names (the app's state carries over).</summary>
    public class ByName : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase =>
            testCases.OrderBy(t => t.TestMethod.Method.Name, StringComparer.Ordinal);
    }

    /// <summary>
    /// The device with the app installed: the fleet server on a free 127.0.0.1 port, HOME in a temp
    /// folder, and the app started once through the launcher, as Android starts it.
    /// </summary>
    public static class Phone
    {
        static readonly object s_lock = new object();
        static bool s_started;

        public static string Home { get; private set; }
        public static string ServerUrl { get; private set; }
        public static string Database => new ConnectionString_Droid().GetConnectionString();

        public static void Start()
        {
            lock (s_lock)
            {
                if (s_started)
                    return;
                s_started = true;
                Home = Directory.CreateTempSubdirectory("raf-home").FullName;
                Environment.SetEnvironmentVariable("HOME", Home);
                var server = fleet::FleetServer.FleetServerHost.StartAsync("http://127.0.0.1:0").GetAwaiter().GetResult();
                ServerUrl = server.Urls.First();
                Environment.SetEnvironmentVariable("REMOTEANGEL_BASEADDRESS", ServerUrl + "/");
                Launch();
            }
        }

        /// <summary>Starts the app's launcher activity and waits for its first page.</summary>
        public static void Launch()
        {
            Android.App.Launcher.Start();
            Assert.True(MainThread.RunUntil(() => Screen is Views.LoginPage || Screen is Views.HomePage, TimeSpan.FromSeconds(20)), "no page shown");
        }

        public static Page Screen => Platform.CurrentPage;

        public static void WaitFor(Func<bool> condition, string what, int seconds = 15) =>
            Assert.True(MainThread.RunUntil(condition, TimeSpan.FromSeconds(seconds)), "timed out waiting for " + what + " on " + Screen?.GetType().Name + "; app errors: " + string.Join(" | ", MainThread.Errors.Select(e => e.GetBaseException().Message)));

        /// <summary>Waits until the condition holds and still holds half a second later: the app reloads its lists on its own.</summary>
        public static void WaitSteady(Func<bool> condition, string what)
        {
            do
            {
                WaitFor(condition, what);
                System.Threading.Thread.Sleep(500);
            }
            while (!MainThread.Invoke(condition));
        }

        public static T WaitForScreen<T>(string what = null) where T : Page
        {
            WaitFor(() => Screen is T, what ?? typeof(T).Name);
            MainThread.WaitIdle();
            return (T)Screen;
        }

        public static IEnumerable<T> Find<T>(Element root) where T : Element =>
            MainThread.Invoke(() => Descendants(root).OfType<T>().ToList());

        static IEnumerable<Element> Descendants(Element element)
        {
            yield return element;
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var d in Descendants(child))
                    yield return d;
        }

        public static TRenderer RendererOf<TRenderer>(VisualElement element) => (TRenderer)MainThread.Invoke(() => Platform.GetRenderer(element));

        /// <summary>The Android web view of the page on screen, once its page has loaded.</summary>
        public static Android.Webkit.WebView Browser(string page)
        {
            Android.Webkit.WebView browser = null;
            WaitFor(() => Screen != null && (browser = Find<ExtendedWebView>(Screen).Select(v => RendererOf<ExtendedWebViewRenderer>(v)?.Control).FirstOrDefault()) != null
                && browser.Url != null && browser.Url.EndsWith(page) && browser.Html != null, page);
            MainThread.WaitIdle();
            return browser;
        }

        /// <summary>The page calls Xamarin.call(name, JSON.stringify(value)).</summary>
        public static void PageCalls(Android.Webkit.WebView browser, string name, string json)
        {
            browser.CallJavascriptInterface(ExtendedWebViewRenderer.BridgeName, "call", name, json);
            MainThread.WaitIdle();
        }

        public static string Script(Android.Webkit.WebView browser, string function) =>
            MainThread.Invoke(() => browser.Scripts.LastOrDefault(s => s.StartsWith(function + "(")));
    }
}
