/*
 * Frame that adds one tap recognizer and raises Clicked on each tap, with the frame as sender and
 * empty arguments.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// タップでClickedを発生させるFrame
    /// </summary>
    public class ClickableFrame : Frame
    {
        /// <summary>
        /// タップされたとき
        /// </summary>
        public event EventHandler Clicked;

        public ClickableFrame()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}
