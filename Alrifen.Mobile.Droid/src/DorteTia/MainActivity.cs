using Android.OS;
using Xamarin.Forms.Platform.Android;

namespace DorteTia.Mobile.Droid
{
    /// <summary>
    /// Base activity of the DorteTia apps: tells the shared library where the platform keeps the
    /// app's web content.
    /// </summary>
    public class MainActivity : FormsAppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {
            // The pages load their HTML from the app's assets (file:///android_asset/Content/...).
            ApplicationManager.BaseUrl = "file:///android_asset/";

            base.OnCreate(bundle);
        }
    }
}
