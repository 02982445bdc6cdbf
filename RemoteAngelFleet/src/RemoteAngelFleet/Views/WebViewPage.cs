/*
 * Base page for web content: it hosts one ExtendedWebView with a gray busy spinner laid over it.
 * The WebView property stays locked until the page first appears; the appearing handler then
 * registers three JavaScript callbacks and calls the subclass's OnInitializeWebViewAsync once.
 * Through these callbacks, scripts can open URLs in the device browser and show or hide the
 * spinner, and the page content is disabled while the spinner is visible. While the page is on
 * screen, its web view is also published through App.WebView.
 */
using System;
using System.Linq;
using DorteTia.Mobile;
using DorteTia.Mobile.Application;
using Xamarin.Forms;
using XLabs.Forms.Controls;

namespace RemoteAngelFleet.Views
{
    public abstract class WebViewPage : ContentPage
    {
        private ExtendedWebView _webView;
        private ActivityIndicator _busyIndicator;
        /// <summary>
        /// Set on first appearance and never cleared afterwards; it gates both the WebView getter
        /// and the one-time initialisation.
        /// </summary>
        private bool _canUseWebView;
        protected abstract void OnInitializeWebViewAsync(ExtendedWebView webView);

        protected AbsoluteLayout Layout { get; private set; }
        protected ExtendedWebView WebView 
        { 
            get 
            {
                // Stops subclasses from touching the view, for example in their constructor,
                // before the callbacks are registered.
                if (!_canUseWebView)
                {
                    throw new Exception("Sequence error. Use Webview property in OnInitialize method.");
                }
                return _webView;
            }
            private set 
            { 
                _webView = value;
            }
        }

        public WebViewPage()
            : base()
        {
            _webView = new ExtendedWebView
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };

            //must be first child (for iOS View.Insert())
            this.Layout = new AbsoluteLayout
                {
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                };
            // Proportional flags with bounds (0,0,1,1) make the web view fill the whole layout.
            AbsoluteLayout.SetLayoutFlags(this._webView, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this._webView, new Rectangle(0, 0, 1, 1));
            Layout.Children.Add(this._webView);

            this._busyIndicator = new ActivityIndicator
                {
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalOptions = LayoutOptions.Center,
                    Opacity = 1,
                    Color = Color.Gray,
                    IsVisible = false,
                };
            AbsoluteLayout.SetLayoutFlags(this._busyIndicator, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(this._busyIndicator, new Rectangle(0, 0, 1, 1));
            // Added after the web view so it draws on top of it, with the same full-size bounds
            // and its content centered.
            this.Layout.Children.Add(this._busyIndicator);

            this.Content = Layout;
            this.Appearing += WebViewPage_Appearing;
        }

        /// <summary>
        /// Resize Webview
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // On every size change, the web view explicitly requests the full page size.
            _webView.WidthRequest = width;
            _webView.HeightRequest = height;
        }

        private void WebViewPage_Appearing(object sender, EventArgs e)
        {
            if (!_canUseWebView)
            {
                // Must be set before the registrations below, because the WebView getter would
                // otherwise throw.
                _canUseWebView = true;
                WebView.RegisterCallback("openDeviceBrowser", (Action<string>)this.OpenDeviceBrowserCallBack);
                WebView.RegisterCallback("showBusyIndicator", (Action<string>)this.ShowBusyIndicatorCallBack);
                WebView.RegisterCallback("hideBusyIndicator", (Action<string>)this.HideBusyIndicatorCallBack);
                // Later appearances skip this whole block, so each page instance initialises its
                // web view only once.
                OnInitializeWebViewAsync(_webView);
            }
        }

        /// <summary>
        /// Called when the Page  becomes visible.
        /// </summary>
        protected override void OnAppearing()
        {
            // Each time the page appears, its view becomes the app-wide current web view.
            App.WebView = _webView;
            base.OnAppearing();
        }

        /// <summary>
        /// Called when the Page becomes not visible.
        /// </summary>
        protected override void OnDisappearing()
        {
            // Clears the value only if it still points to this page's view, so a page that has
            // already claimed App.WebView keeps it.
            if (App.WebView == _webView)
            {
                App.WebView = null;
            }
            base.OnDisappearing();
        }

        private void OpenDeviceBrowserCallBack(string url)
        {
            // Throws UriFormatException if the script passes a relative or malformed URL.
            Xamarin.Forms.Device.OpenUri(new Uri(url));
        }

        private void ShowBusyIndicatorCallBack(string arg = null)
        {
            this.ShowBusyIndicator();
        }

        private void HideBusyIndicatorCallBack(string arg = null)
        {
            this.HideBusyIndicator();
        }

        protected void ShowBusyIndicator()
        {
            // Runs on the UI thread, so callers on any thread, including script callbacks, can use
            // it.
            Device.BeginInvokeOnMainThread(() =>
            {
                _busyIndicator.IsVisible = true;
                _busyIndicator.IsRunning = true;
                _busyIndicator.IsEnabled = true;
                // Disabling the whole layout blocks input to the web view while busy.
                this.Content.IsEnabled = false;
                IsBusy = true;
            });
        }


        protected void HideBusyIndicator()
        {
            Device.BeginInvokeOnMainThread(() =>
                {
                    // Reverses ShowBusyIndicator; calling it when nothing is shown simply resets
                    // the same flags to their hidden values.
                    this.Content.IsEnabled = true;
                    _busyIndicator.IsVisible = false;
                    _busyIndicator.IsRunning = false;
                    _busyIndicator.IsEnabled = false;
                    IsBusy = false;
                });
        }
    }
}
