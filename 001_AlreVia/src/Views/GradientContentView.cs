/*
 * A content view that holds two bindable colors and a list of positions for a gradient background.
 * Both colors are Color.Default unless they are set, and this code only holds the values without
 * drawing anything.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 背景をグラデーションで塗るContentView
    /// </summary>
    public class GradientContentView : ContentView
    {
        /// <summary>
        /// StartColor and EndColor can be set from bindings or styles. Location is a plain
        /// property, so it cannot be a binding target and stays null until it is assigned.
        /// </summary>
        public static readonly BindableProperty StartColorProperty =
            BindableProperty.Create(nameof(StartColor), typeof(Color), typeof(GradientContentView), Color.Default);

        public static readonly BindableProperty EndColorProperty =
            BindableProperty.Create(nameof(EndColor), typeof(Color), typeof(GradientContentView), Color.Default);

        /// <summary>
        /// 開始色
        /// </summary>
        public Color StartColor
        {
            get { return (Color)GetValue(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        /// <summary>
        /// 終了色
        /// </summary>
        public Color EndColor
        {
            get { return (Color)GetValue(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }

        /// <summary>
        /// 色の位置
        /// </summary>
        public List<double> Location { get; set; }
    }
}
