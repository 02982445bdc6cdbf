/*
 * Row model for a vehicle list. CreateFromVehicle builds it from an integration Vehicle, copying
 * the vehicle's fields and picking an icon file name from its icon type and status. IsStateMoving
 * and IsStateStopped test State against the same two status codes that the icon choice uses.
 */
using Alrifen.InfoSmartCity.Common.Model.Integration;

namespace RemoteAngelFleet.Views
{
    public class VehicleItem
    {
        public int ID { get; set; }
        public string IconText { get; set; }
        public string ImageSource { get; set; }
        public string LicensePlate { get; set; }
        public string Driver { get; set; }
        public string State { get; set; }
        public string Model { get; set; }
        /// <summary>
        /// The private setter means TotalKm is set only inside this class, as CreateFromVehicle
        /// does.
        /// </summary>
        public string TotalKm {  get; private set; }

        /// <summary>
        /// Uses ordinal string equality; a null State, or any other code, makes both properties
        /// false.
        /// </summary>
        public bool IsStateMoving { get { return this.State == "V"; } }
        public bool IsStateStopped { get { return this.State == "R"; } }

    
        public VehicleItem() { }

        /// <summary>
        /// The outer switch picks an icon family by IconType and the inner one by Status. "R" gives
        /// the stopped image, "V" the active one, and anything else, null included, the no-GPS one.
        /// For example, IconType "2" with Status "V" yields ic_auto_attiva.png.
        /// </summary>
        public static VehicleItem CreateFromVehicle(Vehicle vehicle)
        {
            string imageSourceString = "";

            switch (vehicle.IconType)  {
                case "1": // car
                    switch (vehicle.Status)  {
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
                    switch (vehicle.Status)  {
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
                    switch (vehicle.Status)  {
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
				// This type ignores Status and always uses a single image.
				case "19":
					imageSourceString = "ic_privacy_list.png";
					break;
                // Unknown or null icon types get the same images as type "1".
                default:
                    switch (vehicle.Status)  {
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

            // ID comes from VehicleId and State from Status; a null vehicle already throws
            // NullReferenceException at the first switch.
            return new VehicleItem { ID = vehicle.VehicleId, IconText = vehicle.IconText, ImageSource = imageSourceString, LicensePlate = vehicle.LicensePlate, 
                Model = vehicle.Model, Driver = vehicle.Driver, State = vehicle.Status, TotalKm = vehicle.TotalKm };

        }

    }
}
