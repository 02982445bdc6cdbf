namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System;

    /// <summary>
    /// DTO Refill class. Used to register a refueling.
    /// </summary>
    public class GetRefillRequest
    {
        /// <summary>
        /// Gets or sets the vehicle id.
        /// </summary>
        /// <value>
        /// The vehicle id.
        /// </value>
        public virtual int VehicleId { get; set; }
        /// <summary>
        /// Gets or sets the refueling date.
        /// </summary>
        /// <value>
        /// The refueling date.
        /// </value>
        public virtual DateTime RefuelingDate { get; set; }
        /// <summary>
        /// Gets or sets the liters.
        /// </summary>
        /// <value>
        /// The liters.
        /// </value>
        public virtual double Liters { get; set; }
        /// <summary>
        /// Gets or sets the amount.
        /// </summary>
        /// <value>
        /// The amount.
        /// </value>
        public virtual double Amount { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="RefillRequestModel" /> is full up.
        /// </summary>
        /// <value>
        ///   <c>true</c> if full up; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsFullUp { get; set; }
        /// <summary>
        /// Indica se il rifornimento va confermato manualmente dal gestore del veicolo.
        /// </summary>
        /// <value>
        /// Tipo di conferma.
        /// </value>
        public virtual bool IsRealTime { get; set; }
        /// <summary>
        /// Gets or sets the latitude.
        /// </summary>
        /// <value>
        /// The latitude.
        /// </value>
        public virtual double Latitude { get; set; }
        /// <summary>
        /// Gets or sets the longitude.
        /// </summary>
        /// <value>
        /// The longitude.
        /// </value>
        public virtual double Longitude { get; set; }
        /// <summary>
        /// Gets or sets the place.
        /// </summary>
        /// <value>
        /// The place.
        /// </value>
        public virtual string Place { get; set; }
        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        /// <value>
        /// The description.
        /// </value>
        public virtual string Description { get; set; }
        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        /// <value>
        /// The customer id.
        /// </value>
        public virtual int CustomerId { get; set; }
    }
}
