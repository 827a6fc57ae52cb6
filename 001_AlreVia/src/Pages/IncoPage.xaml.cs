/*
 * Displays a status record from IncoPoint.Controller and lets the user take a promotion test or
 * change points and level stored in IncoDB. The page starts on the Loading view, and LoadingAsync
 * later calls SetContents to re-read the status and swap in Body. The IncoStatus field and
 * BindingContext are always reassigned together, so event handlers and bindings work on the same
 * object. A test runs in a popup whose events update points or advance the level, and the outcome
 * is then shown in a modal result page.
 */
using AlreVia.Config;
using AlreVia.IncoPoint;
using AlreVia.Pages.Inco;
using AlreVia.Service;
using AlreVia.Views;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class IncoPage : BaseContentPage
	{
		/// <summary>
		/// Shared with the bindings; View_Handle_UsePoint writes to it directly, so it must stay
		/// the same object as BindingContext.
		/// </summary>
		IncoStatus IncoStatus = null;

		public IncoPage()
		{
			InitializeComponent();
			// Loaded here so ChangeBackgroundImage below has a status to work from.
			BindingContext = IncoStatus = IncoPoint.Controller.GetItem();

			BackGroundImage.Location = new List<double>() { 0, 0.9, 1 };
			BackGroundImageNight.Location = new List<double>() { 0, 0.9, 1 };
			IncoStatus.ChangeBackgroundImage();

			// Only on Android is the gradation area replaced by a stretched image 50 units high.
			if (Device.RuntimePlatform == Device.Android)
			{
				GradationView.Content = new CachedImage() { Source = "inco_underground_green", Aspect = Aspect.Fill, HeightRequest = 50 };
			}

			var tapgesture = new TapGestureRecognizer();
			tapgesture.Tapped += (sender, e) => Handle_Clicked_ImageInco(sender, e);
			IncoImage.GestureRecognizers.Add(tapgesture);

			// Body is not shown until SetContents runs.
			Content = Loading;

			LevelUpButton.IsVisible = false;
			LevelDownButton.IsVisible = false;
		}

		void Handle_Clicked_ImageClose(object sender, EventArgs e)
		{
		}

		void Handle_Clicked_ImageInco(object sender, EventArgs e)
		{
			Navigation.PushPopupAsync(new Rg.Plugins.Popup.Pages.PopupPage()
			{
				Content = new IncoHelpView(),
			});
		}

		/// <summary>
		/// Shows Loading on the main thread, waits 500 ms, then rebuilds the content; the result is
		/// always true.
		/// </summary>
		protected override async Task<bool> LoadingAsync()
		{
			Device.BeginInvokeOnMainThread(() => Content = Loading);
			await Task.Delay(500);
			SetContents();
			return true;
		}

		public void SetContents()
		{
			if (!App.IsIncoOld)
			{
				// Elapsed time since the build timestamp; ParseExact throws if the constant does
				// not match the format. At 20 days the second branch sets the flag, and once set
				// the check is skipped on later loads.
				var time = (DateTime.Now - DateTime.ParseExact(Revision.APP_UPDATE_TIME, "yyyyMMddHHmmss", null));
				if (time.TotalDays >= 28)
				{
					App.IsIncoOld = true;
				}
				else if (time.TotalDays >= 14)
				{
					App.IsIncoOld = true;
				}
			}

			BindingContext = IncoStatus = IncoPoint.Controller.GetItem();
			Device.BeginInvokeOnMainThread(() => Content = Body);
		}

		async void Handle_Clicked_Test(object sender, EventArgs e)
		{
			// Does nothing when the binding context is not an IncoStatus.
			if ((BindingContext as IncoStatus) is IncoStatus current)
			{
				var next = IncoPoint.Controller.NextItem(current.Level);

				IncoPromotionTestView view = new IncoPromotionTestView(current, next);
				view.Handle_UsePoint += View_Handle_UsePoint;
				view.Handle_LevelUP += View_Handle_LevelUP;
				// The popup opens only if the view reports that loading succeeded.
				if (await view.LoadingAsync())
				{
					Device.BeginInvokeOnMainThread(() => this.Navigation.PushPopupAsync(new TestPopUpPage()
					{
						Content = view,
					}, App.Animation));
				}
			}
		}

		void View_Handle_UsePoint(object sender, EventArgs e)
		{
			// The point value travels as the sender's string form, so "350" sets Point to 350, and
			// a null or non-numeric sender is ignored.
			if (int.TryParse(sender?.ToString(), out int use_point))
			{
				Device.BeginInvokeOnMainThread(() =>
				{
					IncoStatus.Point = use_point;
				});
			}
		}

		void View_Handle_LevelUP(object sender, EventArgs e)
		{
			var result = sender as IncoResultTestView;
			// The test popup is closed first, and the 300 ms delay comes before the result modal
			// is pushed.
			Navigation.PopPopupAsync();
			Device.BeginInvokeOnMainThread(async () =>
			{
				await Task.Delay(300);
				View view;
				if (result.IsSuccess)
				{
					// The result view's context still holds the status from before the test, so
					// the view is given both the earlier status and the new one.
					IncoPoint.Controller.LevelUp(true);
					var current_status = IncoPoint.Controller.GetItem();
					view = new IncoResultConfiguration(result.BindingContext as IncoStatus, current_status);

					BindingContext = IncoStatus = IncoPoint.Controller.GetItem();

					App.OnRankUp(IncoStatus);
				}
				else
				{
					IncoPoint.Controller.LevelUp(false);
					view = new IncoResultFailedTestView();
					BindingContext = IncoStatus = IncoPoint.Controller.GetItem();
				}
				// When the modal closes, the status bar is set back to a white theme.
				var page = new DialogNavigationPage(new IncoResultPage() { Content = view, Title = "試験結果" }, BarBackgroundColor);
				page.PageClosed += (s, ev) =>
				{
					DependencyService.Get<IStatusBar>().SetColorTheme(Color.White, true);
				};
				await Navigation.PushModalAsync(page, false);
			});
		}

		void Handle_PointUp(object sender, EventArgs e)
		{
			// Every point and level handler returns early unless App.Processing allows a run.
			if (!App.Processing.RunPossible())
			{
				return;
			}
			using (var incodb = new IncoDB())
			{
				var levelpoint = incodb.GetItem();
				if (levelpoint is IncoLevel)
				{
					var status = IncoStatus.GetList().FirstOrDefault((t) => t.Level == levelpoint.Level);
					// Adds 100 but caps at 9999, so 9950 becomes 9999; the new value is saved and
					// the status is re-read.
					levelpoint.Point = Math.Min(levelpoint.Point + 100, 9999);
					incodb.SaveItem(levelpoint, false);
					BindingContext = IncoStatus = IncoPoint.Controller.GetItem();
				}
			}
		}

		void Handle_PointDown(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible())
			{
				return;
			}
			using (var incodb = new IncoDB())
			{
				var levelpoint = incodb.GetItem();
				if (levelpoint is IncoLevel)
				{
					var status = IncoStatus.GetList().FirstOrDefault((t) => t.Level == levelpoint.Level);
					// Subtracts 100 with a floor of 0, so 50 becomes 0.
					levelpoint.Point = Math.Max(levelpoint.Point - 100, 0);
					incodb.SaveItem(levelpoint, false);
					BindingContext = IncoStatus = IncoPoint.Controller.GetItem();
				}
			}
		}

		void Handle_LevelUp(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible())
			{
				return;
			}
			try
			{
				using (var incodb = new IncoDB())
				{
					var levelpoint = incodb.GetItem();
					// The level only rises while below 11; any exception in this block is
					// discarded.
					if (levelpoint is IncoLevel && levelpoint.Level < 11)
					{
						levelpoint.Level++;
						incodb.SaveItem(levelpoint, false);
						BindingContext = IncoStatus = IncoPoint.Controller.GetItem();
					}
				}
			}
			catch { }
		}

		void Handle_LevelDown(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible())
			{
				return;
			}
			try
			{
				using (var incodb = new IncoDB())
				{
					var levelpoint = incodb.GetItem();
					// The level only falls while above 1.
					if (levelpoint is IncoLevel && levelpoint.Level > 1)
					{
						levelpoint.Level--;
						incodb.SaveItem(levelpoint, false);
						BindingContext = IncoStatus = IncoPoint.Controller.GetItem();
					}
				}
			}
			catch { }
		}

		void View_SizeChanged(object sender, EventArgs e)
		{
			Functions.ViewSizeChanged(sender, e);
		}
	}
}
