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
            // Java's ToString writes locales as "en_US" or "sr_RS_#Latn"; the language tag
            // ("en-US", "sr-Latn-RS") is the form .NET expects.
            return new CultureInfo(Locale.Default.ToLanguageTag());
        }

        #endregion
    }
}
