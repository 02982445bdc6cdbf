/*
 * Starts the Android activity that hosts the Xamarin.Forms app. OnCreate sets up Forms and Maps,
 * loads App, then applies the keyboard, status-bar and map-marker settings. It registers platform
 * helpers with DependencyService. The constructor publishes the instance through the static
 * Activity property, and OnDestroy ends the whole process.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using DorteTia.Mobile;
using Alrifen.Mobile.Droid;
using Java.Lang;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.AndroidSpecific;
using XLabs.Platform.Device;
using Application = Android.App.Application;
using Button = Android.Widget.Button;
using Exception = System.Exception;
using View = Android.Views.View;

namespace RemoteAngelFleet.Droid
{
    using global::Android.Util;
    using Xamarin.Forms.Platform.Android;
    using System;

    /// <summary>
    /// Главная активность приложения.
    /// </summary>
    [Activity(Label = "RemoteAngelFleet", MainLauncher = false, Icon = "@drawable/ic_launcher", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, Theme = "@style/MyTheme")]
    public class MainActivity : Alrifen.Mobile.Droid.MainActivity
    {
        /// <summary>
        /// Активность.
        /// </summary>
        internal static MainActivity Activity { get; private set; }

        /// <summary>
        /// Конструктор.
        /// </summary>
        public MainActivity()
        {
            // Holds the most recently constructed instance, so other code can reach the running
            // activity without a reference being passed in.
            Activity = this;
        }


        #region Methods

        /// <summary>
        /// Отключает отображение строки состояния.
        /// </summary>
        public void HideStatusBar()
        {
            // hide the status bar
            Window.DecorView.SystemUiVisibility = StatusBarVisibility.Hidden;
        }

        #endregion



        #region Overrides

        /// <summary>
        /// Инициализирует необходимые параметры и запускает приложение.
        /// </summary>
        /// <param name="bundle">Параметры.</param>
        /// <exception cref="T:System.Exception">Возникает при ошибках в процессе инициализации приложения.</exception>
        protected override void OnCreate(Bundle bundle)
        {
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            // Forms and Maps must be initialised before LoadApplication builds App.
            Forms.Init(this, bundle);
            global::Xamarin.FormsMaps.Init(this, bundle);

            LoadApplication(new App());

            // Reads Application.Current, which is only set once LoadApplication has run. Resize
            // shrinks the window when the soft keyboard opens.
            global::Xamarin.Forms.PlatformConfiguration.AndroidSpecific.Application.UseWindowSoftInputModeAdjust(global::Xamarin.Forms.Application.Current.On<global::Xamarin.Forms.PlatformConfiguration.Android>(), WindowSoftInputModeAdjust.Resize);


            // Lollipop is API 21, the first level that has Window.SetStatusBarColor.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.Lollipop)
            {
                Window.DecorView.SystemUiVisibility = StatusBarVisibility.Visible;

                // Reflection zeroes a private cached height in FormsAppCompatActivity, so Forms
                // leaves no top gap for the status bar. If that field name is absent, GetField
                // returns null and SetValue throws.
                typeof(FormsAppCompatActivity).GetField("_statusBarHeight",
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(this, 0);
                // Arguments are red, green, blue and alpha; alpha 255 makes the colour fully
                // opaque.
                Window.SetStatusBarColor(new global::Android.Graphics.Color(0,92,90,255));
            }
            
            DependencyService.Register<ISupportHideStatusBar, UIHelpers>();
            DependencyService.Register<ISupportStandBy, StandByHelper_Droid>();

            DorteTia.Mobile.App.SetResolver(AndroidDevice.CurrentDevice);

            // Marker options for each map annotation are built by the adapter rather than the
            // renderer.
            CustomMapRenderer.Initialize(
                (renderer, options, annotation) => Adapters.CustomMapRendererAdapter.CreateMarkerOptions(renderer, options, annotation));
            Adapters.InfoWindowAdapter.Initialize();

        }


        protected override void OnDestroy()
        {
            // Ends the app's entire process, not just this activity, so the call after it never
            // completes.
            global::Android.OS.Process.KillProcess(global::Android.OS.Process.MyPid());

            base.OnDestroy();
        }

        #endregion
    }
}
