/*
 * Extends ListView with two bindable properties: a scroll switch that defaults to true and a
 * separator margin that defaults to a Thickness of zero on every side. Both go through GetValue
 * and SetValue, so they can be set from XAML, styles or bindings.
 */
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// スクロール可否(IsScroll)と区切り線の余白(BorderMargin)を持つListView
    /// </summary>
    public class CustomListView : ListView
    {
        /// <summary>
        /// Defaults to true, so a list scrolls unless it is set to false.
        /// </summary>
        public static readonly BindableProperty IsScrollProperty =
            BindableProperty.Create(nameof(IsScroll), typeof(bool), typeof(CustomListView), true);

        public static readonly BindableProperty BorderMarginProperty =
            BindableProperty.Create(nameof(BorderMargin), typeof(Thickness), typeof(CustomListView), default(Thickness));

        /// <summary>
        /// スクロールするかどうか
        /// </summary>
        public bool IsScroll
        {
            get { return (bool)GetValue(IsScrollProperty); }
            set { SetValue(IsScrollProperty, value); }
        }

        /// <summary>
        /// 区切り線の余白
        /// </summary>
        public Thickness BorderMargin
        {
            get { return (Thickness)GetValue(BorderMarginProperty); }
            set { SetValue(BorderMarginProperty, value); }
        }
    }
}
