/*
 * Adapts IntervalDialog with a fixed "HH:mm" time format and a date format given by the caller. On
 * initialization it paints the dialog and both pickers white and picks the pickers' text
 * background by the runtime platform.
 */
using Alrifen.Dialogs;
using System;
using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    public class CustomIntervalDialog : IntervalDialog
    {
        /// <summary>
        /// The base takes the formats first and the dates after, an order that differs from this
        /// constructor's.
        /// </summary>
        public CustomIntervalDialog(DateTime startDate, DateTime endDate, string dateFormat) : base(dateFormat, "HH:mm", startDate, endDate) { }

        protected override void OnInitialize()
        {
            base.StartPicker.BackgroundColor = base.EndPicker.BackgroundColor = Color.White;
            base.BackgroundColor = Color.White;
            base.StartPicker.TextBackroundColor = GetColor(Xamarin.Forms.Device.RuntimePlatform);
            base.EndPicker.TextBackroundColor = GetColor(Xamarin.Forms.Device.RuntimePlatform);
        }

        /// <summary>
        /// Only "WinPhone" gets a non-white color. iOS, Android and any other platform all end with
        /// the white default.
        /// </summary>
        private Color GetColor(string device)
        {
            Color result = Color.White;
            switch (device)
            {
                case "iOS":
                    result = Color.White;
                    break;
                case "Android":
                    result = Color.White;
                    break;
                case "WinPhone":
                    result = Color.FromHex("#587997");
                    break;
                default:
                    break;
            }
            return result;
        }
    }
}
