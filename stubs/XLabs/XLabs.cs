// Stand-in for the XLabs packages (not served here): the hybrid web view control with its
// JavaScript callbacks, the JSON serializer it uses, EventArgs<T> and the device interface.
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using XLabs.Serialization;

namespace XLabs
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value) { Value = value; }

        public T Value { get; }
    }
}

namespace XLabs.Platform.Device
{
    /// <summary>The device the shared code is handed; the platform supplies it.</summary>
    public interface IDevice
    {
    }
}

namespace XLabs.Serialization
{
    public interface IJsonSerializer
    {
        string Serialize<T>(T obj);
    }
}

namespace XLabs.Serialization.JsonNET
{
    public class JsonSerializer : IJsonSerializer
    {
        public string Serialize<T>(T obj) => Newtonsoft.Json.JsonConvert.SerializeObject(obj);
    }
}

namespace XLabs.Forms.Controls
{
    /// <summary>
    /// A web view whose page calls back into registered actions by name, and into whose page
    /// scripts are sent. The platform renderer loads Uri or Source, delivers the page's calls to
    /// the callbacks and runs the scripts it is handed through JavaScriptLoadRequested.
    /// </summary>
    public class ExtendedHybridWebView : View
    {
        public static readonly BindableProperty UriProperty = BindableProperty.Create(nameof(Uri), typeof(Uri), typeof(ExtendedHybridWebView));
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(ExtendedHybridWebView));

        readonly Dictionary<string, Action<string>> _registeredActions = new Dictionary<string, Action<string>>();

        public ExtendedHybridWebView(IJsonSerializer jsonSerializer)
        {
            JsonSerializer = jsonSerializer;
        }

        public IJsonSerializer JsonSerializer { get; }

        public Uri Uri
        {
            get => (Uri)GetValue(UriProperty);
            set => SetValue(UriProperty, value);
        }

        public WebViewSource Source
        {
            get => (WebViewSource)GetValue(SourceProperty);
            set => SetValue(SourceProperty, value);
        }

        public EventHandler LoadFinished { get; set; }

        public event EventHandler<EventArgs<Uri>> Navigating;

        /// <summary>Raised with each script for the renderer to run in the page.</summary>
        public event EventHandler<EventArgs<string>> JavaScriptLoadRequested;

        public void RegisterCallback(string name, Action<string> action)
        {
            _registeredActions[name] = action;
        }

        public bool TryGetAction(string name, out Action<string> action) => _registeredActions.TryGetValue(name, out action);

        public void InjectJavaScript(string script)
        {
            JavaScriptLoadRequested?.Invoke(this, new EventArgs<string>(script));
        }

        /// <summary>Builds funcName(arg, ...) with every argument serialized to JSON.</summary>
        public void CallJsFunction(string funcName, params object[] parameters)
        {
            InjectJavaScript(funcName + "(" + string.Join(",", parameters.Select(p => JsonSerializer.Serialize(p))) + ");");
        }

        public void OnNavigating(Uri uri)
        {
            Navigating?.Invoke(this, new EventArgs<Uri>(uri));
        }

        public void OnLoadFinished(object sender, EventArgs e)
        {
            LoadFinished?.Invoke(sender, e);
        }
    }
}
