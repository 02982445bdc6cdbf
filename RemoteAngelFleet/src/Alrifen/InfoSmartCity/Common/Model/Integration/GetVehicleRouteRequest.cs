namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System;

    /// <summary>
    /// Vehicle route request class.
    /// </summary>
    public class GetVehicleRouteRequest
    {
        /// <summary>
        /// Gets or sets the vehicle id.
        /// </summary>
        /// <value>
        /// The vehicle id.
        /// </value>
        public int VehicleId
        {
            // A default instance has VehicleId 0. Nothing here checks that the id is set or
            // positive.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public DateTime StartDate
        {
            // StartDate and EndDate default to DateTime.MinValue. Nothing here checks that
            // StartDate comes before EndDate.
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public DateTime EndDate
        {
            get;
            set;
        }

        /// <summary>
        /// Session token authentication.
        /// </summary>
        public string Token
        {
            // Token stays null until assigned.
            get;
            set;
        }
    }
}
