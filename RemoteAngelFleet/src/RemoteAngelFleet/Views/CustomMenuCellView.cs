using DorteTia.Mobile;
using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    /// <summary>
    /// Menu row showing a command's Icon on the left and its Title beside it; both are bound by
    /// name, so items must expose these properties.
    /// </summary>
    public class CustomMenuCellView : ViewCell
    {
        public CustomMenuCellView() : base()
        {
            Label lableMenu = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };            
            lableMenu.SetBinding(Label.TextProperty, "Title");
            StackLayout label = App.GetStackContainer(lableMenu);
            label.HorizontalOptions = LayoutOptions.StartAndExpand;

            var imageMenu = new Image
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30,
                HeightRequest = 30,
            };
            imageMenu.SetBinding(Image.SourceProperty, "Icon");
            var image = App.GetStackContainer(imageMenu);
            // Start keeps the icon column at its own width so the label takes the remaining space.
            image.HorizontalOptions = LayoutOptions.Start;
            // 10 units of padding on the left and right of the icon, none above or below.
            image.Padding = new Thickness(10, 0);

            var stack = App.GetStackContainer(image, label);
            // Horizontal, so icon and label sit side by side instead of stacked.
            stack.Orientation = StackOrientation.Horizontal;
            stack.VerticalOptions = LayoutOptions.FillAndExpand;
            stack.HorizontalOptions = LayoutOptions.FillAndExpand;

            this.View = stack;
        }
    }
}
