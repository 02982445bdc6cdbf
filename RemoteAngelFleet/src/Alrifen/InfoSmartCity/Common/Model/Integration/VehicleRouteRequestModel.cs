namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System;

    /// <summary>
    /// Vehicle route request class.
    /// </summary>
    public class VehicleRouteRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleRouteRequestModel"/> class.
        /// </summary>
        public VehicleRouteRequestModel()
        {
        }

        /// <summary>
        /// Gets or sets the vehicle id.
        /// </summary>
        /// <value>
        /// The vehicle id.
        /// </value>
        public virtual int VehicleId { get; set; }

        /// <summary>
        /// Gets or sets the session id.
        /// </summary>
        public virtual int SessionId { get; set; }

        /// <summary>
        /// Gets or sets the start date.
        /// </summary>
        /// <value>
        /// The start date.
        /// </value>
        public virtual DateTime StartDate { get; set; }

        /// <summary>
        /// Gets or sets the end date.
        /// </summary>
        /// <value>
        /// The end date.
        /// </value>
        public virtual DateTime EndDate { get; set; }

        /// <summary>
        /// Authentication token.
        /// </summary>
        public virtual string Token { get; set; }
    }
}
