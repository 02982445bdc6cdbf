/*
 * Shows localized alert dialogs on a given page and, for device commands, asks the user to confirm
 * a switch change before sending it over the SignalR hub. CommandConfirmationAlert picks the
 * confirmation text from the command code and the switch state. If the user confirms, it invokes
 * the hub's "Send" method; if the user cancels, it flips the switch back. When the client is not
 * connected, or the call throws, the connection error alert is queued on the main thread for the
 * device page. On cancel the page passed in is cast to SetDevicePage, so it must be one.
 */
using System;
using Xamarin.Forms;
using Alrifen.Mobile.SignalR;
using Microsoft.AspNet.SignalR.Client;

namespace RemoteAngelFleet.Views
{
    public class AlertHelper
    {
        public static void ConnectionErrorAlert(Page page)
        {
            // DisplayAlert is not awaited here or in the other plain alerts, so callers return
            // before the user closes the dialog.
            page.DisplayAlert(Resources.AppResources.ComunicationErrorTitle, Resources.AppResources.ComunicationErrorMsg, Resources.AppResources.OkString);
        }

        public static void FailedLoginAlert(Page page)
        {
            page.DisplayAlert(Resources.AppResources.WrongLoginAlert, Resources.AppResources.WrongLoginInstruction, Resources.AppResources.OkString);
        }

        public static void WrongIntervalAlert(Page page)
        {
            page.DisplayAlert(Resources.AppResources.WarningTitle, Resources.AppResources.WarningIntervalMsg, Resources.AppResources.OkString);
        }

        public static void DelayAlert(Page page)
        {
            page.DisplayAlert(Resources.AppResources.WarningTitle, Resources.AppResources.SignalRConnectionErrorStr, Resources.AppResources.OkString);
        }

        public static void TestAlert(Page page, string result)
        {
            page.DisplayAlert("Chiamata da JS", "callback called with param : " + result,"OK");
        }

        public static async void CommandConfirmationAlert(Page page, int customerId, Models.SetDeviceItem item, int commandId, Components.ListSwitch switcher)
        {
            IHubProxy hub = SignalRClient.GetHubProxy;
            // Starting at true means any command other than the two handled below is sent without
            // asking.
            bool alertResult = true;
            switch (commandId)
            {
                case (int)WSMessageCode.CMD_LOCK_ENGINE:
                    // IsToggled is read as the state the user is asking for, and the same value is
                    // sent to the hub below.
                    if (switcher.IsToggled)
                    { 
                        alertResult = await page.DisplayAlert(Resources.AppResources.WarningTitle, Resources.AppResources.EngineLockConfirmationStr, Resources.AppResources.OkString, Resources.AppResources.CancelString);
                    }
                    else
                    {
                        alertResult = await page.DisplayAlert(Resources.AppResources.WarningTitle, Resources.AppResources.EngineUnlockConfirmationStr, Resources.AppResources.OkString, Resources.AppResources.CancelString);
                    }
                    break;
                case (int)WSMessageCode.CMD_MOVEMENT_LOCK:
                    if (switcher.IsToggled)
                    {
                        // The plate is put in by plain text replacement of "{0}" rather than
                        // string.Format, so other braces in the resource text are left as they
                        // are.
                        alertResult = await page.DisplayAlert(Resources.AppResources.WarningTitle, Resources.AppResources.EnableMaintenanceConfirmationStr.Replace("{0}", item.LicensePlate), Resources.AppResources.OkString, Resources.AppResources.CancelString);
                    }
                    else
                    {
                        alertResult = await page.DisplayAlert(Resources.AppResources.WarningTitle, Resources.AppResources.DisableMaintenanceConfirmationStr.Replace("{0}", item.LicensePlate), Resources.AppResources.OkString, Resources.AppResources.CancelString);
                    }
                    break;
                default:
                    break;
            }
            // The connection is checked only after the user answers. When it is down, neither
            // branch below runs and the switch stays as the user left it.
            if (SignalRClient.IsConnected)
            {
                try
                {
                    // On cancel nothing is sent and the switch is put back as it was.
                    if (alertResult)
                    {
                        // The switch is disabled before the call; a failed call enables it again.
                        switcher.IsEnabled = false;
                        // The switch state goes out as 1 for on and 0 for off. After a successful
                        // call the switch stays disabled.
                        await hub.Invoke("Send", customerId, item.ID, commandId, Convert.ToInt32(switcher.IsToggled));
                    }
                    else
                    {
                        // IsSearching keeps the Toggled handler from asking about the switch back.
                        ((SetDevicePage)page).IsSearching = true;
                        switcher.IsToggled = !switcher.IsToggled;
                        ((SetDevicePage)page).IsSearching = false;
                    }
                }
                catch (Exception)
                {
                    // Only a failed call enables the switch again.
                    switcher.IsEnabled = true;
                    // Show error
                    Device.BeginInvokeOnMainThread(() =>
                        {
                            // The error is shown on the page from NavigationController rather than
                            // on the page passed in.
                            AlertHelper.ConnectionErrorAlert(NavigationController.GetDevicePage());
                        });
                }
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                    {
                        AlertHelper.ConnectionErrorAlert(NavigationController.GetDevicePage());
                    });
            }
        }
        /// <summary>
        /// Set from NavigationController.GetDevicePage() when the type is initialized, not on each
        /// call.
        /// </summary>
        private static SetDevicePage _setDevicePage = NavigationController.GetDevicePage();

    }
}
