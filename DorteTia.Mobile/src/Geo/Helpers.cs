/*
 * Geographic helpers for great-circle distance in several units, address lookup through the maps
 * geocoder, and a center-and-radius estimate for a set of positions. CalculateCenterAndRadius
 * averages the positions as unit vectors, then uses Distance in miles to find how far the furthest
 * one lies from that center.
 */
using System;
using Xamarin.Forms.Maps;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace DorteTia.Mobile.Geo
{
	public class Helpers
	{
        public enum Unit
        {
            Miles,
            Kilometers,
            NauticalMiles
        }

        public static double Deg2Rad(double deg)
        {
            return deg * System.Math.PI / 180.0;
        }

        public static double Rad2Deg(double rad) { return rad / Math.PI * 180.0; }

        //* ::    Calculate the distance between the two locations
        public static double Distance(Position pos1, Position pos2, Unit unit = Unit.Miles)
        {
            double lat1 = pos1.Latitude;
            double lon1 = pos1.Longitude;
            double lat2 = pos2.Latitude;
            double lon2 = pos2.Longitude;

            // Spherical law of cosines: dist becomes the cosine of the central angle, with theta
            // the longitude difference.
            double theta = lon1 - lon2;
            double dist = Math.Sin(Deg2Rad(lat1)) * Math.Sin(Deg2Rad(lat2)) +
                          Math.Cos(Deg2Rad(lat1)) * Math.Cos(Deg2Rad(lat2)) *
                          Math.Cos(Deg2Rad(theta));


            // Nearly identical points can round the cosine above 1, and Acos then returns NaN.
            dist = Math.Acos(dist);
            dist = Rad2Deg(dist);
            // One degree of arc is 60 nautical miles, and 1.1515 converts that to statute miles,
            // about 69.09 per degree.
            dist = dist * 60 * 1.1515;
            // Miles is left unchanged; one degree gives about 111.19 Kilometers or 60.0
            // NauticalMiles.
            switch (unit)
            {
                case Unit.Kilometers:
                    dist = dist * 1.609344;
                    break;
                case Unit.NauticalMiles:
                    dist = dist * 0.8684;
                    break;
            }
            return dist;

        }

        public static async Task<IEnumerable<string>> GetAddressesForPositionAsync(Position position)
        {
            return await new Geocoder().GetAddressesForPositionAsync(position);
        }

        public static async Task<IEnumerable<Position>> GetPositionsForAddressAsync(string address)
        {
            return await new Geocoder().GetPositionsForAddressAsync(address);
        }

      

        /// <summary>
        /// Calculates the center and radius of a group of geographical coordinates.
        /// </summary>
        /// <param name="positions">Coordinates to calculates center and radius of.</param>
        /// <param name="radius">Radius of given coordinates.</param>
        /// <returns>Center coordinate of given coordinates.</returns>
        public static Position CalculateCenterAndRadius(List<Position> positions, out double radius)
        {
            double x = 0.0;
            double y = 0.0;
            double z = 0.0;

            // An empty list returns a fixed fallback center and radius 350 instead of dividing by
            // zero below.
            if (positions.Count == 0)
            {
                radius = 350;
                return new Position(41.933777, 12.511597);
            }

            // Each position is turned into a unit vector and summed, which avoids the wrap-around
            // problems of averaging raw angles.
            foreach (var c in positions)
            {
                var latitude = c.Latitude*System.Math.PI/180;
                var longitude = c.Longitude*System.Math.PI/180;

                var cosLat = System.Math.Cos(latitude);
                var sinLon = System.Math.Sin(longitude);
                x += cosLat*System.Math.Cos(longitude);
                y += cosLat*sinLon;
                z += System.Math.Sin(latitude);
            }

            var total = positions.Count;

            x = x/total;
            y = y/total;
            z = z/total;

            // Atan2 depends only on ratios, so the shortened average vector still converts back
            // correctly.
            var centralLongitude = System.Math.Atan2(y, x);
            var centralSquareRoot = System.Math.Sqrt(x*x + y*y);
            var centralLatitude = System.Math.Atan2(z, centralSquareRoot);


            var center = new Position(centralLatitude*180/System.Math.PI, centralLongitude*180/System.Math.PI);

            radius = positions.Max(p => System.Math.Abs(Distance(center,p,Unit.Miles)));
            // One position, or several identical ones, gives 0 or NaN, which is replaced by 0.1;
            // position 0,0 alone yields center 0,0 and radius 0.1.
            if(radius == 0 || Double.IsNaN(radius)) { radius = 0.1; }


            return center;
        }

    }
}
