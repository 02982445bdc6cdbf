/*
 * Supplies the web API base address, taken from an environment variable with a built-in default,
 * and the relative API route.
 */
namespace RemoteAngelFleet
{
    /// <summary>
    /// Remote Angel App globals.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Read once when the class is first used; only an unset variable uses the default, while
        /// an empty value is kept.
        /// </summary>
        public static string BaseAddress { get; private set; } = System.Environment.GetEnvironmentVariable("REMOTEANGEL_BASEADDRESS") ?? "http://webapi.fleetportal.example/";

        public static string RemoteAngelAPI { get; private set; } = "api/v1/RemoteAngel/";
    }
}
