namespace RemoteAngelFleet.Droid
{
    /// <summary>
    /// Hides the status bar of the app's activity.
    /// </summary>
    public class UIHelpers : ISupportHideStatusBar
    {
        public void HideStatusBar()
        {
            MainActivity.Activity.HideStatusBar();
        }
    }
}
