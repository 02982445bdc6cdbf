/*
 * Data shapes for a vehicle report: a date range, hour totals, the last position, and lists of
 * stops, speed samples and refuels. Dates, durations, speeds and kilometres are held as strings
 * ready for display. Newtonsoft.Json skips the properties marked JsonIgnore, the coordinates and
 * the DateTime range, when serializing or deserializing, so they must be filled in code.
 */
using System;
using System.Collections.Generic;
using Alrifen.InfoSmartCity.Common.Model.Integration;
using Newtonsoft.Json;

namespace RemoteAngelFleet.Models {
    public class VehiclePostion {
        [JsonIgnore]
        public double Latitude { get; set; }

        [JsonIgnore]
        public double Longitude { get; set; }

        public string DateTime { get; set; }
        public string Address { get; set; }
    }

    public class SpeedItem {
        public string DateTime { get; set; }
        public string Speed { get; set; }
    }

    public class StopItem {
        public string Driver { get; set; }
        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string Duration { get; set; }
        public string Km { get; set; }
    }

    public class RefuelItem {
        public int Id { get; set; }
        public string DateTime { get; set; }
        public string FuelLevel { get; set; }
        public string Km { get; set; }
    }

    public class VehicleReportData  {
        public bool RefuelingEnabled { get; set; }
        /// <summary>
        /// The typed DateTime pair stays out of JSON; only the string StartDate and EndDate travel
        /// in it.
        /// </summary>
        [JsonIgnore]
        public DateTime InternalStartDate { get; set; }
        [JsonIgnore]
        public DateTime InternalEndDate { get; set; }

        public string StartDate { get; set; }
        public string EndDate { get; set; }
        public string WorkHours { get; set; }
        public string StopHours { get; set; }
        public string TotalHours { get; set; }
        public VehiclePostion LastPosition { get; set; }
        public List<StopItem> StopItems { get; set; }
        public List<SpeedItem> SpeedItems { get; set; }
        public List<RefuelItem> RefuelItems { get; set; }
    }
}
