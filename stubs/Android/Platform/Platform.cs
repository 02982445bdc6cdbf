// Stand-in for Xamarin.Forms.Platform.Android's Platform and FormsAppCompatActivity: the device's screen.
// It shows one page at a time (MainPage -> MasterDetailPage.Detail -> NavigationPage.CurrentPage), sends
// it Appearing and the page left Disappearing, prints its title, answers alerts, and creates the renderer
// registered with [assembly: ExportRenderer] for each element shown.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
            ElementType = handler;
            RendererType = target;
        }

        public Type ElementType { get; }
        public Type RendererType { get; }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        // Xamarin.Forms keeps the status bar height here for its layout.
        int _statusBarHeight = -1;
        Application _application;
        bool _started, _paused;

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            _application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            Platform.Attach(application);
        }

        /// <summary>The back key goes to the application's main page first, down to the page on screen.</summary>
        public override void OnBackPressed()
        {
            if (_application?.MainPage?.SendBackButtonPressed() != true)
                base.OnBackPressed();
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (!_started)
            {
                _started = true;
                _application?.SendStart();
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            if (_paused)
                _application?.SendResume();
            _paused = false;
        }

        protected override void OnPause()
        {
            _paused = true;
            base.OnPause();
        }

        protected override void OnStop()
        {
            _application?.SendSleep();
            base.OnStop();
        }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        static readonly Dictionary<VisualElement, IVisualElementRenderer> s_renderers = new Dictionary<VisualElement, IVisualElementRenderer>();
        static readonly List<Page> s_containers = new List<Page>();
        static Dictionary<Type, Type> s_registered;
        static Application s_application;
        static Page s_root;

        /// <summary>Uris the app asked the device to open (Device.OpenUri).</summary>
        public static List<Uri> OpenedUris { get; } = new List<Uri>();

        /// <summary>The alerts shown, in order.</summary>
        public static List<AlertArguments> Alerts { get; } = new List<AlertArguments>();

        /// <summary>The user's answer to an alert with an accept button (true: accept).</summary>
        public static Func<AlertArguments, bool> AlertAnswer { get; set; } = _ => true;

        /// <summary>The page on screen.</summary>
        public static Page CurrentPage { get; private set; }

        public static IVisualElementRenderer GetRenderer(VisualElement element) =>
            element != null && s_renderers.TryGetValue(element, out var renderer) ? renderer : null;

        internal static void Attach(Application application)
        {
            if (s_application != null)
            {
                s_application.PropertyChanged -= OnPropertyChanged;
                MessagingCenter.Unsubscribe<Page, AlertArguments>(s_application, Page.AlertSignalName);
            }
            s_application = application;
            application.PropertyChanged += OnPropertyChanged;
            MessagingCenter.Subscribe<Page, AlertArguments>(application, Page.AlertSignalName, (page, alert) =>
            {
                Alerts.Add(alert);
                Console.WriteLine($"[alert] {alert.Title}: {alert.Message}");
                // The user answers once the dialog is on screen, in a later turn of the main loop.
                var answer = alert.Accept != null && AlertAnswer(alert);
                global::Android.OS.MainThread.Post(() => alert.SetResult(answer));
            });
            Update();
        }

        static void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "MainPage" || e.PropertyName == "Detail" || e.PropertyName == "CurrentPage")
            {
                if (MainThread.IsMainThread)
                    Update();
                else
                    MainThread.Post(Update);
            }
        }

        static void Update()
        {
            var root = s_application?.MainPage;
            if (root != s_root)
            {
                if (s_root != null)
                {
                    s_root.DescendantAdded -= OnDescendantAdded;
                    s_root.DescendantRemoved -= OnDescendantRemoved;
                    Unrender(s_root);
                }
                s_root = root;
                if (root != null)
                {
                    root.DescendantAdded += OnDescendantAdded;
                    root.DescendantRemoved += OnDescendantRemoved;
                    Render(root);
                    root.Layout(new Rectangle(0, 0, Device.Info.ScaledScreenSize.Width, Device.Info.ScaledScreenSize.Height));
                }
            }

            foreach (var container in s_containers)
                container.PropertyChanged -= OnPropertyChanged;
            s_containers.Clear();
            var leaf = root;
            while (true)
            {
                var next = leaf is MasterDetailPage md ? md.Detail : leaf is NavigationPage nav ? nav.CurrentPage : null;
                if (next == null)
                    break;
                leaf.PropertyChanged += OnPropertyChanged;
                s_containers.Add(leaf);
                leaf = next;
            }

            if (leaf == CurrentPage)
                return;
            var left = CurrentPage;
            CurrentPage = leaf;
            left?.SendDisappearing();
            if (left != null && left.Parent == null && left != root)
                left.SendDisappearing();
            if (leaf == null)
                return;
            Console.WriteLine("[screen] " + leaf.Title);
            root.SendAppearing();
            leaf.SendAppearing();
        }

        static void OnDescendantAdded(object sender, ElementEventArgs e)
        {
            Render(e.Element);
        }

        static void OnDescendantRemoved(object sender, ElementEventArgs e)
        {
            Unrender(e.Element);
        }

        /// <summary>A view leaving the screen loses its renderers, as Android disposes them.</summary>
        static void Unrender(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Unrender(child);
            if (element is VisualElement visual && s_renderers.TryGetValue(visual, out var renderer))
            {
                s_renderers.Remove(visual);
                renderer.Dispose();
            }
        }

        /// <summary>Gives the element and its children their renderers, as Android's platform does.</summary>
        static void Render(Element element)
        {
            if (element is VisualElement visual && !s_renderers.ContainsKey(visual))
            {
                visual.IsPlatformEnabled = true;
                // An element with no registered renderer gets none here, whereas Xamarin.Forms
                // falls back to a default renderer.
                var type = RendererType(visual.GetType());
                if (type != null)
                {
                    // The renderer is built through its parameterless constructor, whereas
                    // Xamarin.Forms passes the activity's Context to renderers that have a
                    // constructor taking one.
                    var renderer = (IVisualElementRenderer)Activator.CreateInstance(type);
                    s_renderers[visual] = renderer;
                    renderer.SetElement(visual);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
                Render(child);
        }

        static Type RendererType(Type elementType)
        {
            if (s_registered == null)
            {
                s_registered = new Dictionary<Type, Type>();
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    if (assembly.IsDynamic)
                        continue;
                    foreach (var attribute in assembly.GetCustomAttributes<ExportRendererAttribute>())
                        s_registered[attribute.ElementType] = attribute.RendererType;
                }
            }
            for (var type = elementType; type != null; type = type.BaseType)
            {
                if (s_registered.TryGetValue(type, out var renderer))
                    return renderer;
            }
            return null;
        }
    }
}
