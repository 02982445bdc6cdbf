namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System.Collections.Generic;

    /// <summary>
    /// DTO entity for device settings request
    /// </summary>
    public class DeviceSettingsListRequestModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSettingsListRequestModel"/> class.
        /// </summary>
        public DeviceSettingsListRequestModel()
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
        /// Id of the comand to get.
        /// </summary>
        /// <value>
        /// The command id.
        /// </value>
        public virtual int CommandId { get; set; }

        /// <summary>
        /// Authentication token.
        /// </summary>
        public virtual string Token {get; set;}
    }

    
    /// <summary>
    /// DTO entity for device list setting response
    /// </summary>
    public class DeviceSettingsList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSettingsList"/> class.
        /// </summary>
        public DeviceSettingsList()
        {
        }

        /// <summary>
        /// Gets or sets the device settings result list.
        /// </summary>
        /// <value>
        /// The device settings result list.
        /// </value>
        public virtual List<DeviceSettings> DeviceSettingsResultList { get; set; }

        /// <summary>
        /// GTFleet credits
        /// </summary>
        public virtual string GTFleetCredits { get; set; }
    }

    /// <summary>
    /// Class that contains the settings of all fleet vehicles.
    /// </summary>
    public class DeviceSettings
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceSettings"/> class.
        /// </summary>
        public DeviceSettings()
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
        /// Gets or sets the icon text.
        /// </summary>
        /// <value>
        /// The icon text.
        /// </value>
        public virtual string IconText { get; set; }

        /// <summary>
        /// Gets or sets the license plate.
        /// </summary>
        /// <value>
        /// The license plate.
        /// </value>
        public virtual string LicensePlate { get; set; }

        /// <summary>
        /// Gets or sets the type of the icon.
        /// </summary>
        /// <value>
        /// The type of the icon.
        /// </value>
        public virtual string IconType { get; set; }

        /// <summary>
        /// Gets or sets the status.
        /// </summary>
        /// <value>
        /// The status.
        /// </value>
        public virtual string Status { get; set; }

        /// <summary>
        /// Gets or sets the device status.
        /// </summary>
        /// <value>
        /// The device status.
        /// </value>
        public virtual int DeviceStatus { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="DeviceSettings"/> is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if enabled; otherwise, <c>false</c>.
        /// </value>
        public virtual bool Enabled { get; set; }
    }

    /// <summary>
    /// Request class containing command id and an enabled flag which sets false or true the privacy feature.
    /// </summary>
    public class SetPrivacyRequestModel
    {
        /// <summary>
        /// Id of the command GET/SET.
        /// </summary>
        /// <value>
        /// The command id.
        /// </value>
        public virtual int CommandId { get; set; }

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        /// <value>
        /// The customer id.
        /// </value>
        public virtual int CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the vehicle id.
        /// </summary>
        /// <value>
        /// The vehicle id.
        /// </value>
        public virtual int VehicleId { get; set; }

        /// <summary>
        /// Set or unset the privacy feature.
        /// </summary>
        /// <value>
        /// True the privacy is enabled otherwise false.
        /// </value>
        public virtual bool Enabled { get; set; }

        /// <summary>
        /// Authentication token.
        /// </summary>
        public virtual string Token { get; set; }
    }

    /// <summary>
    /// Result class.
    /// </summary>
    public class SetPrivacyResult
    {
        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public bool Result { get; set; }

        /// <summary>
        /// Gets or sets the customer id.
        /// </summary>
        /// <value>
        /// The customer id.
        /// </value>
        public int CustomerId { get; set; }

        /// <summary>
        /// Gets or sets the vehicle id.
        /// </summary>
        /// <value>
        /// The vehicle id.
        /// </value>
        public int VehicleId { get; set; }
    }
}
