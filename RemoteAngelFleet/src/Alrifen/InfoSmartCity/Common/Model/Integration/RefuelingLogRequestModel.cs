namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System.Linq;

    /// <summary>
    /// DTO Refueling log class.
    /// </summary>
    public class RefuelingLogRequestModel : ICookieEntity
    {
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
        /// Gets or sets the refueling month from which the refuling are requested.
        /// </summary>
        /// <value>
        /// The refueling month.
        /// </value>
        public virtual int RefuelingMonth { get; set; }

        /// <summary>
        /// Gets or sets the cookie.
        /// </summary>
        public virtual string Cookie { get; set; }
    }
}
