/*
 * Content page with no content of its own, only a pink background.
 */
using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    public class ConsumptionInputPage : ContentPage
    {
        public ConsumptionInputPage() : base()
        {
            BackgroundColor = Color.Pink;
        }
    }
}
