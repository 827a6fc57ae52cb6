/*
 * A view cell, built on CustomViewCell, whose layout comes from its XAML, compiled at build time.
 */
using AiForms.Effects;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PatrolHistoryCell : CustomViewCell
    {
        public PatrolHistoryCell()
        {
            // Builds the views declared in the XAML; until this runs, the cell has none of them.
            InitializeComponent();
        }
    }
}
