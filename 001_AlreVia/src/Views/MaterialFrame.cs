/*
 * Frame with a bindable Elevation, 0 by default, and a Clicked event. This code stores the
 * elevation but does not draw a shadow itself.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 影(Elevation)付きのFrame、タップでClickedを発生させる
    /// </summary>
    public class MaterialFrame : Frame
    {
        public static readonly BindableProperty ElevationProperty =
            BindableProperty.Create(nameof(Elevation), typeof(double), typeof(MaterialFrame), 0d);

        /// <summary>
        /// 影の高さ
        /// </summary>
        public double Elevation
        {
            get { return (double)GetValue(ElevationProperty); }
            set { SetValue(ElevationProperty, value); }
        }

        /// <summary>
        /// タップされたとき
        /// </summary>
        public event EventHandler Clicked;

        public MaterialFrame()
        {
            var tap = new TapGestureRecognizer();
            // Each tap anywhere on the frame raises Clicked with this frame as sender and empty
            // args. With no subscribers, the null-conditional call does nothing.
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}
