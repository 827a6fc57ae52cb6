/*
 * Grid view that shows a given error message; its close handler pops the top modal page without
 * animation unless App.Processing disallows running.
 */
using System;

using Xamarin.Forms;

namespace AlreVia.Pages
{
    public partial class MemberLoadErrorView : Grid
    {
        public MemberLoadErrorView()
        {
            InitializeComponent();
        }

        public MemberLoadErrorView(string message)
        {
            InitializeComponent();
            ErrorInfo.Text = message;
        }

        private void Handle_Close_Clicked(object sender, EventArgs e)
        {
            // When RunPossible returns false the tap is ignored and the modal stays open.
            if (!App.Processing.RunPossible())
            {
                return;
            }

            Navigation.PopModalAsync(false);
        }
    }
}
