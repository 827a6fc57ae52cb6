// Stand-in for Xamarin.Forms.GoogleMaps Position (with this app's accuracy and IsError), Distance,
// Bounds and MapRegion.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Xamarin.Forms.GoogleMaps
{
    public struct Position
    {
        public Position(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
            Accuracy = null;
            IsError = false;
        }

        /// <summary>A position with its accuracy in meters; isError marks a position that could not be obtained.</summary>
        public Position(double latitude, double longitude, double accuracy, bool isError = false)
        {
            Latitude = latitude;
            Longitude = longitude;
            Accuracy = accuracy;
            IsError = isError;
        }

        public double Latitude { get; }

        public double Longitude { get; }

        public double? Accuracy { get; }

        public bool IsError { get; }
    }

    public struct Distance
    {
        public Distance(double meters)
        {
            Meters = meters;
        }

        public double Meters { get; }

        public static Distance FromMeters(double meters)
        {
            return new Distance(meters);
        }
    }

    public class Bounds
    {
        public Bounds(Position southWest, Position northEast)
        {
            SouthWest = southWest;
            NorthEast = northEast;
        }

        public Position SouthWest { get; }

        public Position NorthEast { get; }

        public Position Center => new Position((SouthWest.Latitude + NorthEast.Latitude) / 2, (SouthWest.Longitude + NorthEast.Longitude) / 2);

        internal static Bounds FromPositions(IEnumerable<Position> positions)
        {
            return new Bounds(
                new Position(positions.Min(p => p.Latitude), positions.Min(p => p.Longitude)),
                new Position(positions.Max(p => p.Latitude), positions.Max(p => p.Longitude)));
        }
    }

    /// <summary>The four corners of the visible map (near = bottom of the screen, far = top).</summary>
    public class MapRegion
    {
        public MapRegion(Position nearLeft, Position nearRight, Position farLeft, Position farRight)
        {
            NearLeft = nearLeft;
            NearRight = nearRight;
            FarLeft = farLeft;
            FarRight = farRight;
        }

        public Position NearLeft { get; }

        public Position NearRight { get; }

        public Position FarLeft { get; }

        public Position FarRight { get; }
    }

    /// <summary>Web Mercator as the map draws it: x and y run from 0 to 1 over the world, 256 dp wide at zoom 0.</summary>
    internal static class Mercator
    {
        public const double TileSize = 256;

        public static double X(double longitude) => (longitude + 180) / 360;

        public static double Y(double latitude)
        {
            var sin = Math.Sin(latitude * Math.PI / 180);
            return 0.5 - Math.Log((1 + sin) / (1 - sin)) / (4 * Math.PI);
        }

        public static double Longitude(double x) => x * 360 - 180;

        public static double Latitude(double y) => 90 - 360 * Math.Atan(Math.Exp((y - 0.5) * 2 * Math.PI)) / Math.PI;
    }
}
