/*
 * Shows a searchable list of fleet devices for one setting mode and keeps it current over a
 * SignalR connection. The constructor builds the layout, connects, loads the list once the first
 * connect attempt ends, and starts a timer that retries the connection while the page stays in
 * navigation. Each server message, pull-to-refresh or finished connect calls RefreshList.
 * RefreshList maps the mode to a command id, fetches the settings through
 * RetrieveDeviceSettingsList and rebuilds the shared static collection. The search bar narrows
 * what the list shows without changing that collection.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DorteTia.Mobile.Model;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Alrifen.Mobile.SignalR;
using RemoteAngelFleet.Components;
using RemoteAngelFleet.Models;
using RemoteAngelFleet.Resources;
using RemoteAngelFleet.Services.Business;
using Xamarin.Forms;
namespace RemoteAngelFleet.Views
{
    public class SetDevicePage : ContentPage
    {
        /// <summary>
        /// Static, so every instance of the page shares one collection. It is emptied when a page
        /// disappears and rebuilt by RefreshList.
        /// </summary>
        static SmartObservableCollection<SetDeviceItem> _listSource = new SmartObservableCollection<SetDeviceItem>();

        private SearchBar _searchBar;
        private SetDeviceListView _listView;
        private StackLayout _layout;
        /// <summary>
        /// Built from the static _signalRUrl, which is read when the page is constructed.
        /// </summary>
        private SignalRClient _signalRClient = new SignalRClient(_signalRUrl);
        private Grid _gridLayout;
        private Frame _layoutFrame;
        private int _commandId;
        /// <summary>
        /// Set before the page loads, because RefreshList turns this mode into the command id it
        /// sends.
        /// </summary>
        private NavigationController.SetDeviceMode _setDeviceMode = NavigationController.SetDeviceMode.EngineLock;
        private bool _searching;
        /// <summary>
        /// Counts down one per failed reconnect and goes back to 6 after a success. See the timer
        /// in the constructor for when the alert fires.
        /// </summary>
        private int _signalRretry = 6;
        private ActivityIndicator _activityIndicator;

        public int CommandId
        {
            get => _commandId;
            set => _commandId = value;
        }

        public NavigationController.SetDeviceMode SetDeviceMode
        {
            get => _setDeviceMode;
            set => _setDeviceMode = value;
        }

        /// <summary>
        /// Count of the shared collection, which is the same for every instance.
        /// </summary>
        public static int DeviceListCount()
        {
            return SetDevicePage._listSource.Count;
        }

        public bool IsSearching
        {
            get => _searching;
            set => _searching = value;
        }

        /// <summary>
        /// Flips visibility each call, so two calls bring the list back to its first state.
        /// </summary>
        public void SetListVisibility()
        {
            _listView.IsVisible = !_listView.IsVisible;
        }

        public SetDevicePage()
        {
            NavigationPage.SetHasNavigationBar(this, true);

            _gridLayout = new Grid { VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand };
            _layout = new StackLayout { Spacing = 0, VerticalOptions = LayoutOptions.FillAndExpand, HorizontalOptions = LayoutOptions.FillAndExpand, BackgroundColor = Color.White, Opacity = 1 };

            Image imageBack = new Image();
            imageBack.Source = "sfondo_ra_fleet_app_quadrato.png";
            imageBack.VerticalOptions = LayoutOptions.FillAndExpand;
            imageBack.HorizontalOptions = LayoutOptions.FillAndExpand;
            imageBack.Aspect = Aspect.Fill;
            _gridLayout.Children.Add(imageBack);

            _searchBar = new SearchBar
            {
                Placeholder = AppResources.SearchBarTip,
                HeightRequest = 50,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = GetColor(Device.RuntimePlatform),
                BackgroundColor = Color.FromRgb(0, 119, 119),
                Opacity = 1,
                PlaceholderColor = GetColor(Device.RuntimePlatform)
            };
            // Typing and pressing search both re-run the same filter on the current text.
            _searchBar.TextChanged += (object sender, TextChangedEventArgs e) =>
            {
                FilterLocations(_searchBar.Text);
            };
            _searchBar.SearchButtonPressed += (object sender, EventArgs e) =>
            {
                FilterLocations(_searchBar.Text);
            };

            _layout.Children.Add(_searchBar);

            // Set before the first load, so the bound spinner shows while connecting.
            IsBusy = true;
            _activityIndicator = new ActivityIndicator
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Opacity = 1,
                IsRunning = true,
                IsEnabled = true,
                BindingContext = this
            };
            // The indicator binds to the page itself, so IsBusy, which RetrieveDeviceSettingsList
            // sets and resets, controls its visibility.
            _activityIndicator.SetBinding(VisualElement.IsVisibleProperty, new Binding("IsBusy"));

            _layout.Children.Add(_activityIndicator);
            // create the ListView.
            _listView = new SetDeviceListView();
            _listView.SeparatorVisibility = SeparatorVisibility.Default;
            _listView.SeparatorColor = Color.FromRgb(0, 119, 119);
            _listView.ItemsSource = _listSource;
            // A pull gives two handlers: Refreshing clears the shared list and RefreshCommand
            // reloads it.
            _listView.IsPullToRefreshEnabled = true;
            _listView.Refreshing += _listView_Refreshing;
            _listView.RefreshCommand =
              new Command(() =>
              {
                  RefreshList();
              }
               );
            _listView.ItemTapped += (s, e) =>
            {
                // Clearing the selection stops the tapped row from staying highlighted.
                if (e.Item == null) return;
                ((ListView)s).SelectedItem = null;
            };
            _layout.Children.Add(_listView);
            _layoutFrame = new Frame
            {
                BackgroundColor = Color.Transparent,
                OutlineColor = Color.Transparent,
                Padding = new Thickness(10),
                HasShadow = false
            };
            _layoutFrame.Content = _layout;
            _gridLayout.Children.Add(_layoutFrame);

            Content = _gridLayout;
            Disappearing += SetDevicePage_Disappearing;

            // A continuation runs only after the task has finished, and IsCompleted is also true
            // for a faulted task. So the first load happens whether or not the connect succeeded.
            _signalRClient.Start().ContinueWith(task =>
            {
                if (task.IsCompleted)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        RefreshList();
                    });
            });
            // This 5-second check runs while the page is in the navigation stack and ends once it
            // is popped. Each tick with no connection starts another connect attempt.
            Device.StartTimer(TimeSpan.FromSeconds(5.0), () =>
            {
                if (!SignalRClient.IsConnected)
                {
                    _signalRClient.Start().ContinueWith(task =>
                        {
                            // Trace: six failures in a row take the counter from 6 to 0. The
                            // seventh failure finds 0 and shows the delay alert, then leaves -1.
                            // Later failures keep going below zero with no new alert, until a
                            // success resets the counter to 6.
                            if (task.IsFaulted)
                            {
                                // reconnect failed. wait for 5 seconds before retrying
                                if (_signalRretry == 0)
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        AlertHelper.DelayAlert(this);
                                    });
                                _signalRretry = _signalRretry - 1;

                            }
                            else
                                _signalRretry = 6;
                        }
                    );
                }
                // Returning false stops the timer. Once the page has no parent, ticking ends.
                return Parent != null;
            });
            // Every message causes a full reload, moved to the main thread because the event may
            // be raised on another one.
            _signalRClient.OnMessageReceived += () =>
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            RefreshList();
                        });
        }

        void _listView_Refreshing(object sender, EventArgs e)
        {
            _listSource.Clear();
        }

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
        }

        void SetDevicePage_Disappearing(object sender, EventArgs e)
        {
            // Because the collection is static, clearing it here keeps the old rows from showing
            // when the page is next opened.
            _listSource.Clear();
        }

        /// <summary>
        /// The list is cleared when the fetch returns, so overlapping reloads don't both append. A
        /// null result, or a null result list, shows the connection alert. An empty list shows
        /// none.
        /// </summary>
        private async void RefreshList()
        {
            _listView.IsRefreshing = true;
            // Modes not listed here keep the previous CommandId, which is 0 on a new page.
            switch (SetDeviceMode)
            {
                case NavigationController.SetDeviceMode.EngineLock:
                    CommandId = 1;
                    break;
                case NavigationController.SetDeviceMode.Service:
                    CommandId = 2;
                    break;
                case NavigationController.SetDeviceMode.ParkingProtection:
                    CommandId = 5;
                    break;
                case NavigationController.SetDeviceMode.Privacy:
                    CommandId = 6;
                    break;
            }
            DeviceSettingsList deviceList = await RetrieveDeviceSettingsList(CommandId);
            _listSource.Clear();
            if (deviceList != null && deviceList.DeviceSettingsResultList != null)
            {
                foreach (DeviceSettings device in deviceList.DeviceSettingsResultList)
                {
                    // Only command 6 with DeviceStatus 1 is changed before the item is built. All
                    // other devices are added as they came back.
                    if (CommandId == 6 && device.DeviceStatus == 1)
                    {
                        // imposto switch Privacy su true e mantengo il device nella lista
                        device.Enabled = true;
                        device.IconType = "19";
                    }
                    _listSource.Add(SetDeviceItem.CreateFromDeviceSettings(device));
                }
            }
            else
                Device.BeginInvokeOnMainThread(() =>
                {
                    AlertHelper.ConnectionErrorAlert(this);
                });
            // Ends the spinner on every path, including the alert path.
            _listView.EndRefresh();
        }

        internal void FilterLocations(string filter)
        {
            IsSearching = true;
            // An empty or whitespace filter brings back the full shared collection, so later
            // reloads appear in the list.
            if (string.IsNullOrWhiteSpace(filter))
                _listView.ItemsSource = _listSource;
            else
            {
                // Matching ignores case on both sides. A null IconText counts as empty, while
                // LicensePlate is used directly. Example: the filter "ab" matches the plate
                // "XAB123", because both are lowered and "xab123" contains "ab".
                _listView.ItemsSource = _listSource.Where(x => (x.IconText ?? "").ToLower().Contains(filter.ToLower()) || x.LicensePlate.ToLower().Contains(filter.ToLower()));
            }
            _listView.EndRefresh();
            IsSearching = false;
        }

        private async Task<DeviceSettingsList> RetrieveDeviceSettingsList(int requestCommand)
        {
            // Stays null if the call returns nothing, which RefreshList treats as a connection
            // error.
            DeviceSettingsList settingsList = null;
            try
            {
                // The finally block resets IsBusy even when the call throws. The exception itself
                // is not caught here and goes on to RefreshList.
                IsBusy = true;
                settingsList = await RemoteAngel.DeviceSettingsList(requestCommand);
            }
            finally
            {
                IsBusy = false;
            }
            return settingsList;
        }

        Color GetColor(string device)
        {
            Color color = Color.White;
            // The switch reads the platform directly. A platform not listed here keeps the default
            // white.
            switch (Xamarin.Forms.Device.RuntimePlatform)
            {
                case Device.iOS:
                    color = Color.FromHex("#666");
                    break;
                case Device.Android:
                    color = Color.White;
                    break;
                case "WinPhone":
                    color = Color.FromHex("#587997");
                    break;
            }
            return color;
        }

        static string _signalRUrl = Globals.BaseAddress;

        private void ShowConnectionError()
        {
            AlertHelper.ConnectionErrorAlert(this);
        }
    }
}
