/*
 * CheckBox that re-raises every CheckedChanged as Checked, with the box as sender and without
 * passing the new state along.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// チェックが変わるとCheckedを発生させるCheckBox
    /// </summary>
    public class CustomCheckbox : CheckBox
    {
        /// <summary>
        /// チェックが変わったとき
        /// </summary>
        public event EventHandler Checked;

        public CustomCheckbox()
        {
            CheckedChanged += (sender, e) => Checked?.Invoke(this, EventArgs.Empty);
        }
    }
}
