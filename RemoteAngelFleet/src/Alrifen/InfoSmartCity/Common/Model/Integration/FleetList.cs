namespace Alrifen.InfoSmartCity.Common.Model.Integration
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Fleet View
    /// </summary>
    public class FleetList
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FleetList"/> class.
        /// </summary>
        public FleetList()
        {
        }

        /// <summary>
        /// Get or sets the vehicle list.
        /// </summary>
        public virtual List<Vehicle> Fleet { get; set; }
    }

    /// <summary>
    /// Class of single vehicle instance.
    /// </summary>
    public class Vehicle
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Vehicle"/> class.
        /// </summary>
        public Vehicle()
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
        /// Gets or sets the model.
        /// </summary>
        /// <value>
        /// The model.
        /// </value>
        public virtual string Model { get; set; }

        /// <summary>
        /// Gets or sets the type of the icon.
        /// </summary>
        /// <value>
        /// The type of the icon.
        /// </value>
        public virtual string IconType { get; set; }

        /// <summary>
        /// Gets or sets the driver.
        /// </summary>
        /// <value>
        /// The driver.
        /// </value>
        public virtual string Driver { get; set; }


        /// <summary>
        /// Gets or sets the total km.
        /// </summary>
        public virtual string TotalKm { get; set; }

        /// <summary>
        /// Gets or sets the position date.
        /// </summary>
        /// <value>
        /// The position date.
        /// </value>
        public virtual string PositionDate { get; set; }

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
        /// Gets or sets the vehicle status.
        /// </summary>
        public virtual string Status { get; set; }

        /// <summary>
        /// Gets or sets the speed.
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        public virtual string Speed { get; set; }
    }

    /// <summary>
    /// Vehicle route class.
    /// Contain the entire route of a vehicle.
    /// </summary>
    public class VehicleRoute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VehicleRoute"/> class.
        /// </summary>
        public VehicleRoute()
        {
        }
        /// <summary>
        /// Gets or sets the vehicle positions list.
        /// </summary>
        /// <value>
        /// The vehicle positions list.
        /// </value>
        public virtual List<VehiclePosition> VehiclePositionsList { get; set; }
    }

    /// <summary>
    /// Vehicle position class.
    /// Contain all information of a single vehicle position.
    /// </summary>
    public class VehiclePosition
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VehiclePosition"/> class.
        /// </summary>
        public VehiclePosition()
        {
        }
        /// <summary>
        /// Gets or sets the position date.
        /// </summary>
        /// <value>
        /// The position date.
        /// </value>
        public virtual DateTime PositionDate { get; set; }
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
        /// Gets or sets the speed.
        /// </summary>
        /// <value>
        /// The speed.
        /// </value>
        public virtual string Speed { get; set; }
        /// <summary>
        /// Indica se il veicolo e' in stop oppure diretto.
        /// </summary>
        /// <value>
        /// Indica se il veicolo e' in stop oppure diretto.
        /// </value>
        public virtual bool IsStopover { get; set; }
        /// <summary>
        /// Orario di uno stop. Indica l'inizio dello stop
        /// </summary>
        public virtual DateTime StopoverStartDate { get; set; }
        /// <summary>
        /// Orario di uno stop. Indica la fine dello stop.
        /// </summary>
        public virtual DateTime StopoverEndDate { get; set; }
        /// <summary>
        /// Tipo di icona
        /// </summary>
        public virtual string IconType { get; set; }
        /// <summary>
        /// Targa del veicolo.
        /// </summary>
        public virtual string LicensePlate { get; set; }
        /// <summary>
        /// Nome del driver a bordo del veicolo.
        /// </summary>
        public virtual string Driver { get; set; }
        /// <summary>
        /// Km percorsi. Rappresenta i km accumulati dall'istante corrente dalla precedente posizione.
        /// </summary>
        public virtual string PartialKm { get; set; }
        /// <summary>
        /// Duarata dello stop.
        /// </summary>
        public virtual string StopoverDuration { get; set; }
    }

    /// <summary>
    /// RefuelingLog class. Contains the list of Refueling.
    /// </summary>
    public class RefuelingLog
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RefuelingLog"/> class.
        /// </summary>
        public RefuelingLog()
        {
        }

        /// <summary>
        /// Gets or sets the refueling list.
        /// </summary>
        /// <value>
        /// The refueling list.
        /// </value>
        public virtual List<Refueling> RefuelingList { get; set; }
    }

    /// <summary>
    /// Refueling class. It represents a refueling item.
    /// </summary>
    public class Refueling
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Refueling"/> class.
        /// </summary>
        public Refueling()
        {
        }

        /// <summary>
        /// Gets or sets the refueling id.
        /// </summary>
        /// <value>
        /// The refueling id.
        /// </value>
        public virtual int RefuelingId { get; set; }
        /// <summary>
        /// Gets or sets the date.
        /// </summary>
        /// <value>
        /// The date.
        /// </value>
        public virtual DateTime Date { get; set; }
        /// <summary>
        /// Gets or sets the partial km.
        /// </summary>
        /// <value>
        /// The partial km.
        /// </value>
        public virtual string PartialKm { get; set; }
        /// <summary>
        /// Gets or sets the fuel level.
        /// </summary>
        /// <value>
        /// The fuel level.
        /// </value>
        public virtual string FuelLevel { get; set; }
    }

    /// <summary>
    /// Refill result class.
    /// </summary>
    public class Refill
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Refill"/> class.
        /// </summary>
        public Refill()
        {
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is refill registered.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is refill registered; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsRefillRegistered { get; set; }

        /// <summary>
        /// Gets or sets the error code.
        /// </summary>
        public virtual int ErrorCode { get; set; }
    }
}
