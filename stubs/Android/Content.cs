// Stand-in for Android.Content, Android.Util and Android.Content.PM: the context and its display metrics.
using System;

namespace Android.Content
{
    public class Context : Java.Lang.Object
    {
        public Android.Content.Res.Resources Resources { get; } = new Android.Content.Res.Resources();
    }
}

namespace Android.Content.Res
{
    public class Resources
    {
        /// <summary>
        /// Fixed at 3; Android reads the device's density.
        /// </summary>
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics { Density = 3f };
    }
}

namespace Android.Content.PM
{
    [Flags]
    public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenSize = 0x400, UiMode = 0x200, SmallestScreenSize = 0x800 }
}

namespace Android.Util
{
    public class DisplayMetrics
    {
        public float Density { get; set; }
    }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2, Pt = 3 }

    public static class TypedValue
    {
        /// <summary>
        /// Android scales Sp by scaledDensity and Pt by xdpi/72.
        /// </summary>
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip || unit == ComplexUnitType.Sp ? value * metrics.Density : value;
    }
}
