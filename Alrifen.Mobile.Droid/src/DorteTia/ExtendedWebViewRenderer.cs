using System;
using System.ComponentModel;
using System.Net;
using Android.Webkit;
using DorteTia.Mobile.Application;
using DorteTia.Mobile.Droid;
using Java.Interop;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using XLabs;
using WebView = Android.Webkit.WebView;

[assembly: ExportRenderer(typeof(ExtendedWebView), typeof(ExtendedWebViewRenderer))]
namespace DorteTia.Mobile.Droid
{
    /// <summary>
    /// Shows an ExtendedWebView in an Android WebView: loads its Uri or Source, lets the page call
    /// the registered callbacks through the "Xamarin" bridge (Xamarin.call(name, json)), runs the
    /// scripts the view sends, and reports each finished page with its cookies.
    /// </summary>
    public class ExtendedWebViewRenderer : ViewRenderer<ExtendedWebView, WebView>
    {
        public const string BridgeName = "Xamarin";

        /// <summary>
        /// Set at the start of Dispose. Callbacks already posted to the main thread check it and do
        /// nothing.
        /// </summary>
        private bool _disposed;

        protected override void OnElementChanged(ElementChangedEventArgs<ExtendedWebView> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.JavaScriptLoadRequested -= OnJavaScriptLoadRequested;
            }
            if (e.NewElement == null)
            {
                return;
            }
            // The native WebView is built once and kept when the element is swapped.
            if (Control == null)
            {
                var webView = new WebView(Context);
                webView.Settings.JavaScriptEnabled = true;
                webView.Settings.DomStorageEnabled = true;
                webView.SetWebViewClient(new Client(this));
                webView.AddJavascriptInterface(new Bridge(this), BridgeName);
                SetNativeControl(webView);
            }
            e.NewElement.JavaScriptLoadRequested += OnJavaScriptLoadRequested;
            Load();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == ExtendedWebView.UriProperty.PropertyName || e.PropertyName == ExtendedWebView.SourceProperty.PropertyName)
            {
                Load();
            }
        }

        protected override void Dispose(bool disposing)
        {
            _disposed = true;
            if (disposing && Element != null)
            {
                Element.JavaScriptLoadRequested -= OnJavaScriptLoadRequested;
            }
            base.Dispose(disposing);
        }

        private void Load()
        {
            // A Uri wins over Source. With neither set, nothing is loaded.
            if (Element.Uri != null)
            {
                LoadUrl(Element.Uri.AbsoluteUri);
            }
            else if (Element.Source is HtmlWebViewSource html)
            {
                // The base URL lets relative links in the HTML resolve against it.
                Control.LoadDataWithBaseURL(html.BaseUrl, html.Html, "text/html", "UTF-8", null);
            }
            else if (Element.Source is UrlWebViewSource url)
            {
                LoadUrl(url.Url);
            }
        }

        private void LoadUrl(string url)
        {
            // The session the app holds (UserInfo.CookieContainer) goes along with the page request.
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && uri.Scheme.StartsWith("http"))
            {
                // Reached for both http and https, since both start with "http".
                foreach (Cookie cookie in UserInfo.CookieContainer.GetCookies(uri))
                {
                    CookieManager.Instance.SetCookie(url, cookie.ToString());
                }
            }
            Control.LoadUrl(url);
        }

        private void OnJavaScriptLoadRequested(object sender, EventArgs<string> e)
        {
            // Control may be gone by the time the posted action runs, hence the null check.
            Device.BeginInvokeOnMainThread(() => Control?.EvaluateJavascript(e.Value, null));
        }

        private static CookieCollection GetCookies(string url)
        {
            var cookies = new CookieCollection();
            var header = CookieManager.Instance.GetCookie(url);
            if (header == null || !Uri.TryCreate(url, UriKind.Absolute, out var uri))
            {
                return cookies;
            }
            // The header reads "a=b; c=d". Splitting on the first "=" only keeps values that
            // contain "=", and a pair without one gets an empty value.
            foreach (var pair in header.Split(';'))
            {
                var parts = pair.Split(new[] { '=' }, 2);
                // The header carries no attributes, so each cookie gets path "/" and the page's
                // host.
                var cookie = new Cookie(parts[0].Trim(), parts.Length > 1 ? parts[1].Trim() : "", "/", uri.Host);
                cookies.Add(cookie);
                // The cookies are also copied into the app's container, so later app requests
                // carry the page's session.
                UserInfo.CookieContainer.Add(cookie);
            }
            return cookies;
        }

        private class Client : WebViewClient
        {
            private readonly ExtendedWebViewRenderer _renderer;
            private string _failedUrl;

            public Client(ExtendedWebViewRenderer renderer)
            {
                _renderer = renderer;
            }

            public override void OnPageStarted(WebView view, string url, Android.Graphics.Drawables.Drawable favicon)
            {
                // A new navigation forgets the last failure.
                _failedUrl = null;
                if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
                {
                    _renderer.Element?.OnNavigating(uri);
                }
            }

            public override void OnReceivedError(WebView view, ClientError errorCode, string description, string failingUrl)
            {
                // Android still calls OnPageFinished for a failed load; keeping this URL lets that
                // call be skipped.
                _failedUrl = failingUrl;
                Console.Error.WriteLine("[webview] " + description + ": " + failingUrl);
            }

            public override void OnPageFinished(WebView view, string url)
            {
                var element = _renderer.Element;
                if (element == null || _renderer._disposed || url == _failedUrl)
                {
                    return;
                }
                element.OnLoadFinished(element, EventArgs.Empty);
                element.OnNavigated(new CookieNavigatedEventArgs { Url = url, Cookies = GetCookies(url), NavigationMode = CookieNavigationMode.New });
            }
        }

        /// <summary>
        /// The page's Xamarin.call(name, json): Android calls it on its bridge thread, so the
        /// callback is run on the main thread.
        /// </summary>
        private class Bridge : Java.Lang.Object
        {
            private readonly ExtendedWebViewRenderer _renderer;

            public Bridge(ExtendedWebViewRenderer renderer)
            {
                _renderer = renderer;
            }

            [JavascriptInterface]
            [Export("call")]
            public void Call(string name, string json)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!_renderer._disposed && _renderer.Element != null && _renderer.Element.TryGetAction(name, out var action))
                    {
                        action(json);
                    }
                });
            }
        }
    }
}
