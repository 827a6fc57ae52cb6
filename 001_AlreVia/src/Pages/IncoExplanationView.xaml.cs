/*
 * Exposes the title and explanation labels as text properties and raises Handle_Next when its
 * clickable view is clicked.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlreVia.Items;
using FFImageLoading.Forms;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IncoExplanationView : ContentView
	{
        public String ButtonText { get { return TitleLabel.Text; } set { TitleLabel.Text = value; } }
        public String ExplationText { get { return Text.Text; } set { Text.Text = value; } }
        /// <summary>
        /// The empty starting delegate means raising the event with no subscribers does nothing.
        /// </summary>
        public event EventHandler Handle_Next = delegate { };
        public IncoExplanationView ()
		{
			InitializeComponent ();
		}

        private void ClickableView_Clicked(object sender, EventArgs e)
        {
            // Passing this as sender gives handlers this view rather than the inner clicked
            // control.
            Handle_Next?.Invoke(this, e);
        }
    }
}
