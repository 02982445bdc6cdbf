/*
 * Shows a fleet map page with three modes: a clustered pin for every vehicle (Default), one
 * vehicle's route over a chosen interval (HistoryTracking), and one vehicle's route over the last
 * two hours with a countdown to the next reload (RealtimeTracking). Refresh picks the mode's work,
 * and RetrieveVehiclesList or RetrieveVehicleRoute fetch data from RemoteAngel and redraw the
 * shared App.Map. The _isRetrieving flag keeps a second fetch from starting while one is running,
 * and it is cleared in a finally block. The toolbar item, map-type button, zoom-out frame and
 * countdown frame are shown or removed to suit the current mode.
 */
using DorteTia.Mobile;
using DorteTia.Mobile.Model;
using Alrifen.Dialogs;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Alrifen.Mobile.Model;
using Microsoft.AspNet.SignalR.Client;
using RemoteAngelFleet.Resources;
using RemoteAngelFleet.Services.Business;
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Maps;

namespace RemoteAngelFleet.Views
{
    public class FleetManagementPage : ContentPage
    {
        /// <summary>
        /// Counter shown in the countdown label. ResetCounter sets it to 60 and RefreshCountdown
        /// lowers it until it passes zero.
        /// </summary>
        public int CountdownValue { get; set; }

        #region private members

        /// <summary>
        /// The fields below start at their type defaults, so a new page is in FleetMode.Default
        /// with no vehicle selected and no centering requested.
        /// </summary>
        private int _vehicleId = default(int);
        private bool _doCenterRegion = default(bool);
        private VehiclePinPointState _vehicleState = default(VehiclePinPointState);
        /// <summary>
        /// Guard shared by both retrieve methods. While true, a new retrieve call returns at once
        /// and does nothing.
        /// </summary>
        private bool _isRetrieving = default(bool);
        private FleetMode _fleetMode = default(FleetMode);
        private OriginCaller _originCaller = default(OriginCaller);
        private AbsoluteLayout _layout;
        private Button _btnSelectMapType;
        private ToolbarItem _itemVehiclesList;
        private ToolbarItem _itemSelectInterval;
        private Frame _zoomOutFrame, _countdownFrame;
        private Label _countdownLabel;
        private CustomIntervalDialog _intervalDialog;

        /// <summary>
        /// Set after the first OnAppearing, so App.Map.SetSize runs only once for this page.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// Time window sent with the route request. Realtime refreshes set it to the last two
        /// hours, and the interval dialog sets it for history mode.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;

        /// <summary>
        /// Last orientation reported through App.OnOrientationChanged. OnSizeAllocated reads it to
        /// choose which element gets a height request.
        /// </summary>
        private StackOrientation _orientation = StackOrientation.Vertical;
        private string _dateTimeFormat;
        ActivityIndicator _busyIndicator;

        #endregion

        private FleetManagementPage()
        {
            Title = AppResources.RATitle;

            // The shared map must exist before GetContent adds it to the layout.
            if (App.Map == null)
                App.InitializeMapView();

            StackLayout sl = new StackLayout();

            // GetContent assigns _layout, so it has to run before the zoom-out container is
            // overlaid on _layout below.
            sl.Children.Add(GetContent());
            Content = sl;

            this.Appearing += FleetManagementPage_Appearing;
            this.Disappearing += FleetManagementPage_Disappearing;

            Image zoomOut = new Image {
                Source = "zoom_out.png",
                BackgroundColor = Color.Transparent
            };

            zoomOut.GestureRecognizers.Add(new TapGestureRecognizer
            {
                Command = new Command(() => ZoomOut()),
                NumberOfTapsRequired = 1
            });

            _zoomOutFrame = new Frame
            {
                Padding = 0,
                HasShadow = false,
                OutlineColor = Color.FromRgb(0, 119, 119),
                BackgroundColor = Color.White,
                Opacity = 0.6,
                IsVisible = false,
                Content = zoomOut
            };

            var container = new StackLayout()
            {
                BackgroundColor = Color.Transparent,
                Padding = new Thickness(3, 0, 0, 25),
                Children = { _zoomOutFrame }
            };

            // The zoom-out frame is always in the layout, starting hidden. AddZoomOutButton and
            // RemoveZoomOutButton only toggle its visibility.
            DorteTia.Mobile.App.OverlapView(_layout, container, App.AbsoluteLayoutPosition.TopLeft);

            _countdownLabel = new Label()
            {
                BackgroundColor = Color.Transparent,
                TextColor = Color.FromRgb(0, 119, 119),
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                WidthRequest = 50,
                HeightRequest = 30,
                Text = "0",
                FontSize = 20
            };

            // Built once here, but only added to the layout by AddCountdownLabel after a realtime
            // route load. RemoveCountdownLabel takes it out again.
            _countdownFrame = new Frame
            {
                Padding = 1,
                Content = _countdownLabel,
                BackgroundColor = Color.White,
                OutlineColor = Color.FromRgb(0, 119, 119),
                VerticalOptions = LayoutOptions.CenterAndExpand,
                HorizontalOptions = LayoutOptions.Center,
                HasShadow = false
            };

            _dateTimeFormat = AppResources.DateTimeFormat;
        }

        /// <summary>
        /// Resolves the global ISupportStandBy service. Refresh passes true only in
        /// RealtimeTracking mode, and other modes and page disappearance pass false.
        /// </summary>
        public void StandByEnabler(bool enabled)
        {
            DependencyService.Get<ISupportStandBy>(DependencyFetchTarget.GlobalInstance)
                    .EnableStandBy(enabled);
        }

        public int VehicleId
        {
            get
            {
                return _vehicleId;
            }
            set
            {
                _vehicleId = value;
            }
        }

        public VehiclePinPointState VehicleState
        {
            get
            {
                return _vehicleState;
            }
            set
            {
                _vehicleState = value;
            }
        }

        public bool DoCenterRegion
        {
            get
            {
                return _doCenterRegion;
            }
            set
            {
                _doCenterRegion = value;
            }
        }

        public FleetMode FleetMode
        {
            get
            {
                return _fleetMode;
            }
            set
            {
                _fleetMode = value;
            }
        }

        public OriginCaller OriginCaller
        {
            get
            {
                return _originCaller;
            }
            set
            {
                _originCaller = value;
            }
        }

        /// <summary>
        /// Each time the page shows, it resets the countdown to 60, reloads data for the current
        /// mode, sizes the map on first show only, and subscribes to orientation changes.
        /// </summary>
        protected override void OnAppearing()
        {
            ResetCounter();

            // Clears the picker-open flag on WinPhone, so a later CloseIntervalDialog is not held
            // back by a stale value.
            if (Device.RuntimePlatform == "WinPhone" && _intervalDialog != null)
            {
                _intervalDialog.PickerOpened = false;
            }

            Refresh();

            if (!_initialized)
            {
                App.Map.SetSize(Content.Width, Content.Height);
                _initialized = true;
            }

            // Removing the handler before adding it keeps a repeated OnAppearing from subscribing
            // twice. Disappearing removes it again.
            App.OnOrientationChanged -= OnMapOrientationChanged;
            App.OnOrientationChanged += OnMapOrientationChanged;
        }

        protected override bool OnBackButtonPressed()
        {
            // Returns true when NavigationController handles the back navigation, and otherwise
            // falls back to the default back behaviour.
            return NavigationController.NavigateBack(this) || base.OnBackButtonPressed();
        }

        /// <summary>
        /// Clears the map, hides the zoom-out frame, countdown and interval dialog, then switches a
        /// tracking mode back to Default. Refresh then reloads the full vehicle list.
        /// </summary>
        protected void ZoomOut()
        {
            App.Map.Clear();
            RemoveZoomOutButton();
            RemoveCountdownLabel();
            CloseIntervalDialog();

            switch (FleetMode)
            {
                case FleetMode.HistoryTracking:
                case FleetMode.RealtimeTracking:
                    FleetMode = FleetMode.Default;
                    Refresh();
                    break;
            }
        }

        /// <summary>
        /// Delegates all setup to the private constructor. The mode argument is not used in the
        /// body.
        /// </summary>
        public FleetManagementPage(FleetMode mode = FleetMode.Default) : this()
        {
        }

        #region Event Handler

        private void FleetManagementPage_Appearing(object sender, EventArgs e)
        {
        }

        internal void Clear()
        {
            App.Map.Clear();
        }

        /// <summary>
        /// Undoes what the page set while visible: the orientation subscription, an open interval
        /// dialog, and the stand-by state.
        /// </summary>
        private void FleetManagementPage_Disappearing(object sender, EventArgs e)
        {
            App.OnOrientationChanged -= OnMapOrientationChanged;
            CloseIntervalDialog();
            StandByEnabler(false);
        }

        #endregion

        #region Map

        /// <summary>
        /// Clearing _isRetrieving first lets this refresh start a fetch even if a previous one has
        /// not reached its finally block.
        /// </summary>
        internal void Refresh()
        {
            _isRetrieving = false;

            switch (FleetMode)
            {
                case FleetMode.RealtimeTracking:
                    // Realtime mode always asks for the two hours up to now. History mode reuses
                    // the dates stored by IntervalButtonClicked.
                    _startDate = DateTime.Now.AddHours(-2);
                    _endDate = DateTime.Now;
                    AddZoomOutButton();
                    SetMapTitle();
                    RetrieveVehicleRoute();
                    StandByEnabler(true);
                    break;

                case FleetMode.HistoryTracking:
                    RemoveMapTitle();
                    RetrieveVehicleRoute();
                    AddZoomOutButton();
                    RemoveCountdownLabel();
                    StandByEnabler(false);
                    break;

                case FleetMode.Default:
                    RemoveMapTitle();
                    RetrieveVehiclesList();
                    RemoveZoomOutButton();
                    RemoveCountdownLabel();
                    StandByEnabler(false);
                    break;
            }
        }

        private void SetMapTitle()
        {
            // Looks up the plate in the cached fleet list, matched on VehicleId. If no vehicle
            // matches, the current title is kept.
            Vehicle vehicle = RemoteAngel.GetCachedFleetList().Fleet.FirstOrDefault(v => v.VehicleId == VehicleId);

            if (vehicle != null)
            {
                Title = AppResources.TrackingStr + " - " + vehicle.LicensePlate;
            }
        }

        private void RemoveMapTitle()
        {
            Title = AppResources.AppTitle;
        }

        /// <summary>
        /// Height for the map-type button on each platform. A platform not listed gets 0.
        /// </summary>
        private static int GetHeightRequest(string device)
        {
            int height = 0;

            switch (device)
            {
                case Device.iOS:
                    height = 35;
                    break;
                case Device.Android:
                    height = 40;
                    break;
                case "WinPhone":
                    height = 35;
                    break;
            }

            return height;
        }

        private AbsoluteLayout GetContent()
        {
            // The button's text names the map type a tap will switch to, so it starts with the
            // satellite label while the map is in street view.
            _btnSelectMapType = new Button()
            {
                FontSize = 15.0,
                Text = " " + AppResources.SatString + " ",
                TextColor = Color.FromRgb(0, 119, 119),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
                BorderColor = Color.FromRgb(0, 119, 119),
                BorderWidth = 1
            };

            _btnSelectMapType.Clicked += (s, e) => ChangeMapType();
            _btnSelectMapType.HeightRequest = GetHeightRequest(Device.RuntimePlatform);

            _busyIndicator = new ActivityIndicator()
            {
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                VerticalOptions = LayoutOptions.CenterAndExpand,
                Opacity = 1.0,
                Color = Color.Gray,
                IsVisible = false
            };

            _layout = new AbsoluteLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            // The map fills the whole absolute layout through proportional bounds (0, 0, 1, 1).
            // The busy indicator is added after it with the same bounds, so it draws on top.
            App.Map.IsShowingUser = false;
            App.Map.VerticalOptions = LayoutOptions.FillAndExpand;
            App.Map.HorizontalOptions = LayoutOptions.FillAndExpand;
            _layout.Children.Add(App.Map);
            AbsoluteLayout.SetLayoutFlags(App.Map, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(App.Map, new Rectangle(0, 0, 1, 1));

            _layout.Children.Add(_busyIndicator);
            AbsoluteLayout.SetLayoutFlags(_busyIndicator, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(_busyIndicator, new Rectangle(0, 0, 1, 1));

            return _layout;
        }

        /// <summary>
        /// Toggles only between Street and Hybrid, updating the button text to name the other type.
        /// Any other MapType leaves both unchanged.
        /// </summary>
        private void ChangeMapType()
        {
            switch (App.Map.MapType)
            {
                case MapType.Street:        // from "map" to "hybrid"
                    _btnSelectMapType.Text = " " + AppResources.MapString + " ";
                    App.Map.MapType = MapType.Hybrid;
                    break;

                case MapType.Hybrid:        // from "hybrid" to "map"
                    _btnSelectMapType.Text = " " + AppResources.SatString + " ";
                    App.Map.MapType = MapType.Street;
                    break;
            }
        }

        void OnMapOrientationChanged(StackOrientation orientation, System.EventArgs e)
        {
            _orientation = orientation;
        }

        /// <summary>
        /// In horizontal orientation the whole layout is shortened by 30 units, and in vertical
        /// orientation the map height is set to the full allocated height. In both cases the map
        /// width follows the page width.
        /// </summary>
        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);

            App.Map.WidthRequest = width;

            if (_orientation == StackOrientation.Horizontal)
            {
                _layout.HeightRequest = height - 30;
            }
            else
            {
                App.Map.HeightRequest = height;
            }
        }

        private void AddZoomOutButton()
        {
            _zoomOutFrame.IsVisible = true;
        }

        private void RemoveZoomOutButton()
        {
            _zoomOutFrame.IsVisible = false;
        }

        /// <summary>
        /// The Contains check keeps repeated realtime loads from overlaying the countdown frame
        /// twice.
        /// </summary>
        private void AddCountdownLabel()
        {
            if(!_layout.Children.Contains(_countdownFrame))
            {
                Alrifen.Mobile.App.OverlapView(_layout, _countdownFrame, App.AbsoluteLayoutPosition.BottomLeft);
            }
        }

        private void RemoveCountdownLabel()
        {
            if (_layout.Children.Contains(_countdownFrame))
            {
                _layout.Children.Remove(_countdownFrame);
            }
        }

        /// <summary>
        /// Imposta le coordinate di locazione dei bottoni contenuti sulla mappa
        /// </summary>
        private static App.AbsoluteLayoutPosition GetMapButtonPosition(string device)
        {
            // BottomLeft is the fallback for any platform not matched below.
            App.AbsoluteLayoutPosition absLayoutPos = App.AbsoluteLayoutPosition.BottomLeft;

            switch (device)
            {
                case Device.iOS:
                    absLayoutPos = App.AbsoluteLayoutPosition.TopCenter;
                    break;
                case Device.Android:
                    absLayoutPos = App.AbsoluteLayoutPosition.TopRight;
                    break;
                case "WinPhone":
                    absLayoutPos = App.AbsoluteLayoutPosition.TopRight;
                    break;
            }

            return absLayoutPos;
        }

        /// <summary>
        /// Added only if absent, since both retrieve methods call this on every load.
        /// </summary>
        private void AddMapTypeButton()
        {
            if(!_layout.Children.Contains(_btnSelectMapType))
            {
                Alrifen.Mobile.App.OverlapView(_layout, _btnSelectMapType, GetMapButtonPosition(Device.RuntimePlatform));
            }
        }

        private void RemoveMapTypeButton()
        {
            if (_layout.Children.Contains(_btnSelectMapType))
            {
                _layout.Children.Remove(_btnSelectMapType);
            }
        }

        /// <summary>
        /// Event-handler form of the navigation to the tracking vehicle list.
        /// </summary>
        private void BtnVehiclesList_Clicked(object sender, System.EventArgs e)
        {
            BaseNavigationController.NavigateTo(NavigationController.VEHICLESLISTTRACKING);
        }

        /// <summary>
        /// Parameterless form, passed as the activation action of the vehicles-list toolbar item.
        /// </summary>
        private void BtnVehiclesList_Clicked()
        {
            BaseNavigationController.NavigateTo(NavigationController.VEHICLESLISTTRACKING);
        }

        /// <summary>
        /// Fetches the fleet, builds one VehiclePinPoint with a map pin for each vehicle, and sets
        /// the toolbar for list mode. In Default mode it then redraws the map with clustering and
        /// fits the view to all pins. Being async void, any exception from the fetch is not
        /// returned to the caller, but the finally block still clears the guard and hides the busy
        /// indicator.
        /// </summary>
        private async void RetrieveVehiclesList()
        {
            if (!_isRetrieving)
            {
                _isRetrieving = true;
                ShowBusyIndicator();

                try
                {
                    List<PinPoint> pinsList = new List<PinPoint>();
                    var fleetList = await RemoteAngel.GetFleetListAsync();

                    foreach (var vehicle in fleetList.Fleet)
                    {
                        // State is chosen in order: IconType "19" gives Stopover, then Status "R"
                        // gives Run, then Status "V" gives Halt, and anything else gives Unknown.
                        // For example, IconType "19" with Status "R" still gives Stopover.
                        var vp = new VehiclePinPoint()
                        {
                            LicensePlate = vehicle.LicensePlate,
                            Driver = vehicle.Driver,
                            Model = vehicle.Model,
                            State = vehicle.IconType == "19" ?          // IconType 19 --> stopover type
                                VehiclePinPointState.Stopover : vehicle.Status == "R" ?
                                    VehiclePinPointState.Run : vehicle.Status == "V" ?
                                        VehiclePinPointState.Halt : VehiclePinPointState.Unknown,
                            VehicleId = vehicle.VehicleId,
                            Address = "...",
                            Id = vehicle.VehicleId.ToString()
                        };

                        // The pin label and address come from the pin point's own title and
                        // snippet, so those members are filled first.
                        vp.Pin = new Pin()
                        {
                            Type = PinType.Place,
                            Position = new Position(vehicle.Latitude, vehicle.Longitude),
                            Label = vp.GetTitle(),
                            Address = vp.GetSnippet()
                        };

                        pinsList.Add(vp);
                    }

                    // Removes the interval item from route mode and replaces any earlier
                    // vehicles-list item, so exactly one vehicles-list item is added per load.
                    if (_itemSelectInterval != null && ToolbarItems.Contains(_itemSelectInterval))
                    {
                        ToolbarItems.Remove(_itemSelectInterval);
                    }

                    if (_itemVehiclesList != null && ToolbarItems.Contains(_itemVehiclesList))
                    {
                        ToolbarItems.Remove(_itemVehiclesList);
                    }

                    _itemVehiclesList = new ToolbarItem(AppResources.VehiclesListStr, "ic_vehicle_list.png", BtnVehiclesList_Clicked, ToolbarItemOrder.Default, 0);
                    ToolbarItems.Add(_itemVehiclesList);
                    AddMapTypeButton();

                    switch (FleetMode)
                    {
                        case FleetMode.Default:
                            // Suspends map refresh while clearing and adding pins. ResumeRefresh
                            // runs in the finally block.
                            App.Map.SuspendRefresh();
                            App.Map.Clear();
                            App.Map.IsClusteringEnabled = true;
                            App.Map.AddPins(pinsList);
                            double radius;
                            // Computes a center and radius over every pin position. The radius is
                            // then read as miles to build the span the map moves to.
                            var center = DorteTia.Mobile.Geo.Helpers.CalculateCenterAndRadius(
                                new List<Position>(pinsList.Select(pp => pp.Pin.Position)), out radius);

                            var ms = MapSpan.FromCenterAndRadius(center, Distance.FromMiles(radius));
                            App.Map.MoveToRegion(ms);
                            break;
                    }
                }
                finally
                {
                    _isRetrieving = false;
                    App.Map.ResumeRefresh();
                    HideBusyIndicator();
                }
            }
        }

        /// <summary>
        /// Loads one vehicle's route for _startDate to _endDate and draws it. Moving points form a
        /// line with start and end pins, and each stopover gets a pin showing its duration. The
        /// optional callback runs in the finally block, after the guard is cleared. If the guard is
        /// already set, nothing runs, including the callback.
        /// </summary>
        private async void RetrieveVehicleRoute(Action onRetrieved = null)
        {
            if (!_isRetrieving)
            {
                _isRetrieving = true;
                ShowBusyIndicator();

                // Route mode swaps the vehicles-list item for the interval item, and adds the
                // interval item only if it is not already present.
                if (_itemVehiclesList != null && ToolbarItems.Contains(_itemVehiclesList))
                {
                    ToolbarItems.Remove(_itemVehiclesList);
                }

                if (_itemSelectInterval == null || !ToolbarItems.Contains(_itemSelectInterval))
                {
                    _itemSelectInterval = new ToolbarItem(AppResources.SelectIntervalStr, "ic_interval_dialog.png", BtnSelectInterval_Clicked, ToolbarItemOrder.Default, 0);
                    ToolbarItems.Add(_itemSelectInterval);
                }

                AddMapTypeButton();

                try
                {
                    var vehicleRoute = await RemoteAngel.GetVehicleRouteAsync(new GetVehicleRouteRequest
                    {
                        VehicleId = VehicleId,
                        StartDate = _startDate,
                        EndDate = _endDate
                    });

                    // A null result is reported with a connection alert posted to the main thread,
                    // and the map is left as it was.
                    if (vehicleRoute == null)
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            AlertHelper.ConnectionErrorAlert(this);
                        });
                    }
                    else
                    {
                        // The line joins the non-stopover positions in the order the service
                        // returned them.
                        var redLine = (Shape)vehicleRoute.VehiclePositionsList
                                                   .Where(vp => !vp.IsStopover)
                                                   .Select(vp => new DorteTia.Mobile.Model.Point(vp.Latitude, vp.Longitude))
                                                   .ToArray();

                        redLine.IsOpen = true;

                        var routeItems = new List<PinPoint>();

                        if (vehicleRoute.VehiclePositionsList.Count > 0)
                        {
                            // start-end points
                            if (vehicleRoute.VehiclePositionsList.Any(vp => !vp.IsStopover))
                            {
                                // Start and end pins come from the first and last non-stopover
                                // positions. Stopovers never supply them.
                                var endRoute = vehicleRoute.VehiclePositionsList.Where(vp => !vp.IsStopover).Last();
                                var startRoute = vehicleRoute.VehiclePositionsList.Where(vp => !vp.IsStopover).First();

                                routeItems.Add(new StartRoutePinPoint()
                                {
                                    VehicleId = VehicleId,
                                    PositionDate = endRoute.PositionDate,
                                    Speed = endRoute.Speed,
                                    Pin = new Pin()
                                    {
                                        Label = "",
                                        Position = new Position(endRoute.Latitude, endRoute.Longitude)
                                    }
                                });

                                // This pin's state is Stopover when the position's IconType is
                                // "19", and otherwise the VehicleState property set on the page.
                                routeItems.Add(new EndRoutePinPoint()
                                {
                                    VehicleId = VehicleId,
                                    PositionDate = startRoute.PositionDate,
                                    Speed = startRoute.Speed,
                                    State = startRoute.IconType == "19" ? VehiclePinPointState.Stopover : VehicleState,
                                    Pin = new Pin()
                                    {
                                        Label = "",
                                        Position = new Position(startRoute.Latitude, startRoute.Longitude)
                                    }
                                });
                            }

                            // Stops
                            if (vehicleRoute.VehiclePositionsList.Any(vp => vp.IsStopover))
                            {
                                foreach (var vehiclePos in vehicleRoute.VehiclePositionsList.Where(vp => vp.IsStopover))
                                {
                                    // TimeSpan format "g" gives a short general form, so a stop of
                                    // 1 hour 5 minutes 30 seconds shows as "1:05:30".
                                    routeItems.Add(new StopoverPinPoint()
                                    {
                                        VehicleId = VehicleId,
                                        Duration = (vehiclePos.StopoverEndDate - vehiclePos.StopoverStartDate).ToString("g"),
                                        StartDate = vehiclePos.StopoverStartDate,
                                        EndDate = vehiclePos.StopoverEndDate,
                                        Pin = new Pin()
                                        {
                                            Label = "",
                                            Position = new Position(vehiclePos.Latitude, vehiclePos.Longitude)
                                        }
                                    });
                                }
                            }
                        }

                        // The map is redrawn only when every bit of HistoryTracking is set in
                        // FleetMode. Pins, pin points and shapes are all cleared first, so earlier
                        // route drawings do not pile up.
                        if ((FleetMode & FleetMode.HistoryTracking) == FleetMode.HistoryTracking)
                        {
                            App.Map.SuspendRefresh();
                            App.Map.PinPoints.Clear();
                            App.Map.Pins.Clear();
                            App.Map.Shapes.Clear();

                            if (redLine != null)
                            {
                                App.Map.AddShape(redLine);
                            }

                            App.Map.AddPins(routeItems);
                            App.Map.IsClusteringEnabled = false;

                            if (DoCenterRegion)
                            {
                                // Centering is one-shot in history mode, because the flag drops to
                                // false here. In realtime mode it stays true, though
                                // RefreshVehicleRoute clears it before each timed reload.
                                DoCenterRegion = FleetMode == FleetMode.RealtimeTracking;      // true if realtime route
                                double radius;
                                // Unlike the drawn line, the region includes stopover positions,
                                // so every returned position is in view.
                                var center = DorteTia.Mobile.Geo.Helpers.CalculateCenterAndRadius(
                                    new List<Position>(vehicleRoute.VehiclePositionsList.Select(pp => new Position(pp.Latitude, pp.Longitude))), out radius);

                                var ms = MapSpan.FromCenterAndRadius(center, Distance.FromMiles(radius));
                                App.Map.MoveToRegion(ms);
                            }
                        }
                    }
                }
                finally
                {
                    _isRetrieving = false;
                    HideBusyIndicator();
                    // The countdown frame is shown only after a realtime load, so it appears once
                    // the first realtime route request has completed.
                    if (FleetMode == FleetMode.RealtimeTracking)
                        AddCountdownLabel();
                    App.Map.ResumeRefresh();
                    if(onRetrieved!= null)
                        onRetrieved();
                }
            }
        }

        /// <summary>
        /// Opens the interval dialog prefilled with the last two hours. A tap while a dialog is
        /// already open does nothing.
        /// </summary>
        private void BtnSelectInterval_Clicked()
        {
            if (_intervalDialog == null)
            {
                _intervalDialog = new CustomIntervalDialog(DateTime.Now.AddHours(-2), DateTime.Now, AppResources.DateFormat);

                _intervalDialog.OnButtonClicked += IntervalButtonClicked;

                Alrifen.Mobile.App.OverlapView(_layout, _intervalDialog, App.AbsoluteLayoutPosition.Center);
            }
        }

        private void IntervalButtonClicked(object sender, IntervalDialogEventArgs args)
        {
            if (args.Target == "SET")
            {
                // Intervals longer than 24 hours, or ending before they start, are rejected and the
                // dialog stays open; the fields keep the last accepted dates.
                if ((args.EndDate - args.StartDate).TotalHours <= 24 && args.EndDate >= args.StartDate)
                {
                    // An accepted interval switches to history mode and requests centering, and
                    // Refresh loads the route for these dates. For example, 10:00 to 09:00 the
                    // next day is 23 hours and is accepted.
                    _startDate = args.StartDate;
                    _endDate = args.EndDate;
                    DoCenterRegion = true;
                    FleetMode = FleetMode.HistoryTracking;
                    Refresh();
                    CloseIntervalDialog();
                }
                else
                    AlertHelper.WrongIntervalAlert(this);
            }
            else if (args.Target == "CANCEL")
            {
                CloseIntervalDialog();
            }
        }

        /// <summary>
        /// Removes the dialog and clears the reference so it can be opened again. On WinPhone this
        /// is skipped while the dialog's picker is open, and the dialog then stays.
        /// </summary>
        private void CloseIntervalDialog()
        {
            if (_intervalDialog != null)
            {
                if ((Device.RuntimePlatform != "WinPhone") ||
                    (Device.RuntimePlatform == "WinPhone" &&
                    !_intervalDialog.PickerOpened))
                {
                    _layout.Children.Remove(_intervalDialog);
                    _intervalDialog = null;
                }
            }
        }
        /// <summary>
        /// Lowers the counter by one for each call with doDecrement true. At -1 it reloads the last
        /// two hours instead of updating the label. For example, 0 becomes -1 and starts the
        /// reload, and the reload's callback sets the counter back to 60. While the reload runs,
        /// further calls find the counter at -1 and call RefreshVehicleRoute again, but the
        /// _isRetrieving guard makes those calls return at once.
        /// </summary>
        internal void RefreshCountdown(bool doDecrement)
        {
            if (doDecrement && CountdownValue >= 0)
                CountdownValue--;
            if (CountdownValue >= 0)
                _countdownLabel.Text = "" + CountdownValue;
            else
            {
                _startDate = System.DateTime.Now.AddHours(-2);
                _endDate = System.DateTime.Now;
                RefreshVehicleRoute();

            }
        }

        /// <summary>
        /// Disables recentering so a timed reload keeps the user's current view. The callback
        /// resets the counter to 60 and shows it once the load ends.
        /// </summary>
        internal void RefreshVehicleRoute()
        {
            DoCenterRegion = false;
            RetrieveVehicleRoute(() => { _countdownLabel.Text = "" + ResetCounter(); });
        }

        private int ResetCounter()
        {
            return CountdownValue = 60;

        }
        /// <summary>
        /// Posted to the main thread because the retrieve methods call it around awaited service
        /// calls. The page content is disabled while the indicator runs.
        /// </summary>
        protected void ShowBusyIndicator()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                _busyIndicator.IsVisible = true;
                _busyIndicator.IsRunning = true;
                _busyIndicator.IsEnabled = true;
                Content.IsEnabled = false;
                IsBusy = true;
            });
        }

        /// <summary>
        /// Reverses ShowBusyIndicator on the main thread, re-enabling the content. It is called
        /// from both retrieve methods' finally blocks, so it runs even when a fetch throws.
        /// </summary>
        protected void HideBusyIndicator()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                Content.IsEnabled = true;
                _busyIndicator.IsVisible = false;
                _busyIndicator.IsRunning = false;
                _busyIndicator.IsEnabled = false;
                IsBusy = false;
            });
        }


        #endregion
    }
}
