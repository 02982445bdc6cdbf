/*
 * A hybrid web view that loads HTML from embedded resources or from paths under the application
 * base URL, raises a navigation event carrying cookies, and delivers script callbacks as typed
 * objects. Every instance passes the same static JSON.NET serializer to its base constructor.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using Newtonsoft.Json;
using XLabs.Forms.Controls;
using XLabs.Serialization;
using XLabs.Serialization.JsonNET;
using Xamarin.Forms;

namespace DorteTia.Mobile.Application
{
    public class ExtendedWebView : ExtendedHybridWebView
    {
      
 
        public CookieCollection Cookies { get; protected set; }

        public event WebViewNavigatedHandler Navigated;



       
        /// <summary>
        /// Cookies is replaced only when a handler is subscribed, and only after the handlers run,
        /// so they still see the previous collection.
        /// </summary>
        public virtual void OnNavigated(CookieNavigatedEventArgs args)
        {
            if (Navigated != null)
            {
                Navigated(this, args);
                Cookies = args.Cookies;
            }
        }

        static IJsonSerializer _serializer = new XLabs.Serialization.JsonNET.JsonSerializer();

        public ExtendedWebView()
            : base(_serializer)
        {
            LoadFinished = (s, e) => { };
        }

        public void SetHtmlByResourcePath(string resourcePath, Assembly resourceAssembly = null)
        {
            var htmlSource = new HtmlWebViewSource();
            htmlSource.Html = App.GetResourceString(resourceAssembly ?? App.DefaultApplicationAssembly, resourcePath);
            htmlSource.BaseUrl = ApplicationManager.BaseUrl;

            Source = htmlSource;
        }

        public void LoadHTMLFromFile(string file, string folder)
        {
            LoadHTMLFromFile(folder + "/" + file);
        }

        public void LoadHTMLFromFile(string path)
        {
            Uri = GetUriFromPath(path);
        }

        private Uri GetUriFromPath(string path)
        {
            Uri uri = null;
            // On WinPhone a path that cannot be parsed leaves the result null; elsewhere the path
            // is joined to the base URL to build an absolute Uri, which throws if malformed.
            if (Device.RuntimePlatform == "WinPhone")
            {
                Uri.TryCreate(path, UriKind.Relative, out uri);

            }
            else
            {
                uri = new Uri(Path.Combine(ApplicationManager.BaseUrl, path));
            }

            return uri;
        }

        public void RegisterCallback<T>(string name, Action<T> action)
        {
            // The script sends JSON text, which is deserialized into T before the action runs.
            base.RegisterCallback(name, jsonValue => {
                var args = JsonConvert.DeserializeObject<T>(jsonValue);
                action(args);
            });
        }

    }
}
