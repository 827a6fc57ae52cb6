/*
 * Scrolls announcement items one at a time across the screen as a ticker. It cycles through the
 * supplied list and shows a translated placeholder when the list is empty. Each pass slides the
 * label from the device's right edge until it is fully off the left. The next item is then queued
 * on the main thread. OnStop cancels the token and the running animation to end the loop. Tapping
 * opens the current item when it has a Url.
 */
using System;
using System.Threading;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

using AlreVia.Items;
using AlreVia.Localization;

namespace AlreVia.Pages.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TelopView : AlreVia.Views.HideScrollView
	{
		CancellationTokenSource TokenSource;
		CancellationToken Ct;
		HomePage HomePage;
		
        AnnounceItems Current;
        /// <summary>
        /// Starts at -1 so the first pre-increment in RunTelopAsync lands on index 0.
        /// </summary>
        int TelopIndex = -1;
		List<AnnounceItems> TelopNews = new List<AnnounceItems>();

		public TelopView(HomePage homePage, List<AnnounceItems> telopNews)
		{
			InitializeComponent();
			HomePage = homePage;

			OnStop();
			TelopIndex = -1;
			TelopNews = telopNews;
			RunTelopAsync();
		}
		public void OnStop()
		{
			TokenSource?.Cancel();
			Telop.CancelAnimations();
		}
        void Handle_Clicked_Telop(object sender, EventArgs e)
        {
            if (!App.Processing.RunPossible()) return;
            if (!string.IsNullOrEmpty(Current.Url)) HomePage.PushAnnounce(Current);
        }
		void RunTelopAsync()
		{
            AnnounceItems telop = null;
            if (TelopNews.Count == 0)
            {
                TelopIndex = 0;
                telop = new AnnounceItems { Name = Translate.Value("NoTelop") };
            }
            else
            {
                // Wraps around: with 3 items, index 2 becomes 3 % 3 = 0.
                TelopIndex = ++TelopIndex % TelopNews.Count;
                telop = TelopNews[TelopIndex];
            }

            Telop.TranslationX = App.MyDevice.Width;
			Telop.BindingContext = Current = telop;

			switch (telop.Priority)
			{	case 2:
					Telop.TextColor = Color.White;
					break;
				case 3:
					Telop.TextColor = Color.Yellow;
					break;
				default:
					Telop.TextColor = Color.Pink;
					break;}

			Task.Run(async () =>
			{
				await Task.Delay(500);

				// Duration scales with travel distance at 17 ms per unit; a device width of 400
				// plus a label width of 600 gives 17000 ms.
				uint SlideTime = (uint)((App.MyDevice.Width + Telop.Width) * 17);
				TokenSource = new CancellationTokenSource();
				Ct = TokenSource.Token;
				Telop.TranslateTo(-Telop.Width, 0, SlideTime).ContinueWith(async (args) =>
				{
					// A cancelled token stops the chain here, so no further item is scheduled.
					if (!Ct.IsCancellationRequested)
					{
						await Task.Delay(500);
						Device.BeginInvokeOnMainThread(() => RunTelopAsync());
					}
				}, Ct);
			});
        }
	}
}
