using System;
using System.Globalization;
using System.Resources;
using RemoteAngelFleet.Droid;

[assembly: Xamarin.Forms.Dependency(typeof(Localize))]
namespace RemoteAngelFleet.Droid
{
    using Java.Util;

    /// <summary>
    /// Определение локали на Android.
    /// </summary>
    public class Localize : ILocalize
    {
        #region ILocalize

        /// <summary>
        /// Возвращает информацию о текущей культуре.
        /// </summary>
        public CultureInfo GetCurrentCultureInfo()
        {
            // Java writes locales as "en_US" while .NET expects "en-US", so the underscore is
            // swapped for a hyphen before building the culture.
            return new CultureInfo(Locale.Default.ToString().Replace("_", "-"));
        }

        #endregion
    }
}
