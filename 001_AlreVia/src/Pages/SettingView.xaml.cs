/*
 * Shows the app version as "version(build)", keeps a loading view up until SetContents receives
 * true, then swaps in the main layout on the UI thread.
 */
using System;

using Xamarin.Forms;

using AlreVia.Pages.Settings;

namespace AlreVia.Pages
{
	public partial class SettingView : BaseContentView
	{
		public SettingView ()
		{
			InitializeComponent ();
			Version.Text = string.Format ("{0}({1})", App.MyDevice.AppVersion, App.MyDevice.AppBuild);
			Content = Loading;
		}

		public override void SetContents(bool isLoad) {
			// Checking Content == Loading makes the swap happen only once, so later calls leave
			// Lay in place.
			if (isLoad && Content == Loading) Device.BeginInvokeOnMainThread(() => {
				Content = Lay;
			});
		}

		void Handle_Tapped(object sender, EventArgs e)
		{
		}
	}
}
