/*
 * Builds the rows of a device-settings list. SetDeviceListView uses SetDeviceCell as its item
 * template, and each cell lays out an image, two labels and a ListSwitch bound to a SetDeviceItem.
 * The switch carries its bound item through SetDeviceItemProperty, so the Toggled handler can tell
 * which row changed from the sender alone. On a toggle, the handler reads the command id and
 * search state from the device page held in a static field. It marks the page busy, then either
 * sends a privacy request directly or hands off to a confirmation alert. The static fields are
 * shared by every cell, and each cell's constructor refreshes the page reference.
 */
using System;

using Xamarin.Forms;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using RemoteAngelFleet.Models;
using RemoteAngelFleet.Resources;
using Alrifen.Mobile.SignalR;
using RemoteAngelFleet.Services.Business;
using DorteTia.Mobile;
using RemoteAngelFleet.Views;
using Alrifen.InfoSmartCity.Common.Model;

namespace RemoteAngelFleet.Components {
    /// <summary>
    /// Switch that also exposes on/off captions and the row item it is bound to, so event handlers
    /// get the item from the sender rather than from the cell.
    /// </summary>
    public class ListSwitch : Switch {
        public string TextOn
        {
            get { return (string)GetValue(TextOnProperty); }
            set { SetValue(TextOnProperty, value); }
        }

        public string TextOff
        {
            get { return (string)GetValue(TextOffProperty); }
            set { SetValue(TextOffProperty, value); }
        }

        public SetDeviceItem SetDeviceItem {
            get { return (SetDeviceItem)GetValue(SetDeviceItemProperty); }
            set { SetValue(SetDeviceItemProperty, value); }
        }

        /// <summary>
        /// When nothing sets a caption, its default comes from AppResources.
        /// </summary>
        public readonly BindableProperty TextOnProperty =
            BindableProperty.Create("TextOn", typeof(string), typeof(ListSwitch), AppResources.TextOn);
        
        public readonly BindableProperty TextOffProperty =
            BindableProperty.Create("TextOff", typeof(string), typeof(ListSwitch), AppResources.TextOff);


        /// <summary>
        /// Registered with no default, so SetDeviceItem stays null until a binding sets it; the
        /// cell binds it to the whole row item.
        /// </summary>
        public static readonly BindableProperty SetDeviceItemProperty =
            BindableProperty.Create("SetDeviceItem", typeof(SetDeviceItem), typeof(ListSwitch));

        public ListSwitch() { }

    }
    public class SetDeviceCell : ViewCell
    {
        private static SetDeviceItem _switchedItem = new SetDeviceItem();
        /// <summary>
        /// Read once, when the class is first used, so every cell sends commands with the same
        /// user's CustomerId.
        /// </summary>
        private static UserProfile _user = RemoteAngel.GetUserProfile();
        private static SetDevicePage _setDevicePage = NavigationController.GetDevicePage();

        /// <summary>
        /// Each new cell overwrites this field; the Toggled handler works from its sender, not from
        /// this field.
        /// </summary>
        private static ListSwitch _switcher;
        /// <summary>
        /// Refreshed from SetDevicePage.DeviceListCount on each toggle; when the count is zero or
        /// less, the toggle does nothing.
        /// </summary>
        private static int _listCount;

        /// <summary>
        /// The page is looked up again here, so the cells act on the device page shown last.
        /// </summary>
        public SetDeviceCell()
        {
            _setDevicePage = NavigationController.GetDevicePage();
            Image img = new Image { HeightRequest = 50, WidthRequest = 50, Aspect= Aspect.AspectFit, HorizontalOptions = LayoutOptions.CenterAndExpand, VerticalOptions = LayoutOptions.CenterAndExpand };


            // Bindings resolve against the row's SetDeviceItem, which the ListView sets as each
            // cell's binding context.
            img.SetBinding<SetDeviceItem>(Image.SourceProperty, m => m.ImageSource);

            Label id = new Label { FontAttributes=FontAttributes.Bold, FontSize=12, TextColor=Color.FromHex("#666") };
            // The format puts the bound value after the localized label, e.g. IconText 12 shows as
            // the label text followed by ": 12".
            id.SetBinding(Label.TextProperty, new Binding("IconText", BindingMode.Default, null, null, Resources.AppResources.IdListItemLabel + ": {0}"));

            Label lic = new Label { FontAttributes = FontAttributes.Bold, FontSize = 12, TextColor = Color.FromHex("#666") };
            lic.SetBinding(Label.TextProperty, new Binding("LicensePlate", BindingMode.Default, null, null, Resources.AppResources.LicensePlateListItemLabel + ": {0}"));

            _switcher = new ListSwitch { HorizontalOptions = LayoutOptions.End, VerticalOptions = LayoutOptions.EndAndExpand, Opacity = 1 };
            // IsToggled binds two-way by default, so SettingStatus already holds the new state
            // when the handler reads it.
            _switcher.SetBinding<SetDeviceItem>(Xamarin.Forms.Switch.IsToggledProperty, m => m.SettingStatus);
            _switcher.SetBinding<SetDeviceItem>(Xamarin.Forms.VisualElement.IsEnabledProperty, m => m.Enabled);
            // Path "." passes the whole row item into the switch, where Switch_Toggled picks it
            // up.
            _switcher.SetBinding(ListSwitch.SetDeviceItemProperty, ".");

            _switcher.Toggled += Switch_Toggled;

            StackLayout imgContainer = App.GetStackContainer(new View[] { img });
            imgContainer.Orientation = StackOrientation.Horizontal;
            imgContainer.HorizontalOptions = LayoutOptions.Start;
            imgContainer.WidthRequest = 50;
            imgContainer.Padding = new Thickness(10, 10, 10, 10);

			StackLayout labelsContainer = App.GetStackContainer(new View[] { id, lic });
            labelsContainer.Orientation = StackOrientation.Horizontal;
            labelsContainer.VerticalOptions = LayoutOptions.CenterAndExpand;
			labelsContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
            labelsContainer.Padding = new Thickness(10, 10, 10, 10);

            StackLayout settingContainer = App.GetStackContainer(new View[] { _switcher });
            settingContainer.Orientation = StackOrientation.Horizontal;
            settingContainer.VerticalOptions = LayoutOptions.CenterAndExpand;
            settingContainer.HorizontalOptions = LayoutOptions.End;
            settingContainer.Padding = new Thickness(10, 10, 10, 10);

			// The outer container stacks image, labels and switch vertically inside a row whose
			// height the list view fixes at 110.
			StackLayout actionsContainer = App.GetStackContainer(new View[] { imgContainer, labelsContainer, settingContainer });
			actionsContainer.Orientation = StackOrientation.Vertical;
			actionsContainer.HorizontalOptions = LayoutOptions.FillAndExpand;
			actionsContainer.Padding = new Thickness(10, 10, 0, 10);

            View = actionsContainer;
        }

        /// <summary>
        /// async void because it is an event handler, so whoever raised Toggled does not wait for
        /// the request to finish.
        /// </summary>
        async void Switch_Toggled(object sender, ToggledEventArgs e) {
            int commandId = _setDevicePage.CommandId;

            SetDeviceCell._listCount = SetDevicePage.DeviceListCount();
            SetDeviceItem switchedItem = ((ListSwitch)sender).SetDeviceItem;
            ListSwitch switcher = (ListSwitch)sender;


            // Skips the toggle when no item is bound, the device list is empty, or the page is
            // searching.
            if(switchedItem != null && _listCount > 0 && !_setDevicePage.IsSearching) {

                // SetListVisibility runs both before the command and after it, with IsBusy set and
                // cleared in between.
                _setDevicePage.SetListVisibility();

                _setDevicePage.IsBusy = true;
                // Command 6 sends privacy directly and disables this switch while it runs; any other
                // command goes through the confirmation alert, which gets the switch to act on.
                if(commandId == 6) {
                    switcher.IsEnabled = false;
                    // Sends the row's ID together with its SettingStatus, which the binding has
                    // already updated to the new switch position.
                    await RemoteAngel.SetPrivacy(new SetPrivacyRequestModel { CommandId = commandId, VehicleId = switchedItem.ID, Enabled = switchedItem.SettingStatus });
                    switcher.IsEnabled = true;
                } else {
                    // This call is not awaited here, so IsBusy is cleared as soon as it returns.
                    AlertHelper.CommandConfirmationAlert(_setDevicePage, _user.CustomerId, switchedItem, commandId, switcher);
                }

                _setDevicePage.IsBusy = false;

                _setDevicePage.SetListVisibility();

            }
        }
    }

    /// <summary>
    /// List whose rows are built from SetDeviceCell at a fixed row height of 110.
    /// </summary>
    public class SetDeviceListView : ListView
    {
        public SetDeviceListView()
        {
            RowHeight = 110;
            VerticalOptions = LayoutOptions.FillAndExpand;
            ItemTemplate = new DataTemplate(typeof(SetDeviceCell));
        }
    }
}
