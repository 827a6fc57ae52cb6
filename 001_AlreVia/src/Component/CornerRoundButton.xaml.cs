/*
 * A button drawn as a label that reacts to taps, with its layout loaded from XAML by
 * InitializeComponent.
 */
using Xamarin.Forms;

namespace AlreVia.Component
{
    public partial class CornerRoundButton : AlreVia.Views.ClickableLabel
    {
        public CornerRoundButton()
        {
            InitializeComponent();
        }
    }
}
