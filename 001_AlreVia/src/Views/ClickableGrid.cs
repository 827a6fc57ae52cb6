/*
 * Grid that adds one tap recognizer and raises Clicked on each tap, with the grid as sender and
 * empty arguments.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// タップでClickedを発生させるGrid
    /// </summary>
    public class ClickableGrid : Grid
    {
        /// <summary>
        /// タップされたとき
        /// </summary>
        public event EventHandler Clicked;

        public ClickableGrid()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}
