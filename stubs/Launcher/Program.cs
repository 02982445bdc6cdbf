// Stand-in for Android launching the app: the device starts the activity marked MainLauncher in the
// app beside it and runs its main thread until the app's process is killed.
namespace Launcher
{
    public static class Program
    {
        public static void Main()
        {
            Android.App.Launcher.Run();
        }
    }
}
