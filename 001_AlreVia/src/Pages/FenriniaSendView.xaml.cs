/*
 * Shows a map on which the user picks a point near their own position, then opens a send popup for
 * that point and a member list. The camera starts at the position from
 * Functions.GetLastKnownLocation, or at the Constants coordinates if that lookup reports an error.
 * A red circle marks the allowed area around the device, and a 1.5 s timer redraws it while the
 * hosting page is visible. When the camera stops, and again when a location button is tapped, the
 * code checks that the map center lies within that circle before the popup opens.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.Views;
using Rg.Plugins.Popup.Extensions;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	public partial class FenriniaSendView : ContentView
	{
		private const double MAP_ZOOM = 17.0;

		public string NickName
		{
			get => (string)GetValue(NickNameProperty);
			set => SetValue(NickNameProperty, value);
		}

		public string AvatarSource
		{
			// The setter stores the raw avatar value, but the getter returns a URL built from it,
			// so setting "3" reads back as the URL for "files/fenrinia/avatar_3.png".
			get => WebRequest.GetUrl(string.Format("files/fenrinia/avatar_{0}.png", GetValue(AvatarSourceProperty)), false);
			set => SetValue(AvatarSourceProperty, value);
		}
		
		private bool IsEnableLocation = false;

		/// <summary>
		/// The allowed radius is the larger of this value and the reported accuracy, or 250 m when
		/// accuracy is null: accuracy 40 gives 100 m, and no accuracy gives 250 m.
		/// </summary>
		private double MaximumRadius = 100; //m

		private Circle LocationCircle = new Circle()
		{ 
			FillColor = Color.FromRgba(211, 75, 57, 25),
			StrokeWidth = 2f,
			StrokeColor = Color.FromRgba(240, 75, 57, 90),
			ZIndex = 10,
		};

		private ObservableCollection<MemberCall> MemberCallList;

		private Page HostPage;

		/// <summary>
		/// Starts true so the timer keeps running until a host page is found and reports
		/// Disappearing.
		/// </summary>
		private bool IsHostShown = true;

		/// <summary>
		/// Stops a second timer from starting when Appearing fires while one is already running.
		/// </summary>
		private bool IsCircleTimerRunning = false;

		public FenriniaSendView(ObservableCollection<MemberCall> memberList)
		{
			InitializeComponent();

			CocoMap.UiSettings.ZoomControlsEnabled = false;
			CocoMap.UiSettings.MyLocationButtonEnabled = false;

			InitializeView(memberList);
		}

		private void InitializeView(ObservableCollection<MemberCall> memberList)
		{
			var loc = Functions.GetLastKnownLocation().Result;
			if (loc.IsError)
			{
				CocoMap.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(
					new Position(Constants.LATITUDE, Constants.LONGITUDE, 2000.0),
					MAP_ZOOM,
					0
					));
			}
			else
			{
				CocoMap.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(
					new Position(loc.Latitude, loc.Longitude, 2000.0),
					MAP_ZOOM,
					0
					));
			}

			RedrawCircle();

			// The timer runs every 1.5 s while the page that shows this view is on screen, so the
			// circle follows the device position.
			StartCircleTimer();

			// Members are copied into a new collection sorted newest first by UpdatedAt, so the
			// caller's collection keeps its order.
			MemberCallList = new ObservableCollection<MemberCall>(memberList.OrderByDescending(x => x.UpdatedAt));

			ChangeProfile(null, null);
		}

		private void ChangeProfile(object sender, EventArgs e)
		{
			//レイアウト
			AvatarSource = App.Profiles.AVATAR.ToString();
			NickName = App.Profiles.NICK_NAME;

			// The location button and the my-location layer are shown only when location
			// permission is granted.
			var status = Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>().Result;
			IsEnableLocation = status == PermissionStatus.Granted;
			CocoMap.MyLocationEnabled = IsEnableLocation;
			LocationButton.IsVisible = IsEnableLocation;

			CocoMap.UiSettings.CompassEnabled = true;
			CocoMap.UiSettings.RotateGesturesEnabled = false;
		}

        private void Map_MoveStarted(object sender, EventArgs e)
        {
			CenterPin.Opacity = 0.6;
		}

		private void Map_CameraIdled(object sender, CameraIdledEventArgs e)
		{
			CenterPin.Opacity = 1;

			if (IsEnableLocation)
			{
				// The location read runs off the UI thread, and the label update is sent back to
				// the main thread.
				Task.Run(async () =>
				{
					var position = await CocoMap.GetMyLocation();
					float distance = GeoMath.GetDistance(position.Latitude, position.Longitude, CocoMap.CameraPosition.Target.Latitude, CocoMap.CameraPosition.Target.Longitude, 0);

					Device.BeginInvokeOnMainThread(() =>
					{
						CautionLabel.IsVisible = distance > Math.Max(MaximumRadius, position.Accuracy ?? 250);
					});
				});
			}
			else
			{
				// Without location permission, the caution stays visible whatever the camera
				// position.
				CautionLabel.IsVisible = true;
			}
		}

		private void Handle_Clicked(object sender, EventArgs e)
		{
			Navigation.PopPopupAsync(App.Animation);
		}

		private async void Handle_Click_Location(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible())
			{
				return;
			}

			// Opacity below 1 means the camera is still moving, because MoveStarted dims the pin
			// and CameraIdled restores it, so taps during a move are ignored.
			if (CenterPin.Opacity < 1)
			{
				return;
			}

			//ロケーション情報
			if ((await Permissions.CheckStatusAsync<Permissions.LocationWhenInUse>()) != PermissionStatus.Granted)
			{
				await Application.Current.MainPage.DisplayAlert(string.Empty, "位置情報を取得できませんでした。", "OK");
				return;
			}

			var position = await CocoMap.GetMyLocation();
			double lat = position.Latitude;
			double lon = position.Longitude;
			float distance = GeoMath.GetDistance(lat, lon, CocoMap.CameraPosition.Target.Latitude, CocoMap.CameraPosition.Target.Longitude, 0);

			if (distance > Math.Max(MaximumRadius, position.Accuracy ?? 250))
			{
				await Application.Current.MainPage.DisplayAlert(string.Empty, "指定した位置が現在地から離れています。赤い円の範囲内を指定してください。", "OK");
				return;
			}

			// The tapped view's ClassId must hold an integer, which is passed to the popup. A
			// non-numeric ClassId does nothing.
			if (int.TryParse((sender as View).ClassId, out int id))
			{
				await Navigation.PushPopupAsync(new FenriniaSendPopupPage(MemberCallList, id, CocoMap.CameraPosition.Target.Latitude, CocoMap.CameraPosition.Target.Longitude));
			}
		}

		private void Handle_Click_Member_Setting(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible())
			{
				return;
			}

			var page = new MemberRegisterPage();
			Navigation.PushAsync(page);
		}

		private void StartCircleTimer()
		{
			if (IsCircleTimerRunning)
			{
				return;
			}
			IsCircleTimerRunning = true;

			Device.StartTimer(TimeSpan.FromMilliseconds(1500), () =>
			{
				// The host page is looked up on each tick until one is found, because Parent may
				// not be set yet when the view is built. Once HostPage is set, the handlers are
				// never attached again.
				if (HostPage == null)
				{
					HostPage = FindHostPage();
					if (HostPage != null)
					{
						HostPage.Appearing += (s, e) => { IsHostShown = true; StartCircleTimer(); };
						HostPage.Disappearing += (s, e) => IsHostShown = false;
					}
				}

				if (!IsHostShown)
				{
					IsCircleTimerRunning = false;
					// Returning false ends the Device timer. Appearing on the host page restarts
					// it through StartCircleTimer.
					return false;
				}

				RedrawCircle();
				return true;
			});
		}

		private Page FindHostPage()
		{
			Element element = Parent;
			// Walks up the parent chain to the nearest Page and returns null if there is none.
			while (element != null && !(element is Page))
			{
				element = element.Parent;
			}
			return element as Page;
		}

		private async void RedrawCircle()
		{
			try
			{
				var position = await CocoMap.GetMyLocation();
				// The same circle object is reused, and the Contains checks keep it on the map at
				// most once.
				if (position.IsError)
				{
					if (CocoMap.Circles.Contains(LocationCircle))
					{
						CocoMap.Circles.Remove(LocationCircle);
					}
				}
				else
				{
					LocationCircle.Radius = Distance.FromMeters(Math.Max(MaximumRadius, position.Accuracy ?? 250));
					LocationCircle.Center = position;

					if (!CocoMap.Circles.Contains(LocationCircle))
					{
						CocoMap.Circles.Add(LocationCircle);
					}
				}
			}
			catch
			{
			}
		}
	}
}
