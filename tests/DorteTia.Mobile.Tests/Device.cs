using Xamarin.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace DorteTia.Mobile.Tests
{
    /// <summary>
    /// The library as the platform starts it: Forms initialized, the app made (which runs the boot
    /// scripts), the map created.
    /// </summary>
    public static class Device
    {
        static Device()
        {
            Forms.Init(null, null);
            new App();
            App.InitializeMapView();
        }

        public static void Start()
        {
        }
    }
}
