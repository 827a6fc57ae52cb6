/*
 * Label that adds one tap recognizer and raises Clicked on each tap, with the label as sender and
 * empty arguments.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// タップでClickedを発生させるLabel
    /// </summary>
    public class ClickableLabel : Label
    {
        /// <summary>
        /// タップされたとき
        /// </summary>
        public event EventHandler Clicked;

        public ClickableLabel()
        {
            var tap = new TapGestureRecognizer();
            tap.Tapped += (sender, e) => Clicked?.Invoke(this, EventArgs.Empty);
            GestureRecognizers.Add(tap);
        }
    }
}
