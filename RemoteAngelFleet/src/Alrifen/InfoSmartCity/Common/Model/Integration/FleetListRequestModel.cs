namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    /// <summary>
    /// Fleet list request.
    /// </summary>
    public class FleetListRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FleetListRequestModel"/> class.
        /// </summary>
        public FleetListRequestModel()
        {
        }

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        /// <value>
        /// The customer id.
        /// </value>
        public virtual int CustomerId { get; set; }

        /// <summary>
        /// Token authentication.
        /// </summary>
        public virtual string Token { get; set; }
    }
}
