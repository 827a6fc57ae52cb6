/*
 * Displays a load-failure title and subtitle, set at construction or later through SetMessage, and
 * passes clicks on as the Retry event.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class LoadingErrorView : ContentView
	{
		/// <summary>
		/// The empty default delegate keeps Retry non-null even when nothing has subscribed.
		/// </summary>
		public event EventHandler<EventArgs> Retry = delegate { };

		public LoadingErrorView()
		{
			InitializeComponent();
		}

		public LoadingErrorView(string title, string subTitle)
		{
			InitializeComponent();
			SetMessage(title, subTitle);
		}

		public void SetMessage(string title, string subTitle)
		{

			// The label update is posted to the main thread, so SetMessage can be called from any
			// thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				TitleLabel.Text = title;
				SubTitleLabel.Text = subTitle;
			});
		}

		void Handle_Clicked(object sender, EventArgs e)
		{
			Retry?.Invoke(sender, e);
		}
	}
}
