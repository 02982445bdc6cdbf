/*
 * Builds an overlay for picking a date-time interval: two DateTimePickers, each pairing a date
 * picker with a time picker, sit above OK and Cancel buttons that raise OnButtonClicked with the
 * target and both combined values. Focus events of all four inner pickers keep PickerOpened up to
 * date. Subclasses can add to the layout through OnInitialize, which the constructor calls last.
 */
using System;
using RemoteAngelFleet.Resources;
using Xamarin.Forms;

namespace Alrifen.Dialogs
{
    public class IntervalDialogEventArgs : EventArgs
    {
        /// <summary>
        /// "SET" or "CANCEL".
        /// </summary>
        public string Target { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }

    /// <summary>
    /// A date and a time picker side by side.
    /// </summary>
    public class DateTimePicker : StackLayout
    {
        public DatePicker DatePicker { get; }
        public TimePicker TimePicker { get; }

        public DateTimePicker(string dateFormat, string timeFormat, DateTime value)
        {
            Orientation = StackOrientation.Horizontal;
            DatePicker = new DatePicker { Format = dateFormat, Date = value.Date };
            TimePicker = new TimePicker { Format = timeFormat, Time = value.TimeOfDay };
            Children.Add(DatePicker);
            Children.Add(TimePicker);
        }

        public DateTime Value
        {
            // Adds the picked time of day to the picked date: a date at midnight plus 14:30 gives
            // 14:30 on that day.
            get { return DatePicker.Date.Add(TimePicker.Time); }
        }

        public Color TextBackroundColor
        {
            get { return DatePicker.BackgroundColor; }
            // The setter colours both pickers, but the getter reads only the date picker's colour.
            set { DatePicker.BackgroundColor = TimePicker.BackgroundColor = value; }
        }
    }

    /// <summary>
    /// A start and an end date laid over a page, closed by SET or CANCEL through OnButtonClicked.
    /// </summary>
    public class IntervalDialog : ContentView
    {
        public event EventHandler<IntervalDialogEventArgs> OnButtonClicked;

        public DateTimePicker StartPicker { get; }
        public DateTimePicker EndPicker { get; }

        /// <summary>
        /// True while one of the pickers is open.
        /// </summary>
        public bool PickerOpened { get; set; }

        public IntervalDialog(string dateFormat, string timeFormat, DateTime startDate, DateTime endDate)
        {
            StartPicker = new DateTimePicker(dateFormat, timeFormat, startDate);
            EndPicker = new DateTimePicker(dateFormat, timeFormat, endDate);

            var setButton = new Button { Text = AppResources.OkString };
            setButton.Clicked += (s, e) => RaiseButtonClicked("SET");
            var cancelButton = new Button { Text = AppResources.CancelString };
            cancelButton.Clicked += (s, e) => RaiseButtonClicked("CANCEL");

            var layout = new StackLayout { Padding = 10, Children = { new Label { Text = AppResources.SelectIntervalStr }, StartPicker, EndPicker } };
            layout.Children.Add(new StackLayout { Orientation = StackOrientation.Horizontal, Children = { setButton, cancelButton } });
            foreach (View picker in new View[] { StartPicker.DatePicker, StartPicker.TimePicker, EndPicker.DatePicker, EndPicker.TimePicker })
            {
                // Focus sets the flag and unfocus clears it, so with four pickers it follows
                // whichever one was touched last.
                picker.Focused += (s, e) => PickerOpened = true;
                picker.Unfocused += (s, e) => PickerOpened = false;
            }
            Content = layout;

            // Because the constructor calls it, an override runs before a subclass's own
            // constructor body, so fields assigned in that body are still unset.
            OnInitialize();
        }

        protected virtual void OnInitialize()
        {
        }

        private void RaiseButtonClicked(string target)
        {
            // Both values are read when the button is clicked, so CANCEL also carries whatever is
            // picked at that moment.
            OnButtonClicked?.Invoke(this, new IntervalDialogEventArgs { Target = target, StartDate = StartPicker.Value, EndDate = EndPicker.Value });
        }
    }
}
