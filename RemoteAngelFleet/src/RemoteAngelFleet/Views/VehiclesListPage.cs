/*
 * Shows a searchable, pull-to-refresh list of fleet vehicles over a background image. Each time
 * the page appears it fetches the fleet through RemoteAngel.GetFleetListAsync, sorts it and
 * appends VehicleItem rows to one observable collection. That collection is cleared on
 * pull-to-refresh and when the page disappears. The search bar points the list at a filtered view
 * of the collection, and tapping a row sends the item with the current vehicle mode through
 * BaseNavigationController.Notify.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

using DorteTia.Mobile.Model;
using DorteTia.Mobile.Views;
using Alrifen.InfoSmartCity.Common.Model;
using Alrifen.InfoSmartCity.Common.Model.Integration;

using RemoteAngelFleet.Resources;
using RemoteAngelFleet.Services.Business;

namespace RemoteAngelFleet.Views
{
	public class VehiclesListPage : ContentPage
	{
		private SearchBar _searchBar;
		private VehicleListView _listView;

		/// <summary>
		/// Single store of rows; filtering only wraps it in a query and never changes its contents.
		/// </summary>
		private SmartObservableCollection<VehicleItem> _listSource = new SmartObservableCollection<VehicleItem>();

		/// <summary>
		/// Guard flag set inside RetrieveVehiclesList's try and reset in its finally, so a failed
		/// fetch cannot leave it set.
		/// </summary>
		private bool _isRetrieving;

		/// <summary>
		/// Sent unchanged alongside each tapped vehicle in the selection notification.
		/// </summary>
		private NavigationController.VehicleMode _vehicleMode;

		private StackLayout _layout;
		private Grid _gridLayout;
		private Frame _layoutFrame;

		private ActivityIndicator _activityIndicator;

		public VehiclesListPage()
		{
			Title = AppResources.VehiclesListBarTitle;

			NavigationPage.SetHasNavigationBar(this, true);


			// create the main layout 
			_gridLayout = new Grid
			{
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand
			};

			_layout = new StackLayout()
			{
				Spacing = 0,
				VerticalOptions = LayoutOptions.FillAndExpand,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				BackgroundColor = Color.White,
				Opacity = 1
			};

			// background image
			var bckImg = new Image();
			bckImg.Source = "sfondo_ra_fleet_app_quadrato.png";
			bckImg.VerticalOptions = LayoutOptions.FillAndExpand;
			bckImg.HorizontalOptions = LayoutOptions.FillAndExpand;
			bckImg.Aspect = Aspect.AspectFill;
			_gridLayout.Children.Add(bckImg);


			_searchBar = new SearchBar
			{
				Placeholder = AppResources.SearchBarTip,
				HeightRequest = 50,
				HorizontalOptions = LayoutOptions.FillAndExpand,
				TextColor = this.GetColor(Device.RuntimePlatform),
				BackgroundColor = Color.FromRgb(0, 119, 119),
				Opacity = 1,
				PlaceholderColor = this.GetColor(Device.RuntimePlatform)
			};
			// Typing and pressing the search button both re-run the same filter on the current
			// text.
			_searchBar.TextChanged += (sender, e) => { this.FilterLocations(_searchBar.Text); };
			_searchBar.SearchButtonPressed += (sender, e) => { this.FilterLocations(_searchBar.Text); };

			_layout.Children.Add(_searchBar);

			// progress ring
			_activityIndicator = new ActivityIndicator
			{
				HorizontalOptions = LayoutOptions.CenterAndExpand,
				VerticalOptions = LayoutOptions.CenterAndExpand,
				Opacity = 1,
				IsRunning = true,
				IsEnabled = true,
				BindingContext = this
			};
			// BindingContext is the page itself, so the indicator is visible only while the page's
			// IsBusy is true, which RetrieveVehiclesList sets for the duration of a fetch.
			_activityIndicator.SetBinding(IsVisibleProperty, "IsBusy");
			_layout.Children.Add(_activityIndicator);

			// list staff
			_listView = new VehicleListView(ListViewCachingStrategy.RecycleElement)
			{
				SeparatorVisibility = SeparatorVisibility.Default,
				SeparatorColor = Color.FromRgb(0, 119, 119),
				ItemsSource = _listSource,
				IsPullToRefreshEnabled = true,
				RefreshCommand = new Command(() => { this.RefreshList(); })				
			};
			// Pulling the list empties the collection here while RefreshCommand reloads it, so a
			// refresh replaces rows instead of appending a second copy.
			_listView.Refreshing += _listView_Refreshing;
			_listView.ItemTapped += (s, e) =>
			{
				if (e.Item == null) return;
			
				// Reads SelectedItem rather than e.Item, then clears the selection so the
				// highlight goes away and the same row can be tapped again.
				VehicleItem item = ((ListView)s).SelectedItem as VehicleItem;
				BaseNavigationController.Notify(NavigationController.VEHICLESELECTEDEVENT, new object[] { item, _vehicleMode });
				((ListView)s).SelectedItem = null;
			};
			_layout.Children.Add(_listView);

			// frame layout
			_layoutFrame = new Frame
			{
				Padding = new Thickness(10, 10, 10, 10),
				BackgroundColor = Color.Transparent,
				OutlineColor = Color.Transparent,
				HasShadow = false,
				Content = _layout
			};
			_gridLayout.Children.Add(_layoutFrame);


			Content = _gridLayout;

			this.Appearing += VehiclesListPage_Appearing;
			this.Disappearing += VehiclesListPage_Disappearing;
		}

		// color for search bar
		private Color GetColor(string device)
		{
			// Any platform not matched below keeps white text.
			Color searchBarTxtColor = Color.White;
			switch (device)
			{
				case Device.iOS:
					searchBarTxtColor = Color.FromHex("#666");
					break;
				case Device.Android:
					searchBarTxtColor = Color.White;
					break;
				case "WinPhone":
					searchBarTxtColor = Color.FromHex("#587997");
					break;
			}
			return searchBarTxtColor;
		}

        
		/// <summary>
		/// Modalità di funzionamento per la che può essere impostata per la pagina alçista mezzi.
		/// </summary>
		public NavigationController.VehicleMode VehicleMode
		{
			get { return _vehicleMode; }
			set { _vehicleMode = value; }
		}

        /// <summary>
        /// Al refresh svuota la lista in modo da consentire l'aggiornamento. 
        /// Seppur presente i wrapper per ICollection non riesce a trovare questo metodo. 
        /// Inaspettatamente
        /// </summary>
        private void _listView_Refreshing(object sender, EventArgs e)
        {
            _listSource.Clear();
        }

        protected override void OnSizeAllocated(double width, double height)
		{
			base.OnSizeAllocated(width, height);
		}

		private void VehiclesListPage_Appearing(object sender, EventArgs e)
		{
			this.RefreshList();
		}

		private void VehiclesListPage_Disappearing(object sender, EventArgs e)
		{
            // Emptying on disappear lets the reload on the next Appearing start from no rows.
            _listSource.Clear();
        }

		/// <summary>
		/// A null result shows the connection error alert on the main thread. An empty list from an
		/// overlapping call adds nothing. EndRefresh runs unless the fetch throws, stopping the
		/// pull-to-refresh spinner.
		/// </summary>
		private async void RefreshList()
		{
			List<Vehicle> list_vehicle = await RetrieveVehiclesList();
			if(list_vehicle != null)
				foreach (Vehicle v in list_vehicle)
				{
					_listSource.Add(VehicleItem.CreateFromVehicle(v));
				}
			else
				Device.BeginInvokeOnMainThread(() => { AlertHelper.ConnectionErrorAlert(this);});

			_listView.EndRefresh();
		}


		/// <summary>
		/// An empty or whitespace filter restores the full collection. Otherwise it matches a
		/// case-insensitive substring in IconText, LicensePlate or Driver, with null IconText or
		/// Driver treated as empty; for example, "ab" matches plate "XAB123".
		/// </summary>
		internal void FilterLocations(string filter)
		{
			// reset list
			if (String.IsNullOrWhiteSpace(filter))
				_listView.ItemsSource =  _listSource;
			else
				_listView.ItemsSource = _listSource.Where(x =>
                     (x.IconText ?? "").ToLower().Contains(filter.ToLower()) ||
                     x.LicensePlate.ToLower().Contains(filter.ToLower()) ||
                     (x.Driver ?? "").ToLower().Contains(filter.ToLower()));
			_listView.EndRefresh();
		}

		/// <summary>
		/// Returns null when the service result is null. Vehicles are ordered by Status descending,
		/// then by LicensePlate ascending among equal statuses.
		/// </summary>
		private async Task<List<Vehicle>> RetrieveVehiclesList()
		{
            // Only one retrieval runs at a time; an overlapping call returns an empty list at once
            // instead of waiting for the one in progress, which fills the list.
            if (_isRetrieving)
                return new List<Vehicle>();
            
            try
            {                
                // Set inside the try so the finally clears both flags even when the service call
                // throws.
                _isRetrieving = true;
                this.IsBusy = true;
				var list = (await RemoteAngel.GetFleetListAsync())?.Fleet
					.OrderByDescending(v => v.Status)
					.ThenBy(v => v.LicensePlate)
					.ToList();
				return list;
            }
            finally
            {
                _isRetrieving = false;
                this.IsBusy = false;
            }

		}
	}

}
