/*
 * AbsoluteLayout that adds one tap recognizer and raises Clicked on each tap, with the layout as
 * sender and empty arguments instead of the tap's own.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// タップでClickedを発生させるAbsoluteLayout
    /// </summary>
    public class ClickableAbsoluteLayout : AbsoluteLayout
    {
        /// <summary>
        /// タップされたとき
        /// </summary>
        public event EventHandler Clicked;

        public ClickableAbsoluteLayout()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}
