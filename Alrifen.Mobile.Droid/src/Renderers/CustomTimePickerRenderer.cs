/*
 * Replaces the Xamarin.Forms TimePicker on Android with a non-editable EditText that opens a
 * native TimePickerDialog when it is clicked or gains focus. OnElementChanged creates the
 * EditText, shows the element's time in its Format, and reads from the current culture whether the
 * dialog uses a 24-hour clock. ShowTimePicker reuses one dialog per renderer. When the user
 * confirms, OnTimeSet writes the chosen time back to the element's TimeProperty and refreshes the
 * text.
 */
using Android.App;
using Android.Content;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using Alrifen.Mobile.Droid.Renderers;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TimePicker = Xamarin.Forms.TimePicker;

[assembly: ExportRenderer(typeof(TimePicker), typeof(CustomTimePickerRenderer))]
namespace Alrifen.Mobile.Droid.Renderers
{
    public class CustomTimePickerRenderer : ViewRenderer<TimePicker, EditText>, TimePickerDialog.IOnTimeSetListener
    {
        TimePickerDialog dialog;
        bool is24Hour;
        
        string GetFormattedValue()
        {
            // Adding the TimeSpan to today's midnight gives a DateTime, so the element's Format
            // string can be applied; for example, 14:05 with format "HH:mm" shows "14:05".
            var time = DateTime.Today.Add(Element.Time);
            return time.ToString(Element.Format);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TimePicker> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement == null)
                return;

            SetNativeControl(new EditText(Forms.Context));
            Control.Click += Control_Click;
            Control.Text = GetFormattedValue();
            // A null KeyListener blocks keyboard input, so the time can change only through the
            // dialog.
            Control.KeyListener = null;
            Control.FocusChange += Control_FocusChange;

            var dateTimeFormat = System.Threading.Thread.CurrentThread.CurrentCulture.DateTimeFormat;
            // A capital H in the short time pattern marks a 24-hour culture; for example, "HH:mm"
            // matches but "h:mm tt" does not.
            is24Hour = dateTimeFormat.ShortTimePattern.Contains("H");
        }

        private void Control_FocusChange(object sender, FocusChangeEventArgs e)
        {
            if (e.HasFocus)
            {
                ShowTimePicker();
            }
        }

        private void Control_Click(object sender, EventArgs e)
        {
            ShowTimePicker();
        }

        private void ShowTimePicker()
        {
            // The dialog is built only once; each later open sets it to the current Element.Time.
            if (dialog == null)
            {
                dialog = new TimePickerDialog(
                    Forms.Context,
                    this,
                    Element.Time.Hours,
                    Element.Time.Minutes,
                    is24Hour);

            }
            else
                dialog.UpdateTime(Element.Time.Hours, Element.Time.Minutes);

            dialog.Show();
        }

        public void OnTimeSet(Android.Widget.TimePicker view, int hourOfDay, int minute)
        {
            var time = new TimeSpan(hourOfDay, minute, 0);
            // Setting the bindable property lets bindings see the new time; seconds are always set
            // to zero.
            Element.SetValue(TimePicker.TimeProperty, time);
            Control.Text = GetFormattedValue();
        }
    }
}
