/*
 * Defines the vehicle pin types the map shows: each carries a VehicleId on top of the base pin.
 * The subclasses add a live vehicle's details, a route's start or end sample, or a stopover's
 * span.
 */
using System;
using DorteTia.Mobile.Model;

namespace Alrifen.Mobile.Model
{
    /// <summary>
    /// Run and Halt are the names the fleet list's statuses map to: Halt is Stationary and Run is
    /// Moving.
    /// </summary>
    public enum VehiclePinPointState
    {
        Stationary,
        Moving,
        Stopover,
        Unknown,
        /// <summary>
        /// These are aliases, not new values: Run is 1 like Moving and Halt is 0 like Stationary,
        /// so each compares equal to its partner.
        /// </summary>
        Run = Moving,
        Halt = Stationary
    }

    /// <summary>
    /// A pin of one vehicle.
    /// </summary>
    public class CustomPinPoint : PinPoint
    {
        public int VehicleId { get; set; }
    }

    public class VehiclePinPoint : CustomPinPoint
    {
        public string LicensePlate { get; set; }
        public string Driver { get; set; }
        public string Model { get; set; }
        public VehiclePinPointState State { get; set; }
        public string Address { get; set; }

        public string GetTitle()
        {
            return LicensePlate;
        }

        public string GetSnippet()
        {
            // A null Driver or Model becomes an empty string, e.g. Driver null and Model "X" give
            // " - X".
            return Driver + " - " + Model;
        }
    }

    public class StartRoutePinPoint : CustomPinPoint
    {
        public DateTime PositionDate { get; set; }
        public string Speed { get; set; }
    }

    public class EndRoutePinPoint : CustomPinPoint
    {
        public DateTime PositionDate { get; set; }
        public string Speed { get; set; }
        public VehiclePinPointState State { get; set; }
    }

    public class StopoverPinPoint : CustomPinPoint
    {
        public string Duration { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
