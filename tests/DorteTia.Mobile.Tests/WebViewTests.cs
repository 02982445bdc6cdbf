/*
 * Tests ExtendedWebView's bridge to page scripts. Callbacks registered by name are fetched with
 * TryGetAction and given raw JSON, which reaches the registered delegate as a typed value. The
 * view stores navigation cookies, and pages load from the asset folder or from embedded resources.
 * BaseUrl is static on ApplicationManager, so each constructor sets it.
 */
using System;
using System.Collections.Generic;
using System.Net;
using DorteTia.Mobile.Application;
using Xamarin.Forms;
using Xunit;

namespace DorteTia.Mobile.Tests
{
    public class WebViewTests
    {
        public class Credentials
        {
            public string Username { get; set; }
            public bool RememberMe { get; set; }
        }

        public WebViewTests()
        {
            Device.Start();
            ApplicationManager.BaseUrl = "file:///android_asset/";
        }

        [Fact]
        public void CallbacksReceiveTheirJsonPayloadTyped()
        {
            var view = new ExtendedWebView();
            Credentials received = null;
            string command = null;
            // The generic overload deserializes the JSON payload into Credentials before calling
            // the delegate.
            view.RegisterCallback<Credentials>("login", c => received = c);
            view.RegisterCallback("menuCommand", new Action<string>(c => command = c));

            view.TryGetAction("login", out var login);
            // The action takes the raw JSON text as the page would send it.
            login("{\"Username\":\"demo\",\"RememberMe\":true}");
            view.TryGetAction("menuCommand", out var menu);
            // The payload is a JSON string, so the delegate receives HOMEPAGE without quotes.
            menu("\"HOMEPAGE\"");

            Assert.Equal("demo", received.Username);
            Assert.True(received.RememberMe);
            Assert.Equal("HOMEPAGE", command);
        }

        [Fact]
        public void NavigatedHandlersSeeTheOldCookiesThenTheViewKeepsTheNew()
        {
            var view = new ExtendedWebView();
            var cookies = new CookieCollection { new Cookie("session", "1", "/", "127.0.0.1") };
            view.OnNavigated(new CookieNavigatedEventArgs { Url = "a", Cookies = cookies });
            // With no Navigated subscriber, the view does not store the cookies.
            Assert.Null(view.Cookies);

            var seen = new List<CookieCollection>();
            view.Navigated += (s, e) => seen.Add(view.Cookies);
            view.OnNavigated(new CookieNavigatedEventArgs { Url = "b", Cookies = cookies });

            // The handler runs before the view takes the new cookies, so it sees the previous
            // value, null.
            Assert.Null(Assert.Single(seen));
            Assert.Same(cookies, view.Cookies);
        }

        [Fact]
        public void PagesLoadFromTheAssetsOrFromResources()
        {
            var view = new ExtendedWebView();

            view.LoadHTMLFromFile("LoginView.html", "Content");
            // The address is built as BaseUrl + folder + "/" + file.
            Assert.Equal("file:///android_asset/Content/LoginView.html", view.Uri.AbsoluteUri);

            // The embedded resource's text becomes an HtmlWebViewSource whose BaseUrl is the asset
            // base set in the constructor.
            view.SetHtmlByResourcePath("DorteTia.Mobile.Resources.latlong.js", typeof(App).Assembly);
            var html = (HtmlWebViewSource)view.Source;
            Assert.Contains("LatLon", html.Html);
            Assert.Equal("file:///android_asset/", html.BaseUrl);
        }
    }
}
