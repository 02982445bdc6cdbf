/*
 * Shows each UICommand as an image cell whose text binds to Title and whose image binds to Icon.
 */
using DorteTia.Mobile.Model;
using System.Collections.Generic;
using Xamarin.Forms;

namespace DorteTia.Mobile.Views
{
    public class MenuListView : ListView
    {
        public MenuListView(List<UICommand> commands)
        {
            ItemsSource = commands;

            VerticalOptions = LayoutOptions.FillAndExpand;
            BackgroundColor = Color.Transparent;

            var cell = new DataTemplate(typeof(ImageCell));

            cell.SetBinding(ImageCell.TextProperty, "Title");
            cell.SetBinding(ImageCell.ImageSourceProperty, "Icon");

            ItemTemplate = cell;

        }
    }
}
