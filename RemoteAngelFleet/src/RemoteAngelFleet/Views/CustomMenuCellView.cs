/*
 * Row template for the menu list: a 30×30 icon bound to each item's Icon and a bold black label
 * bound to its Title, laid out side by side. Each control is wrapped through
 * App.GetStackContainer, and the two wrappers are then nested into one horizontal stack that
 * becomes the cell's view.
 */
using DorteTia.Mobile;
using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    public class CustomMenuCellView : ViewCell
    {
        public CustomMenuCellView() : base()
        {
            Label labelMenu = new Label
            {
                TextColor = Color.Black,
                FontSize = 14,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };            
            // Binds against the row's item supplied by the list, which therefore needs a Title
            // property; Icon is bound the same way below.
            labelMenu.SetBinding(Label.TextProperty, "Title");
            StackLayout labelContainer = App.GetStackContainer(labelMenu);
            labelContainer.HorizontalOptions = LayoutOptions.StartAndExpand;

            var imageMenu = new Image
            {
                HorizontalOptions = LayoutOptions.StartAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 30,
                HeightRequest = 30,
            };
            imageMenu.SetBinding(Image.SourceProperty, "Icon");
            var imageContainer = App.GetStackContainer(imageMenu);
            imageContainer.HorizontalOptions = LayoutOptions.Start;
            // Adds 10 units on the left and right, which separates the icon from the label.
            imageContainer.Padding = new Thickness(10, 0);

            var stack = App.GetStackContainer(imageContainer, labelContainer);
            stack.Orientation = StackOrientation.Horizontal;
            stack.VerticalOptions = LayoutOptions.FillAndExpand;
            stack.HorizontalOptions = LayoutOptions.FillAndExpand;

            this.View = stack;
        }
    }
}
