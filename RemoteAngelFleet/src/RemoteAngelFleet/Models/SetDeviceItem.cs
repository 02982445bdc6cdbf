/*
 * Turns a DeviceSettings record into one row of the device settings list: the factory picks an
 * icon file from IconType and Status, then copies the ID, label text and plate and maps
 * DeviceStatus and Enabled onto the switch fields. SetDeviceCell binds ImageSource, IconText,
 * LicensePlate, SettingStatus and Enabled by name, so renaming these properties breaks those
 * bindings without a compile error.
 */
using System;

using Alrifen.InfoSmartCity.Common.Model.Integration;

namespace RemoteAngelFleet.Models
{
    /// <summary>
    /// Row for the device settings list. SettingStatus drives the switch position and Enabled
    /// decides whether the user can toggle it.
    /// </summary>
    public class SetDeviceItem  {
        /// <summary>
        /// Sent as VehicleId in the privacy and confirmation commands raised from the row's switch.
        /// </summary>
        public int ID { get; set; }
        public string IconText { get; set; }
        public string ImageSource { get; set; }
        public string LicensePlate { get; set; }
        public string State { get; set; }
        /// <summary>
        /// Bound to the switch position; the toggle handler sends this value as the Enabled flag of
        /// the privacy request.
        /// </summary>
        public bool SettingStatus { get; set; }
        public bool Enabled { get; set; }

        /// <summary>
        /// Exact, case-sensitive comparison, so a null or unknown State makes both flags false.
        /// </summary>
        public bool IsStateMoving { get { return this.State == "V"; } }
        public bool IsStateStopped { get { return this.State=="R"; } }

        public SetDeviceItem()
        {
        }

        /// <summary>
        /// Same icon rules as VehicleItem.CreateFromVehicle; changes to the mapping must be made in
        /// both places.
        /// </summary>
        public static SetDeviceItem CreateFromDeviceSettings(DeviceSettings deviceSettings)
        {
            string imageSourceString = "";

            // IconType "1" and any unlisted type give the same icons; "19" ignores Status.
            // Example: IconType "8" with Status "X" gives ic_bus_no_gps.png.
            switch (deviceSettings.IconType)
            {
				case "1": // car
					// Any Status other than "R" or "V", null included, falls to the no-GPS icon.
					switch (deviceSettings.Status)  {
						case "R":
							imageSourceString = "ic_mezzo_fermo.png";
							break;
						case "V":
							imageSourceString = "ic_mezzo_attivo.png";
							break;
                        default:
							imageSourceString = "ic_mezzo_no_gps.png";
							break;
					}
					break;
                case "2":  // nocode
					switch (deviceSettings.Status)  {
						case "R":
							imageSourceString = "ic_auto_ferma.png";
							break;
						case "V":
							imageSourceString = "ic_auto_attiva.png";
							break;
						default:
							imageSourceString = "ic_auto_no_gps.png";
							break;
                    }
                    break;
                case "8":
					switch (deviceSettings.Status)  {
						case "R":
							imageSourceString = "ic_bus_fermo.png";
							break;
						case "V":
							imageSourceString = "ic_bus_attivo.png";
							break;
						default:
							imageSourceString = "ic_bus_no_gps.png";
							break;
                    }
                    break;
				case "19":
					imageSourceString = "ic_privacy_list.png";
					break;
				default:
					switch (deviceSettings.Status)  {
						case "R":
							imageSourceString = "ic_mezzo_fermo.png";
							break;
						case "V":
							imageSourceString = "ic_mezzo_attivo.png";
							break;
                        default:
							imageSourceString = "ic_mezzo_no_gps.png";
							break;
                    }
                    break;
            }

            // A DeviceStatus of 0 turns the switch off; any other value turns it on.
            return new SetDeviceItem { ID = deviceSettings.VehicleId, IconText = deviceSettings.IconText, ImageSource = imageSourceString, LicensePlate = deviceSettings.LicensePlate,  State = deviceSettings.Status, SettingStatus = Convert.ToBoolean(deviceSettings.DeviceStatus), Enabled = deviceSettings.Enabled };

        }
    }
}
