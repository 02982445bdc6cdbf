/*
 * Gives CustomLabel on Android a filled, rounded-rectangle background. When an element is
 * attached, OnElementChanged builds a GradientDrawable from the label's CurvedBackgroundColor and
 * CurvedCornerRadius, converts the radius from dp to pixels with DpToPixels, and sets the drawable
 * as the native view's background with horizontal padding.
 */
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Alrifen.Mobile.Components;
using Alrifen.Mobile.Droid.Renderers;
using Java.Lang;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomLabel), typeof(CustomLabelRender))]
namespace Alrifen.Mobile.Droid.Renderers
{
    public class CustomLabelRender : LabelRenderer
    {
        GradientDrawable _gradientBackground;

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            CustomLabel lbl = (CustomLabel)Element;
            // Returns without styling when no element is attached.
            if (lbl == null)
                return;

            _gradientBackground = new GradientDrawable();
            _gradientBackground.SetShape(ShapeType.Rectangle);
            _gradientBackground.SetColor(lbl.CurvedBackgroundColor.ToAndroid());
            // The 4-pixel stroke uses the fill color, so the border blends into the fill.
            _gradientBackground.SetStroke(4, lbl.CurvedBackgroundColor.ToAndroid());
            _gradientBackground.SetCornerRadius(DpToPixels(this.Context, Convert.ToSingle(lbl.CurvedCornerRadius ))); //From DP to pixel
            Control.SetBackground(_gradientBackground);
            // Padding is in raw pixels, not dp, unlike the corner radius.
            Control.SetPadding(9, 0, 9, 0);
        }

        //From DP to pixel unit
        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            // ApplyDimension scales dp by the display density; for example, 10 dp at density 2.0
            // gives 20 pixels.
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
    }
}
