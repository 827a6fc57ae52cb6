/*
 * Code-behind for a content view whose content is built from compiled XAML when
 * InitializeComponent runs.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Views
{
    /// <summary>
    /// 凡例の一行(色・アイコン・ラベル)
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LegendLine : ContentView
    {
        public LegendLine()
        {
            InitializeComponent();
        }
    }
}
