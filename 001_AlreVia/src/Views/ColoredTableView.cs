/*
 * TableView that carries two bindable colors for its group headers; the class only stores them and
 * draws nothing itself.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// グループヘッダーの色を指定できるTableView
    /// </summary>
    public class ColoredTableView : TableView
    {
        /// <summary>
        /// Both colors default to Color.Default, Xamarin.Forms' marker for a color that has not
        /// been set.
        /// </summary>
        public static readonly BindableProperty GroupHeaderColorProperty =
            BindableProperty.Create(nameof(GroupHeaderColor), typeof(Color), typeof(ColoredTableView), Color.Default);

        public static readonly BindableProperty GroupHeaderTextColorProperty =
            BindableProperty.Create(nameof(GroupHeaderTextColor), typeof(Color), typeof(ColoredTableView), Color.Default);

        /// <summary>
        /// グループヘッダーの背景色
        /// </summary>
        public Color GroupHeaderColor
        {
            // Values go through the bindable property, so bindings and styles can set them as well
            // as code.
            get { return (Color)GetValue(GroupHeaderColorProperty); }
            set { SetValue(GroupHeaderColorProperty, value); }
        }

        /// <summary>
        /// グループヘッダーの文字色
        /// </summary>
        public Color GroupHeaderTextColor
        {
            get { return (Color)GetValue(GroupHeaderTextColorProperty); }
            set { SetValue(GroupHeaderTextColorProperty, value); }
        }
    }
}
