using FFImageLoading.Forms;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Internals;

namespace AlreVia.Pages
{
	public partial class FenriniaIntroductionView : ContentView
	{
		/// <summary>
		/// Both properties are registered with no default value or change callback, so an unset
		/// avatar id is formatted as "avatar_.png" before GetUrl is called.
		/// </summary>
		public static readonly BindableProperty NickNameProperty = BindableProperty.Create(nameof(NickName), typeof(String), typeof(FenriniaIntroductionView));
		public static readonly BindableProperty AvatarSourceProperty = BindableProperty.Create(nameof(AvatarSource), typeof(String), typeof(FenriniaIntroductionView));

		public String NickName
		{
			get { return (String)GetValue(NickNameProperty); }
			set { SetValue(NickNameProperty, value); }
		}

		public String AvatarSource
		{
			// The bound value is the raw avatar id; the getter turns it into a URL each read, e.g.
			// stored "3" yields the URL for "files/fenrinia/avatar_3.png".
			get { return AlreVia.Http.WebRequest.GetUrl(string.Format("files/fenrinia/avatar_{0}.png", GetValue(AvatarSourceProperty)), false); }
			set { SetValue(AvatarSourceProperty, value); }
		}

		Color WaitingColor = Color.FromHex("#D5D5D5");
		Color ActiveColor = Color.FromHex("#63CB2C");

		public FenriniaIntroductionView()
		{
			InitializeComponent();

			// Re-runs the refresh whenever the app reports a profile change, so the avatar,
			// nickname and step states follow the current profile. The call below covers the state
			// at creation.
			App.ChangeProfile += (object s, EventArgs e) =>
			{
				LoadingAsync();
			};

			LoadingAsync();
		}

		/// <summary>
		/// Copies the profile's avatar id and nickname into the bindable properties, then sets the
		/// intro steps from FIRST_FLAG_PROFILE_EDIT. A value of 0 makes step 1 active and step 2
		/// waiting; any other value makes step 1 done and step 2 active.
		/// </summary>
		void LoadingAsync()
		{
			this.AvatarSource = App.Profiles.AVATAR.ToString();
			this.NickName = App.Profiles.NICK_NAME;


			this.IntroNumber1.Status = AlreVia.Config.UserSettings.FIRST_FLAG_PROFILE_EDIT == 0 ? IntroStatus.Active : IntroStatus.Done;
			this.IntroNumber2.Status = AlreVia.Config.UserSettings.FIRST_FLAG_PROFILE_EDIT == 0 ? IntroStatus.Waiting : IntroStatus.Active;

			Color boxColor = AlreVia.Config.UserSettings.FIRST_FLAG_PROFILE_EDIT == 0 ? WaitingColor : ActiveColor;
			// Fills DotView with four copies of one colour: grey while the flag is 0, green
			// otherwise.
			BindableLayout.SetItemsSource(this.DotView, new List<Color>() { boxColor, boxColor, boxColor, boxColor });
		}

		/// <summary>
		/// Pushes member registration onto the current navigation stack without awaiting the push.
		/// </summary>
		void Handle_Click_Add(object sender, System.EventArgs e)
		{

			MemberRegisterPage page = new MemberRegisterPage();

			Navigation.PushAsync(page);
		}

		/// <summary>
		/// Opens profile editing the same way, also without awaiting.
		/// </summary>
		void Handle_Click_Profile_Edit(object sender, System.EventArgs e)
		{
			ProfileEditPage pp = new ProfileEditPage();
			Navigation.PushAsync(pp);
		}
	}
}
