using System;
using System.IO;
using DorteTia.Mobile;
using RemoteAngelFleet.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(ConnectionString_Droid))]
namespace RemoteAngelFleet.Droid
{
    /// <summary>
    /// The app's SQLite database lives in its personal folder (created if the device has none yet).
    /// </summary>
    public class ConnectionString_Droid : IGetConnectionString
    {
        public const string DatabaseName = "RemoteAngelFleet.db3";

        public string GetConnectionString()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create), DatabaseName);
        }
    }
}
