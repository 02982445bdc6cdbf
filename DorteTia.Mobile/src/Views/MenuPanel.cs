/*
 * Builds the menu page: a white, full-height stack layout holding either a supplied list view or a
 * new MenuListView of the commands.
 */
using DorteTia.Mobile.Model;
using System.Collections.Generic;

using Xamarin.Forms;

namespace DorteTia.Mobile.Views
{
    public class MenuPanel : ContentPage
    {
        public ListView MenuListView { get; set; }

        public MenuPanel(List<UICommand> commands, ListView menuListView=null)
        {
            Icon = "menu.png";
            Title = "menu"; // The Title property must be set.
            BackgroundColor = Color.Transparent;
            // When a list view is supplied, the commands argument is not used.
            if (menuListView == null)
            {
                MenuListView = new MenuListView(commands);
            }else
            {
                MenuListView = menuListView;
            }

            var slMenu = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                BackgroundColor = Color.White ,
                Padding = new Thickness(0, 25, 0, 0) ,
                Spacing = 0 ,
            };

            slMenu.Children.Add(MenuListView);
            // On iOS the 25-unit top padding set above becomes 60.
            if (Device.RuntimePlatform == "iOS")
            {
                slMenu.Padding = new Thickness(0, 60, 0, 0);
            }

            Content = slMenu;
        }

    }
}
