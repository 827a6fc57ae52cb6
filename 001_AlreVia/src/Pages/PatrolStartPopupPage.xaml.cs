/*
 * Shows a popup that closes itself: the constructor schedules one callback three seconds later,
 * which pops every popup on the stack, not only this one, if any remain.
 */
using System;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Extensions;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Rg.Plugins.Popup.Services;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PatrolStartPopupPage : PopupPage
	{
        public PatrolStartPopupPage ()
		{
            InitializeComponent ();
            Device.StartTimer(TimeSpan.FromMilliseconds(3000), OnClose);
        }

        private bool OnClose()
        {
            if (PopupNavigation.Instance.PopupStack.Count > 0)
            {
                PopupNavigation.Instance.PopAllAsync(true);
            }
                        
            // Returning false stops the timer, so it fires once.
            return false;
        }
    }
}
