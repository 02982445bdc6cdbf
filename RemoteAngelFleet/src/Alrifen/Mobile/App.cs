namespace Alrifen.Mobile
{
    /// <summary>
    /// Base of the Alrifen apps.
    /// </summary>
    public class App : DorteTia.Mobile.App
    {
    }
}
