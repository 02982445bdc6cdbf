namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System.Linq;

    /// <summary>
    /// Login request integration interface 
    /// </summary>
    public class LoginRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LoginRequestModel"/> class.
        /// </summary>
        public LoginRequestModel()
        {
        }

        /// <summary>
        /// App builds this from the first stored UserProfile. It copies Username and Password as
        /// they are and leaves DeviceType and RegistrationId empty.
        /// </summary>
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }

        /// <summary>
        /// Registration token from notification server.
        /// </summary>
        public virtual string RegistrationId { get; set; }

        /// <summary>
        /// Operating system version (Android, iOs, windows, etc).
        /// </summary>
        public virtual string DeviceType { get; set; }
    }
}
