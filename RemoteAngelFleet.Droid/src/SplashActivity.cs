using Android.App;
using Android.OS;

namespace RemoteAngelFleet.Droid
{
    /// <summary>
    /// The app's launcher entry: it only starts MainActivity (marked MainLauncher = false) and closes.
    /// </summary>
    [Activity(Label = "RemoteAngelFleet", MainLauncher = true, NoHistory = true, Icon = "@drawable/ic_launcher", Theme = "@style/MyTheme")]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            StartActivity(typeof(MainActivity));
            Finish();
        }
    }
}
