using System;
using System.IO;
using System.Reflection;
using DorteTia.Mobile.Application;
using Xamarin.Forms;
using XLabs.Platform.Device;

namespace DorteTia.Mobile
{
    /// <summary>
    /// Base application: holds the one map, the visible web view and the ApplicationManager, and
    /// the layout and resource helpers the pages share.
    /// </summary>
    public class App : Xamarin.Forms.Application
    {
        public enum AbsoluteLayoutPosition
        {
            TopLeft,
            TopCenter,
            TopRight,
            BottomLeft,
            Center,
            CENTER_VERTICAL_HORIZONTAL
        }

        public delegate void OrientationChangedHandler(StackOrientation orientation, EventArgs e);

        /// <summary>
        /// Raised when the main page turns between portrait and landscape.
        /// </summary>
        public static event OrientationChangedHandler OnOrientationChanged;

        private StackOrientation _orientation = StackOrientation.Vertical;

        public static MapManager Map { get; private set; }

        public static ExtendedWebView WebView { get; set; }

        public static ApplicationManager ApplicationManager { get; private set; }

        public static Assembly DefaultApplicationAssembly { get; set; } = typeof(App).GetTypeInfo().Assembly;

        /// <summary>
        /// The device the platform hands in through SetResolver.
        /// </summary>
        public static IDevice Resolver { get; private set; }

        public App()
        {
            // The manager is static, so a second App keeps the first one's manager and only
            // initializes it again.
            ApplicationManager = ApplicationManager ?? new ApplicationManager();
            ApplicationManager.Initialize();

            PropertyChanged += (s, e) =>
            {
                // Removing before adding keeps a single handler when the same page is set again.
                if (e.PropertyName == nameof(MainPage) && MainPage != null)
                {
                    MainPage.SizeChanged -= MainPage_SizeChanged;
                    MainPage.SizeChanged += MainPage_SizeChanged;
                }
            };
        }

        private void MainPage_SizeChanged(object sender, EventArgs e)
        {
            var page = (Page)sender;
            // A square page counts as vertical. The event fires only on a change, and the start is
            // vertical, so the first landscape size raises it.
            var orientation = page.Width > page.Height ? StackOrientation.Horizontal : StackOrientation.Vertical;
            if (orientation != _orientation)
            {
                _orientation = orientation;
                OnOrientationChanged?.Invoke(orientation, EventArgs.Empty);
            }
        }

        public static void InitializeMapView()
        {
            Map = new MapManager();
        }

        public static void SetResolver(IDevice device)
        {
            Resolver = device;
        }

        public static void SetMainPage(Page page)
        {
            Current.MainPage = page;
        }

        /// <summary>
        /// Reads an embedded resource of this library.
        /// </summary>
        public static string GetResource(string path)
        {
            return GetResourceString(typeof(App).GetTypeInfo().Assembly, path);
        }

        public static string GetResourceString(Assembly assembly, string path)
        {
            // The path is the manifest resource name. A name that is not found gives a null
            // stream, which StreamReader rejects with ArgumentNullException.
            return GetResourceFromStream(assembly.GetManifestResourceStream(path));
        }

        public static string GetResourceFromStream(Stream stream)
        {
            // Disposing the reader also closes the stream.
            using (var reader = new StreamReader(stream))
            {
                return reader.ReadToEnd();
            }
        }

        /// <summary>
        /// Lays the view over the layout's other children at the given position, at its own size.
        /// </summary>
        public static void OverlapView(AbsoluteLayout layout, View view, AbsoluteLayoutPosition position)
        {
            // Positions are proportional: 0 is the left or top edge, 1 the right or bottom, 0.5
            // the middle. Center, CENTER_VERTICAL_HORIZONTAL and any other value stay centered.
            double x = 0.5, y = 0.5;
            switch (position)
            {
                case AbsoluteLayoutPosition.TopLeft:
                    x = 0; y = 0;
                    break;
                case AbsoluteLayoutPosition.TopCenter:
                    y = 0;
                    break;
                case AbsoluteLayoutPosition.TopRight:
                    x = 1; y = 0;
                    break;
                case AbsoluteLayoutPosition.BottomLeft:
                    x = 0; y = 1;
                    break;
            }
            AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(view, new Rectangle(x, y, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            layout.Children.Add(view);
        }

        public static StackLayout GetStackContainer(params View[] views)
        {
            var stack = new StackLayout();
            foreach (var view in views)
            {
                stack.Children.Add(view);
            }
            return stack;
        }
    }
}
