/*
 * Shows a report for one vehicle inside a web view: it loads a local HTML page, translates it once
 * that page has loaded, fetches the vehicle's route for the selected interval and turns the
 * positions into totals plus speed and stop lists. It then adds the address of the last position
 * and, when the user has the "REF" feature, the refuelling log, before handing the result to the
 * page's JavaScript. The steps are chained with ContinueWith in the order route, CalcReportData,
 * RetrieveLastPositionAddress, optional RetrieveRefuelingLogAsync, SendReportData, and that last
 * step switches to the main thread. _startDate and _endDate are shared across the chain: default
 * means no interval chosen, the first load fills them from the data's time extent, and the
 * interval dialog replaces them later. The interval dialog is created on demand, overlaid on the
 * layout, and removed and discarded when it closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Alrifen;
using Alrifen.Dialogs;
using Alrifen.Mobile;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using RemoteAngelFleet.Models;
using RemoteAngelFleet.Services.Business;
using System.Globalization;
using System.Diagnostics;
using RemoteAngelFleet.Resources;
using DorteTia.Mobile.Geo;

namespace RemoteAngelFleet.Views
{
    /// <summary>
    /// VehicleId must be set before the page appears, because OnAppearing uses it both for the
    /// title lookup and for the route request.
    /// </summary>
    public class ReportPage : WebViewPage
    {
        public int VehicleId { get; set; }
        /// <summary>
        /// A default value in either date field means no interval has been chosen yet; the route is
        /// then requested with default dates and the fields are filled in from the data that comes
        /// back.
        /// </summary>
        private DateTime _startDate;
        private DateTime _endDate;

        /// <summary>
        /// Built on demand and set back to null on close, so each opening gets a new dialog seeded
        /// with the current dates.
        /// </summary>
        private CustomIntervalDialog _intervalDialog;

        /// <summary>
        /// Static, so it is shared by every instance; it is refreshed on each web view
        /// initialisation from the current UI culture, for example "it-IT".
        /// </summary>
        private static String userLanguage;

        public ReportPage()
        {
        }

        protected override void OnInitializeWebViewAsync(DorteTia.Mobile.Application.ExtendedWebView webView)
        {
            userLanguage = CultureInfo.CurrentUICulture.ToString();
            BackgroundColor = Color.Transparent;

            WebView.LoadHTMLFromFile("ReportPageView.html", "Content");

            // The page's setInterval call opens the interval dialog; the string it passes is not
            // used.
            WebView.RegisterCallback("setInterval", (Action<string>)SetInterval_Clicked);
            // Translation is sent from the Navigated handler so that the page's translate function
            // exists before it is called.
            WebView.Navigated += WebView_Navigated;
        }

        private void SetLanguage()
        {
            WebView.CallJsFunction("translate", userLanguage);
        }

        private void SetInterval_Clicked(string str)
        {
            if (_intervalDialog == null)
            {
                _intervalDialog = new CustomIntervalDialog(_startDate, _endDate, AppResources.DateFormat);
                _intervalDialog.OnButtonClicked += IntervalButtonClicked;
            }

            // The containment check stops a second tap from overlaying the same dialog twice; the
            // overlay itself is done on the main thread because it changes the visual tree.
            if (!Layout.Children.Contains(_intervalDialog))
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Alrifen.Mobile.App.OverlapView(Layout, _intervalDialog, DorteTia.Mobile.App.AbsoluteLayoutPosition.CENTER_VERTICAL_HORIZONTAL);
                });
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            //Set Title
            Vehicle v = RemoteAngel.GetCachedFleetList().Fleet.FirstOrDefault(v1 => v1.VehicleId == VehicleId);

            // If the vehicle is not in the cached fleet list, the title is left as it was.
            if (v != null)
            {
                this.Title = AppResources.ReportBarTitle + " - " + v.LicensePlate; 
            }

            // Reloading on every appearance means that coming back to the page fetches the data
            // again for the interval currently stored.
            ReloadData();
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        private void WebView_Navigated(object sender, DorteTia.Mobile.Application.CookieNavigatedEventArgs args)
        {
            if (args.Url.EndsWith("ReportPageView.html"))
            {
                SetLanguage();
            }
        }

        /// <summary>
        /// Nothing awaits this method's caller; the chained continuations run after it returns.
        /// </summary>
        private async void ReloadData()
        {
            // ContinueWith runs even when the request faults, which is why Result is read only
            // after IsFaulted has been checked.
            await RetrieveVehicleRoute(VehicleId, _startDate, _endDate).ContinueWith(task => {
                // A failed request or a null route means the request returned nothing;
                // SendReportData(null) shows the connection error instead of an empty report.
                if (!task.IsFaulted && task.Result != null)
                {
                    CalcReportData(task.Result).ContinueWith(task2 =>
                    {
                        //Start e End dates
                        if (_startDate == default(DateTime))
                        {
                            // The dates are taken from the data only while they are still unset,
                            // so the first load adopts the route's extent and an interval chosen
                            // in the dialog is kept.
                            _startDate = task2.Result.InternalStartDate;
                        }
                        if (_endDate == default(DateTime))
                        {
                            _endDate = task2.Result.InternalEndDate;
                        }

                        RetrieveLastPositionAddress(task2.Result).ContinueWith(task3 =>
                        {
                            // Refuelling data is fetched only when the user profile lists the
                            // "REF" service code; otherwise the report goes out without it.
                            if (RemoteAngel.UserProfile.FeaturesEnabled.Any(p => p.ServiceCode == "REF"))
                            {
                                RetrieveRefuelingLogAsync(task3.Result).ContinueWith(task4 => { SendReportData(task4.Result); });
                            }
                            else
                            {
                                SendReportData(task3.Result);
                            }
                        });
                    });
                }
                else
                {
                    SendReportData(null);
                }
            });
        }

        /// <summary>
        /// The finally block resets IsBusy even if the request throws, and the exception then
        /// surfaces as a faulted task in ReloadData.
        /// </summary>
        private async Task<VehicleRoute> RetrieveVehicleRoute(int id, DateTime startDate, DateTime endDate)
        {
            var request = new GetVehicleRouteRequest
            {
                VehicleId = id,
                StartDate = startDate,
                EndDate = endDate
            };

            VehicleRoute route = null;

            try
            {
                IsBusy = true;
                route = await RemoteAngel.GetVehicleRouteAsync(request);
            }
            finally
            {
                IsBusy = false;
            }

            return route;
        }

        /// <summary>
        /// Runs synchronously. A null route yields an empty report with default dates; otherwise
        /// the totals are derived from the range of all position times.
        /// </summary>
        private async Task<VehicleReportData> CalcReportData(VehicleRoute route)
        {
            var result = new VehicleReportData();

            string dateTimeFormat = AppResources.DateTimeFormat;

            if (route != null)
            {
                //Get Internal StartDate and EndDate
                foreach (VehiclePosition p in route.VehiclePositionsList)
                {
                    // A stopover counts with its start and end, and a moving position with its
                    // single timestamp.
                    DateTime startDate = p.IsStopover ? p.StopoverStartDate : p.PositionDate;
                    DateTime endDate = p.IsStopover ? p.StopoverEndDate : p.PositionDate;

                    // The default check also means "not yet set". For example, a moving point at
                    // 08:00, a stopover from 09:00 to 10:30 and a moving point at 11:00 give a
                    // start of 08:00 and an end of 11:00.
                    if (result.InternalStartDate == default(DateTime) || result.InternalStartDate > startDate)
                    {
                        result.InternalStartDate = startDate;
                    }

                    if (result.InternalEndDate == default(DateTime) || result.InternalEndDate < endDate)
                    {
                        result.InternalEndDate = endDate;
                    }
                }

                //Start e End dates
                result.StartDate = result.InternalStartDate.ToString(dateTimeFormat);
                result.EndDate = result.InternalEndDate.ToString(dateTimeFormat);

                //Total hours
                TimeSpan totalHours = result.InternalEndDate.Subtract(result.InternalStartDate);
                // The "g" format prints the span in short general form, so the three hours from
                // the example become "3:00:00".
                result.TotalHours = totalHours.ToString("g");

                //Last position
                VehiclePosition lastPosition = route.VehiclePositionsList.OrderByDescending(p => p.PositionDate).FirstOrDefault();
                // The last position is chosen by PositionDate rather than by list order.
                if (lastPosition != null)
                {
                    result.LastPosition = new VehiclePostion
                    {
                        DateTime = lastPosition.PositionDate.ToString(dateTimeFormat),
                        Latitude = lastPosition.Latitude,
                        Longitude = lastPosition.Longitude,
                    };
                }

                //Speed items
                result.SpeedItems = new List<SpeedItem>();
                // Only moving positions feed the speed chart.
                foreach (VehiclePosition p in route.VehiclePositionsList.Where(p => !p.IsStopover))
                {
                    result.SpeedItems.Add(new SpeedItem
                    {
                        DateTime = p.PositionDate.ToString(dateTimeFormat),
                        Speed = p.Speed
                    });
                }

                //Stop items
                result.StopItems = new List<StopItem>();
                TimeSpan totalStopover = new TimeSpan();

                foreach (VehiclePosition p in route.VehiclePositionsList.Where(p => p.IsStopover))
                {
                    // Stopovers are clipped to the chosen interval by changing the route's own
                    // position objects; Duration and Km are still copied unchanged from the server
                    // values.
                    if (_startDate != default(DateTime) && p.StopoverStartDate < _startDate)
                    {
                        p.StopoverStartDate = _startDate;
                    }

                    if (_endDate != default(DateTime) && p.StopoverEndDate > _endDate)
                    {
                        p.StopoverEndDate = _endDate;
                    }

                    result.StopItems.Add(new StopItem
                    {
                        Driver = p.Driver,
                        StartDate = p.StopoverStartDate.ToString(dateTimeFormat),
                        EndDate = p.StopoverEndDate.ToString(dateTimeFormat),
                        Duration = p.StopoverDuration,
                        Km = p.PartialKm
                    });

                    // The stop total adds up the clipped spans, so it can be shorter than the sum
                    // of the Duration values.
                    totalStopover = totalStopover + p.StopoverEndDate.Subtract(p.StopoverStartDate);
                }

                result.StopHours = totalStopover.ToString("g");

                // Work time is the total minus the stops, floored at zero; with 3 hours in total
                // and 1.5 hours stopped, the result is "1:30:00".
                TimeSpan totalWork = totalHours > totalStopover ? totalHours - totalStopover : new TimeSpan();
                result.WorkHours = totalWork.ToString("g");
            }

            return result;
        }

        /// <summary>
        /// Only the first address returned is used. If the lookup returns none, Address stays
        /// unset, and if it throws, the fallback text is set instead.
        /// </summary>
        private async Task<VehicleReportData> RetrieveLastPositionAddress(VehicleReportData reportData)
        {
            if (reportData.LastPosition != null)
            {
                try
                {
                    var lastPositionAddressesTask = Helpers.GetAddressesForPositionAsync(new Xamarin.Forms.Maps.Position(reportData.LastPosition.Latitude, reportData.LastPosition.Longitude));

                    // Reading Result blocks until the lookup finishes, and any failure arrives as
                    // an exception that the catch below handles.
                    IEnumerable<string> lastPositionAddressesResults = lastPositionAddressesTask.Result;

                    if (lastPositionAddressesResults.Any())
                    {
                        reportData.LastPosition.Address = lastPositionAddressesResults.First();
                    }
                }
                catch
                {
                    reportData.LastPosition.Address = AppResources.NoAddressFoundStr;
                }
            }

            return reportData;
        }
        
        private async Task<VehicleReportData> RetrieveRefuelingLogAsync(VehicleReportData reportData)
        {
            var request = new GetRefuelingLogRequest
            {
                VehicleId = VehicleId
            };

            // The flag and the empty list are set before the request, so the report marks
            // refuelling as enabled even when the log cannot be loaded.
            reportData.RefuelingEnabled = true;
            reportData.RefuelItems = new List<RefuelItem>();

            try
            {
                RefuelingLog refuelingLog = await RemoteAngel.GetRefuelingLogAsync(request);

                if (refuelingLog.RefuelingList.Any())
                {
                    foreach (Refueling refuel in refuelingLog.RefuelingList)
                    {
                        reportData.RefuelItems.Add(new RefuelItem
                        {
                            Id = refuel.RefuelingId,
                            DateTime = refuel.Date.ToString(AppResources.DateTimeFormat),
                            FuelLevel = refuel.FuelLevel,
                            Km = refuel.PartialKm
                        });
                    }
                }
                else if (Debugger.IsAttached)
                {
                    reportData.RefuelItems.Add(new RefuelItem { Id = 1, DateTime = DateTime.Now.ToString(AppResources.DateTimeFormat), FuelLevel = "30", Km = "12345" });
                    reportData.RefuelItems.Add(new RefuelItem { Id = 2, DateTime = DateTime.Now.AddHours(12).ToString(AppResources.DateTimeFormat), FuelLevel = "40", Km = "12555" });
                    reportData.RefuelItems.Add(new RefuelItem { Id = 3, DateTime = DateTime.Now.AddHours(24).ToString(AppResources.DateTimeFormat), FuelLevel = "40", Km = "12945" });
                }
            }
            catch (Exception)
            {
            }
            
            return reportData;
        }

        /// <summary>
        /// A null report selects the connection error alert; both branches run on the main thread
        /// because they touch the UI.
        /// </summary>
        private void SendReportData(VehicleReportData reportData)
        {
            if (reportData != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    WebView.CallJsFunction("setReportData", reportData);
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    AlertHelper.ConnectionErrorAlert(this);
                });
            }
        }

        // Interval dialog
        private void IntervalButtonClicked(object sender, IntervalDialogEventArgs args)
        {
            // Target values other than "SET" and "CANCEL" are ignored.
            if (args.Target == "SET")
            {
                // Intervals over 24 hours, or ending before they start, are rejected and the dialog
                // stays open; the fields keep the last accepted dates.
                if ((args.EndDate - args.StartDate).TotalHours <= 24.0 && args.EndDate >= args.StartDate)
                {
                    // For example, 08:00 to 07:00 the next day is 23 hours and is accepted, while
                    // 08:00 to 09:00 the next day is 25 hours and is rejected. The dates are
                    // stored before ReloadData so that the new request uses them.
                    _startDate = args.StartDate;
                    _endDate = args.EndDate;
                    CloseIntervalDialog();
                    ReloadData();
                }
                else
                {
                    AlertHelper.WrongIntervalAlert(this);
                }
            }
            else if (args.Target == "CANCEL")
            {
                CloseIntervalDialog();
            }
        }

        /// <summary>
        /// Removing the dialog and nulling the field lets SetInterval_Clicked build a new dialog
        /// with the stored dates the next time it opens.
        /// </summary>
        private void CloseIntervalDialog()
        {
            if (_intervalDialog != null)
            {
                Layout.Children.Remove(_intervalDialog);
                _intervalDialog = null;
            }
        }
    }
}
