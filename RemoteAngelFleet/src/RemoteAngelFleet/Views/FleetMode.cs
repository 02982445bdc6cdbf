/*
 * Enums naming the view that opened a fleet screen and the fleet tracking mode.
 */
using System;

using Alrifen.InfoSmartCity.Common.Model.Integration;

namespace RemoteAngelFleet.Views {
    public enum OriginCaller {
        FleetMap,
        FleetList
    }

    [Flags]
    public enum FleetMode {
        Default = 0,
        HistoryTracking = 1 << 0,
        /// <summary>
        /// Equals 3 (bit value 2 plus HistoryTracking's 1), so HasFlag(HistoryTracking) is also
        /// true in realtime mode.
        /// </summary>
        RealtimeTracking = (1 << 1) | HistoryTracking
    }
}
