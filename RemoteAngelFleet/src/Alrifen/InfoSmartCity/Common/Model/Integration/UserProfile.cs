namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System.Collections.Generic;
    using System.Linq;
    using SQLite;


    /// <summary>
    /// Auxiliar class for saving features_enabled from login operation.
    /// </summary>
    public class ServiceDictionary
    {
        public virtual string ServiceCode { get; set; }
        public virtual int CommandId { get; set; }
    }

    /// <summary>
    /// DTO for user profile class.
    /// </summary>
    public class UserProfile
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserProfile"/> class.
        /// </summary>
        public UserProfile()
        {
        }

        /// <summary>
        /// App reads Username and Password from the first stored profile to log in again at
        /// startup.
        /// </summary>
        public virtual string Username { get; set; }
        public virtual string Password { get; set; }
        public virtual bool IsAuthenticated { get; set; }
        public virtual int CustomerId { get; set; }
        public virtual int SessionId { get; set; }

        /// <summary>
        /// [Ignore] keeps FeaturesEnabled out of the SQLite table. A profile read back from storage
        /// has no feature list until one is assigned after loading.
        /// </summary>
        [Ignore]
        public virtual List<ServiceDictionary> FeaturesEnabled { get; set; }

        /// <summary>
        /// Authentication token.
        /// </summary>
        public virtual string Token { get; set; }

        /// <summary>
        /// Used for remember if that profile is Remote Angel Fleet.
        /// </summary>
        public virtual int CustomerTypeId { get; set; }
    }

}
