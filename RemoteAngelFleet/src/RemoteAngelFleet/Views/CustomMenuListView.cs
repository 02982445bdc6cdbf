/*
 * Menu list that shows the given commands, one CustomMenuCellView row each, on a white background
 * with invisible separators.
 */
using System.Collections.Generic;
using DorteTia.Mobile;
using DorteTia.Mobile.Model;
using Xamarin.Forms;

namespace RemoteAngelFleet.Views
{
    public class CustomMenuListView : ListView
    {
        public CustomMenuListView(List<UICommand> commands) : base()
        {
            this.ItemsSource = commands;
            this.RowHeight = 54;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.BackgroundColor = Color.White;
            this.SeparatorColor = Color.Transparent;

            // Because the template is given by type, a new cell instance is created for each row.
            this.ItemTemplate = new DataTemplate(typeof(CustomMenuCellView));
        }
    }
}
