// Stand-in for Xamarin.Forms.Maps (not served here): the map control and its value types, with the
// members this project calls.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;

namespace Xamarin.Forms.Maps
{
    public enum MapType { Street, Satellite, Hybrid }

    public enum PinType { Generic, Place, SavedPin, SearchResult }

    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = Math.Min(Math.Max(latitude, -90.0), 90.0);
            // Longitude is kept exactly as given here, while the Xamarin.Forms.Maps Position also
            // clamps it to the range -180 to 180.
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }
    }

    public struct Distance
    {
        const double MetersPerMile = 1609.344;

        public Distance(double meters) { Meters = meters; }

        public double Meters { get; }
        public double Kilometers => Meters / 1000;

        public static Distance FromKilometers(double kilometers) => new Distance(kilometers * 1000);
        public static Distance FromMiles(double miles) => new Distance(miles * MetersPerMile);
    }

    public sealed class MapSpan
    {
        const double EarthCircumferenceKm = 40075.016686;

        public MapSpan(Position center, double latitudeDegrees, double longitudeDegrees)
        {
            Center = center;
            LatitudeDegrees = Math.Min(Math.Max(latitudeDegrees, 8.993216059693844E-05), 90.0);
            LongitudeDegrees = Math.Min(Math.Max(longitudeDegrees, 8.993216059693844E-05), 180.0);
        }

        public Position Center { get; }
        public double LatitudeDegrees { get; }
        public double LongitudeDegrees { get; }

        public static MapSpan FromCenterAndRadius(Position center, Distance radius)
        {
            double latitudeDegrees = 2 * radius.Kilometers / EarthCircumferenceKm * 360;
            double longitudeDegrees = latitudeDegrees / Math.Cos(center.Latitude * Math.PI / 180);
            return new MapSpan(center, latitudeDegrees, longitudeDegrees);
        }
    }

    public class Pin
    {
        public PinType Type { get; set; }
        public Position Position { get; set; }
        public string Label { get; set; }
        public string Address { get; set; }
    }

    public class Map : View
    {
        public static readonly BindableProperty MapTypeProperty = BindableProperty.Create(nameof(MapType), typeof(MapType), typeof(Map), MapType.Street);
        public static readonly BindableProperty IsShowingUserProperty = BindableProperty.Create(nameof(IsShowingUser), typeof(bool), typeof(Map), false);

        public IList<Pin> Pins { get; } = new ObservableCollection<Pin>();

        public MapType MapType
        {
            get => (MapType)GetValue(MapTypeProperty);
            set => SetValue(MapTypeProperty, value);
        }

        public bool IsShowingUser
        {
            get => (bool)GetValue(IsShowingUserProperty);
            set => SetValue(IsShowingUserProperty, value);
        }

        /// <summary>Set by the platform's renderer when the camera settles.</summary>
        public MapSpan VisibleRegion { get; private set; }

        public MapSpan LastMoveToRegion { get; private set; }

        public void SetVisibleRegion(MapSpan value)
        {
            if (VisibleRegion == value)
                return;
            OnPropertyChanging(nameof(VisibleRegion));
            VisibleRegion = value;
            OnPropertyChanged(nameof(VisibleRegion));
        }

        /// <summary>The renderer listens for "MapMoveToRegion" and moves its camera.</summary>
        public void MoveToRegion(MapSpan mapSpan)
        {
            if (mapSpan == null)
                throw new ArgumentNullException(nameof(mapSpan));
            LastMoveToRegion = mapSpan;
            MessagingCenter.Send(this, "MapMoveToRegion", mapSpan);
        }
    }

    /// <summary>
    /// The platform geocoder: this machine has no geocoding service, so an address is the
    /// position's own coordinates and an address text is read as "latitude, longitude".
    /// </summary>
    public class Geocoder
    {
        public Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            IEnumerable<string> addresses = new[] { FormattableString.Invariant($"{position.Latitude:0.00000}, {position.Longitude:0.00000}") };
            return Task.FromResult(addresses);
        }

        public Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            // Only text made of two invariant-culture numbers joined by a single comma, such as
            // "45.07, 7.68", gives a position. Any other text, a street name for example, gives an
            // empty list, whereas the library's Geocoder passes the text on to the platform's
            // geocoding service.
            var parts = address.Split(',');
            var positions = new List<Position>();
            if (parts.Length == 2
                && double.TryParse(parts[0], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double latitude)
                && double.TryParse(parts[1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double longitude))
            {
                positions.Add(new Position(latitude, longitude));
            }
            return Task.FromResult<IEnumerable<Position>>(positions);
        }
    }
}
