// Stand-in for Xamarin.Forms.GoogleMaps CameraPosition, CameraUpdate, CameraUpdateFactory,
// AnimationStatus and the camera event arguments.
using System;

namespace Xamarin.Forms.GoogleMaps
{
    public class CameraPosition
    {
        public CameraPosition(Position target, double zoom)
            : this(target, zoom, 0)
        {
        }

        /// <summary>
        /// Unlike the real Xamarin.Forms.GoogleMaps CameraPosition, which also carries a Tilt, this
        /// camera has only target, zoom and bearing, so every camera here is a flat top-down view.
        /// </summary>
        public CameraPosition(Position target, double zoom, double bearing)
        {
            Target = target;
            Zoom = zoom;
            Bearing = bearing;
        }

        public Position Target { get; }

        public double Zoom { get; }

        public double Bearing { get; }
    }

    /// <summary>A camera move; the map works out the new camera from its own size and zoom limits.</summary>
    public class CameraUpdate
    {
        internal CameraUpdate(Func<Map, CameraPosition> toCamera)
        {
            ToCamera = toCamera;
        }

        internal Func<Map, CameraPosition> ToCamera { get; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewPosition(Position position)
        {
            return new CameraUpdate(map => new CameraPosition(position, map.CameraPosition?.Zoom ?? map.MinZoom));
        }

        public static CameraUpdate NewPositionZoom(Position position, double zoomlv)
        {
            return new CameraUpdate(map => new CameraPosition(position, zoomlv));
        }

        public static CameraUpdate NewCameraPosition(CameraPosition cameraPosition)
        {
            return new CameraUpdate(map => cameraPosition);
        }

        /// <summary>The largest zoom that shows the whole bounds inside the map less the padding on each side.</summary>
        public static CameraUpdate NewBounds(Bounds bounds, int padding)
        {
            return new CameraUpdate(map =>
            {
                var left = Mercator.X(bounds.SouthWest.Longitude);
                var right = Mercator.X(bounds.NorthEast.Longitude);
                var top = Mercator.Y(bounds.NorthEast.Latitude);
                var bottom = Mercator.Y(bounds.SouthWest.Latitude);
                var size = map.ViewportSize;
                var scale = Math.Min((size.Width - 2 * padding) / (right - left), (size.Height - 2 * padding) / (bottom - top));
                var center = new Position(Mercator.Latitude((top + bottom) / 2), Mercator.Longitude((left + right) / 2));
                return new CameraPosition(center, Math.Log(scale / Mercator.TileSize, 2));
            });
        }
    }

    public enum AnimationStatus
    {
        Canceled,
        Finished
    }

    public class CameraIdledEventArgs : EventArgs
    {
        public CameraIdledEventArgs(CameraPosition position)
        {
            Position = position;
        }

        public CameraPosition Position { get; }
    }

    public class CameraMoveStartedEventArgs : EventArgs
    {
    }
}
