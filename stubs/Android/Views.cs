// Stand-in for Mono.Android's Android.Views, Android.Widget, Android.Graphics and Android.Text.Method:
// the views the renderers create, with the members the Droid code calls.
using System;
using System.Collections.Generic;
using Android.Content;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a) { R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a; }

        public byte R { get; }
        public byte G { get; }
        public byte B { get; }
        public byte A { get; }

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;

        public static implicit operator int(Color color) => color.ToArgb();

        public override string ToString() => $"#{ToArgb():X8}";
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public enum ShapeType { Rectangle = 0, Oval = 1, Line = 2, Ring = 3 }

    public class GradientDrawable : Drawable
    {
        public ShapeType Shape { get; private set; }
        public int Color { get; private set; }
        public float CornerRadius { get; private set; }

        public void SetShape(ShapeType shape) => Shape = shape;

        public void SetColor(int argb) => Color = argb;

        /// <summary>
        /// Width and colour are ignored here, whereas Android draws a border of that width and
        /// colour.
        /// </summary>
        public void SetStroke(int width, int color) { }

        public void SetCornerRadius(float radius) => CornerRadius = radius;
    }
}

namespace Android.Text.Method
{
    public interface IKeyListener
    {
    }
}

namespace Android.Views
{
    using Android.Graphics.Drawables;

    [Flags]
    public enum StatusBarVisibility { Visible = 0, Hidden = 1 }

    [Flags]
    public enum WindowManagerFlags { KeepScreenOn = 0x80, Fullscreen = 0x400, DrawsSystemBarBackgrounds = unchecked((int)0x80000000) }

    public class View : Java.Lang.Object
    {
        public View() : this(null) { }

        public View(Context context) { Context = context ?? Xamarin.Forms.Forms.Context; }

        public Context Context { get; }
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public Drawable Background { get; private set; }
        public int PaddingLeft { get; private set; }

        public event EventHandler Click;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public void SetBackground(Drawable background) => Background = background;

        public void SetPadding(int left, int top, int right, int bottom)
        {
            // Only the left padding is kept. Android stores all four sides.
            PaddingLeft = left;
        }

        /// <summary>The user's tap.</summary>
        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public class FocusChangeEventArgs : EventArgs
        {
            public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; }

            public bool HasFocus { get; }
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> _children = new List<View>();

        public ViewGroup() { }

        public ViewGroup(Context context) : base(context) { }

        public View GetChildAt(int index) => _children[index];

        public void AddView(View child) => _children.Add(child);

        public void RemoveAllViews() => _children.Clear();
    }

    public class Window
    {
        public View DecorView { get; } = new View();
        public WindowManagerFlags Flags { get; private set; }

        /// <summary>
        /// The colour is ignored here, whereas Android sets the status bar to it.
        /// </summary>
        public void SetStatusBarColor(Android.Graphics.Color color) { }

        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;

        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }

        public Android.Text.Method.IKeyListener KeyListener { get; set; }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }
    }

    public class TimePicker : View
    {
        public TimePicker(Context context) : base(context) { }

        public int Hour { get; set; }
        public int Minute { get; set; }
    }
}

namespace Android.App
{
    using Android.Widget;

    /// <summary>The time dialog: Show puts it on screen; the user sets a time and taps OK.</summary>
    public class TimePickerDialog : Java.Lang.Object
    {
        readonly IOnTimeSetListener _listener;
        readonly TimePicker _picker;

        public TimePickerDialog(Context context, IOnTimeSetListener listener, int hourOfDay, int minute, bool is24HourView)
        {
            _listener = listener;
            // is24HourView is ignored here. Android uses it to choose between a 24-hour and an
            // AM/PM display.
            _picker = new TimePicker(context) { Hour = hourOfDay, Minute = minute };
        }

        /// <summary>The dialog on screen, if any.</summary>
        public static TimePickerDialog Shown { get; private set; }

        public int Hour => _picker.Hour;
        public int Minute => _picker.Minute;

        public void Show() => Shown = this;

        public void Dismiss()
        {
            if (Shown == this)
                Shown = null;
        }

        public void UpdateTime(int hourOfDay, int minuteOfHour)
        {
            _picker.Hour = hourOfDay;
            _picker.Minute = minuteOfHour;
        }

        /// <summary>The OK button: hands the time to the listener and closes.</summary>
        public void ClickOk()
        {
            Dismiss();
            _listener?.OnTimeSet(_picker, _picker.Hour, _picker.Minute);
        }

        public interface IOnTimeSetListener
        {
            void OnTimeSet(TimePicker view, int hourOfDay, int minute);
        }
    }
}
