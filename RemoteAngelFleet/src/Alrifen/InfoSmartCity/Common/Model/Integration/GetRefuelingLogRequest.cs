namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System.Linq;

    /// <summary>
    /// DTO Refueling log class.
    /// </summary>
    public class GetRefuelingLogRequest
    {
        /// <summary>
        /// Gets or sets the vehicle id.
        /// </summary>
        /// <value>
        /// The vehicle id.
        /// </value>
        public virtual int VehicleId { get; set; }

        /// <summary>
        /// Gets or sets the refueling month from which the refuling are requested.
        /// </summary>
        /// <value>
        /// The refueling month.
        /// </value>
        public virtual int RefuelingMonth { get; set; }
    }
}
