using Xamarin.Forms;

namespace Alrifen.Mobile.Components
{
    /// <summary>
    /// A label drawn on a rounded background by the platform renderer.
    /// </summary>
    public class CustomLabel : Label
    {
        public Color CurvedBackgroundColor { get; set; }

        public double CurvedCornerRadius { get; set; }
    }

    public class CustomFrame : Frame
    {
    }
}
