/*
 * Builds, in code, the row layout for one vehicle in a list. The left column is a fixed-width
 * stack with an image above a distance label. The right column is a padded stack of four labels.
 * Every view is bound by property name to the row's binding context. The item type therefore needs
 * ImageSource, IconText, LicensePlate, Driver, Model and TotalKm, and a missing property leaves
 * that view empty. Label texts come from format strings that combine localized resource text with
 * the bound value.
 */
using Xamarin.Forms;
using DorteTia.Mobile;
using RemoteAngelFleet.Resources;
using XLabs.Forms.Controls;

namespace RemoteAngelFleet.Views
{
    public class VehicleCell : ViewCell
    {
        public VehicleCell()
        {
            var image = new Image
            {
                HeightRequest = 50,
                WidthRequest = 50,                    
                Aspect = Aspect.AspectFit,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
            };

            // The image is bound to ImageSource and shown at 50 by 50 with AspectFit, so it is
            // scaled without cropping.
            image.SetBinding(Image.SourceProperty, "ImageSource");



            var idLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                TextColor = Color.FromHex("#666"),
            };

            // The id line shows IconText, prefixed by the localized label text. For example, a
            // label text "ID" and IconText 42 give "ID: 42". The resource text becomes part of a
            // format string, so it must not contain braces.
            idLabel.SetBinding(Label.TextProperty,new Binding ("IconText", converter: null, converterParameter: null, stringFormat: AppResources.IdListItemLabel + ": {0}"));

            var licensePlateLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                TextColor = Color.FromHex("#666"),
            };

            licensePlateLabel.SetBinding(Label.TextProperty, new Binding("LicensePlate", converter: null, converterParameter: null, stringFormat: AppResources.LicensePlateListItemLabel + ": {0}"));

            // Driver and model use tail truncation, so long values are cut at the end instead of
            // widening the row.
            var driverLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex("#666"),
            };

            driverLabel.SetBinding(Label.TextProperty, new Binding("Driver", converter: null, converterParameter: null, stringFormat: AppResources.DriverListItemLabel + ": {0}"));

            var modelLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                LineBreakMode = LineBreakMode.TailTruncation,
                TextColor = Color.FromHex("#666"),
            };

            modelLabel.SetBinding(Label.TextProperty, new Binding("Model", converter: null, converterParameter: null, stringFormat: AppResources.ModelListItemLabel + ": {0}"));


            // EndAndExpand pushes the distance label to the bottom of the first column, below the
            // image.
            var kmLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                TextColor = Color.FromHex("#666"),
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.EndAndExpand
            };

            // The value comes before the suffix. For example, TotalKm 1200 with suffix text "km"
            // gives "1200 km".
            kmLabel.SetBinding(Label.TextProperty, new Binding("TotalKm", converter: null, converterParameter: null, stringFormat:  "{0} " + AppResources.KmListItemSuffix));

            // Orientation, alignment and width of the returned stack are set here. The 100 width
            // keeps the column aligned across rows, leaving room around the 50-wide image.
            var firstColumnStack = App.GetStackContainer( image , kmLabel);
            firstColumnStack.Orientation = StackOrientation.Vertical;
            firstColumnStack.HorizontalOptions = LayoutOptions.Start;
            firstColumnStack.WidthRequest = 100;

            var secondColumnStack = App.GetStackContainer(idLabel, licensePlateLabel, driverLabel, modelLabel);
            secondColumnStack.Orientation = StackOrientation.Vertical;
            secondColumnStack.VerticalOptions = LayoutOptions.CenterAndExpand;
            // FillAndExpand lets the text column take the remaining row width.
            secondColumnStack.HorizontalOptions = LayoutOptions.FillAndExpand;
            secondColumnStack.Padding = new Thickness(10);
            
            var container = App.GetStackContainer(firstColumnStack, secondColumnStack);
            container.Orientation = StackOrientation.Horizontal;
            container.HorizontalOptions = LayoutOptions.FillAndExpand;
            container.Padding = new Thickness(10);

            // Assigning View makes this stack the cell content; a new instance is built for each
            // row that the template creates.
            View = container;
        }
    }
}
