/*
 * The assembly attribute makes CustomFrameRenderer the Android renderer for CustomFrame, but it
 * adds no behavior: its constructor is empty and OnElementChanged only calls the base
 * FrameRenderer.
 */
using Android.Content;
using Android.Views;
using Alrifen.Mobile.Components;
using Alrifen.Mobile.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: ExportRenderer(typeof(CustomFrame), typeof(CustomFrameRenderer))]
namespace Alrifen.Mobile.Droid.Renderers
{
    public class CustomFrameRenderer : FrameRenderer
    {
        public CustomFrameRenderer()
        {
          
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Frame> e)
        {
            base.OnElementChanged(e);
        }
    }
}
