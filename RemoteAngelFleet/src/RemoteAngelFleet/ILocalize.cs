/*
 * Contract for returning the current culture as a CultureInfo.
 */
namespace RemoteAngelFleet {
    public interface ILocalize {
        System.Globalization.CultureInfo GetCurrentCultureInfo();
    }
}
