using Android.Views;

namespace RemoteAngelFleet.Droid
{
    /// <summary>
    /// While enabled (realtime tracking), the screen is kept on through the window's KeepScreenOn
    /// flag; disabling clears it and lets the device go to stand-by again.
    /// </summary>
    public class StandByHelper_Droid : ISupportStandBy
    {
        public void EnableStandBy(bool enabled)
        {
            var window = MainActivity.Activity.Window;
            if (enabled)
            {
                window.AddFlags(WindowManagerFlags.KeepScreenOn);
            }
            else
            {
                window.ClearFlags(WindowManagerFlags.KeepScreenOn);
            }
        }
    }
}
