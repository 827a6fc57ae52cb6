/*
 * A View used only to hold one segment's text, which is empty by default. SegmentedControl copies
 * Text into a label when it builds, so later changes are not shown.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// セグメントの項目
    /// </summary>
    public class SegmentedControlOption : View
    {
        public static readonly BindableProperty TextProperty =
            BindableProperty.Create(nameof(Text), typeof(string), typeof(SegmentedControlOption), string.Empty);

        /// <summary>
        /// 表示する文字
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }
    }
}
