// Stand-in for Xamarin.Forms.GoogleMaps Pin, PinType, Polygon, Polyline, Circle, BitmapDescriptor(Factory)
// and PinClickedEventArgs, with this app's Key, Group, IsToggled, Center and Bounds members.
using System;
using System.Collections.Generic;
using System.IO;

namespace Xamarin.Forms.GoogleMaps
{
    public enum PinType
    {
        Generic,
        Place
    }

    public class Pin : BindableObject
    {
        public string Label { get; set; }

        public string Address { get; set; }

        public Position Position { get; set; }

        public BitmapDescriptor Icon { get; set; }

        public PinType Type { get; set; }

        public object Tag { get; set; }

        public Point Anchor { get; set; }

        public bool IsVisible { get; set; } = true;

        public int ZIndex { get; set; }

        /// <summary>Identifies the pin within its layer.</summary>
        public string Key { get; set; }

        /// <summary>The filter group the pin belongs to.</summary>
        public string Group { get; set; }

        /// <summary>Whether the pin's filter is switched on.</summary>
        public bool IsToggled { get; set; } = true;
    }

    public class PinClickedEventArgs : EventArgs
    {
        public PinClickedEventArgs(Pin pin)
        {
            Pin = pin;
        }

        public Pin Pin { get; }

        public bool Handled { get; set; }
    }

    public class Polygon : BindableObject
    {
        public IList<Position> Positions { get; } = new List<Position>();

        public Color StrokeColor { get; set; }

        public float StrokeWidth { get; set; }

        public Color FillColor { get; set; }

        public object Tag { get; set; }

        public bool IsClickable { get; set; }

        public int ZIndex { get; set; }

        public string Key { get; set; }

        public string Group { get; set; }

        /// <summary>The smallest box holding every vertex.</summary>
        public Bounds Bounds => Bounds.FromPositions(Positions);

        /// <summary>The centre of Bounds.</summary>
        public Position Center => Bounds.Center;

        public event EventHandler Clicked;

        /// <summary>The user taps the polygon: Clicked is raised when it is clickable.</summary>
        public bool SendTap()
        {
            if (IsClickable)
            {
                Clicked?.Invoke(this, EventArgs.Empty);
            }
            return IsClickable;
        }
    }

    public class Polyline : BindableObject
    {
        public IList<Position> Positions { get; } = new List<Position>();

        public Color StrokeColor { get; set; }

        public float StrokeWidth { get; set; }

        public object Tag { get; set; }

        public int ZIndex { get; set; }

        public string Key { get; set; }
    }

    public class Circle : BindableObject
    {
        public Position Center { get; set; }

        public Distance Radius { get; set; }

        public Color StrokeColor { get; set; }

        public float StrokeWidth { get; set; }

        public Color FillColor { get; set; }

        public int ZIndex { get; set; }
    }

    /// <summary>A pin icon: a named image from the app's bundle, or an image stream.</summary>
    public class BitmapDescriptor
    {
        internal BitmapDescriptor(string id, Stream stream)
        {
            Id = id;
            Stream = stream;
        }

        public string Id { get; }

        public Stream Stream { get; }
    }

    public static class BitmapDescriptorFactory
    {
        public static BitmapDescriptor FromBundle(string bundleName)
        {
            return new BitmapDescriptor(bundleName, null);
        }

        public static BitmapDescriptor FromStream(Stream stream)
        {
            return new BitmapDescriptor(null, stream);
        }
    }
}
