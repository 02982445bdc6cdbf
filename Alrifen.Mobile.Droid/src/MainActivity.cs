/*
 * Startup is left entirely to the inherited activity, which receives the saved state unchanged.
 */
namespace Alrifen.Mobile.Droid
{
    public class MainActivity : DorteTia.Mobile.Droid.MainActivity
    {
        protected override void OnCreate(Android.OS.Bundle bundle)
        {
            base.OnCreate(bundle);
        }
    }
}
