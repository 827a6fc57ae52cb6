/*
 * StackLayout that adds one tap recognizer and raises Clicked on each tap, with the layout as
 * sender and empty arguments.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// タップでClickedを発生させるStackLayout
    /// </summary>
    public class ClickableStackLayout : StackLayout
    {
        /// <summary>
        /// タップされたとき
        /// </summary>
        public event EventHandler Clicked;

        public ClickableStackLayout()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}
