/*
 * List preset for vehicles: rows are a fixed 110 high, the list fills vertically, and each item is
 * shown with a VehicleCell.
 */
using XLabs.Forms.Controls;
using Xamarin.Forms;

using DorteTia.Mobile;

namespace RemoteAngelFleet.Views
{
    public class VehicleListView : ListView
    {
        public VehicleListView(ListViewCachingStrategy strategy)
            : base(strategy)
        {
            this.RowHeight = 110;
            this.VerticalOptions = LayoutOptions.FillAndExpand;
            this.ItemTemplate = new DataTemplate(typeof(VehicleCell));
        }
    }
}
