// Stand-in for Mono.Android's Android.Webkit: the web view reads file:///android_asset/ from the app's
// Assets folder, reports the page finished (or the error), keeps the scripts it is asked to run and the
// JavaScript interface objects; it runs no JavaScript. A page's call to an interface is delivered with
// CallJavascriptInterface (on a background thread, as Android's JavaBridge does). CookieManager is the
// device's cookie store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using Android.Content;
using Android.OS;

namespace Android.Webkit
{
    [AttributeUsage(AttributeTargets.Method)]
    public sealed class JavascriptInterfaceAttribute : Attribute
    {
    }

    public enum ClientError { Unknown = -1, BadUrl = -12, FileNotFound = -14 }

    public interface IValueCallback
    {
        void OnReceiveValue(Java.Lang.Object value);
    }

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual void OnPageStarted(WebView view, string url, Android.Graphics.Drawables.Drawable favicon) { }

        public virtual void OnPageFinished(WebView view, string url) { }

        public virtual void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl) { }
    }

    public class WebView : Android.Views.ViewGroup
    {
        public const string AssetPrefix = "file:///android_asset/";
        WebViewClient _client = new WebViewClient();

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }

        /// <summary>The document loaded (null when it could not be read).</summary>
        public string Html { get; private set; }

        /// <summary>The scripts the page was asked to run, in order.</summary>
        public List<string> Scripts { get; } = new List<string>();
        public Dictionary<string, Java.Lang.Object> JavascriptInterfaces { get; } = new Dictionary<string, Java.Lang.Object>();

        public void SetWebViewClient(WebViewClient client) => _client = client ?? new WebViewClient();

        public void AddJavascriptInterface(Java.Lang.Object obj, string name) => JavascriptInterfaces[name] = obj;

        public void LoadUrl(string url)
        {
            MainThread.Post(() =>
            {
                Url = url;
                Html = null;
                Scripts.Clear();
                _client.OnPageStarted(this, url, null);
                if (url.StartsWith(AssetPrefix, StringComparison.Ordinal))
                {
                    var path = Path.Combine(AppContext.BaseDirectory, "Assets", Uri.UnescapeDataString(url.Substring(AssetPrefix.Length)));
                    if (File.Exists(path))
                        Html = File.ReadAllText(path);
                    else
                        _client.OnReceivedError(this, ClientError.FileNotFound, "net::ERR_FILE_NOT_FOUND", url);
                }
                else
                {
                    // Any URL outside the asset prefix is reported as an error in this stub,
                    // unlike Android's WebView, which loads http and https pages from the network.
                    _client.OnReceivedError(this, ClientError.BadUrl, "net::ERR_NAME_NOT_RESOLVED", url);
                }
                _client.OnPageFinished(this, url);
            });
        }

        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
        {
            MainThread.Post(() =>
            {
                Url = baseUrl ?? "about:blank";
                Html = data;
                Scripts.Clear();
                _client.OnPageStarted(this, Url, null);
                _client.OnPageFinished(this, Url);
            });
        }

        public void EvaluateJavascript(string script, IValueCallback resultCallback)
        {
            MainThread.Post(() =>
            {
                // This stub only records the script and always hands the callback null, unlike
                // Android's WebView, which runs the script in the page and passes back its result.
                Scripts.Add(script);
                resultCallback?.OnReceiveValue(null);
            });
        }

        /// <summary>The page calls name.method(args): Android runs it on its JavaBridge thread.</summary>
        public void CallJavascriptInterface(string name, string method, params object[] args)
        {
            var target = JavascriptInterfaces[name];
            var info = target.GetType().GetMethods().Single(m => m.GetCustomAttribute<JavascriptInterfaceAttribute>() != null
                && (m.GetCustomAttribute<Java.Interop.ExportAttribute>()?.Name ?? m.Name) == method);
            Task.Run(() => info.Invoke(target, args)).GetAwaiter().GetResult();
        }
    }

    public sealed class CookieManager : Java.Lang.Object
    {
        readonly CookieContainer _cookies = new CookieContainer();

        public static CookieManager Instance { get; } = new CookieManager();

        public void SetCookie(string url, string value)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http"))
                _cookies.SetCookies(uri, value);
        }

        /// <summary>"name=value; name2=value2" for the url, or null.</summary>
        public string GetCookie(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri) || !uri.Scheme.StartsWith("http"))
                return null;
            var header = _cookies.GetCookieHeader(uri);
            return header.Length == 0 ? null : header;
        }
    }
}
