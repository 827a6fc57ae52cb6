/*
 * A grid view lets the user add a looked-up member to their profile's member list, or close the
 * modal it sits in. The two-argument constructor binds the MemberInfo and keeps the owner page for
 * alerts. Adding asks for confirmation, merges user ids from the local member table, the profile
 * and the new member without duplicates, saves the profile and reports the result. Both buttons
 * first check App.Processing.RunPossible.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using AlreVia.Common;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Localization;

namespace AlreVia.Pages {
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class MemberLoadSuccessView : Grid {
		// 親ページ
		private Page Owner;

		/// <summary>
		/// Leaves Owner unset; the add handler's alerts need the owner passed to the other
		/// constructor.
		/// </summary>
		public MemberLoadSuccessView () {
			InitializeComponent ();
		}

		public MemberLoadSuccessView (Page owner, MemberInfo memberInfo) {
			InitializeComponent ();
			this.Owner = owner;
			// Handle_Add_Clicked reads this MemberInfo back from BindingContext to get the id to
			// add.
			this.BindingContext = memberInfo;
		}

		/// <summary>
		/// 追加ボタンクリック.
		/// </summary>
		async void Handle_Add_Clicked (object sender, EventArgs e) {
			// 押下可能か
			if (!App.Processing.RunPossible ()) {
				return;
			}

			// 再確認
			bool isReady = await this.Owner.DisplayAlert (
				Translate.Value ("AppName"), 
				Translate.Value ("UpdateMember"), 
				Translate.Value ("OK"), 
				Translate.Value ("Cancel")
			);
			if (!isReady) {
				// On cancel the profile is left unchanged.
				return;
			}

			// プロフィール取得
			UserProfile userProfile = App.Profiles.CloneProfiles ();

			// メンバー情報取得
			MemberInfo memberInfo = this.BindingContext as MemberInfo;

			// メンバー一覧
			List<string> members = new List<string> ();

			// ローカル取得分を追加
			using (DBFenriniaMember dbMcocoMember = new DBFenriniaMember ()) {
				// Order is kept as local ids, then profile ids, then the new member; e.g. local
				// [a, b], profile [b, c], new d gives [a, b, c, d].
				List<MemberCall> items = dbMcocoMember.GetItems ().ToList ();

				foreach (MemberCall item in items) {
					if (!members.Contains (item.UserId))
						members.Add (item.UserId);
				}
			}

			// プロフィール分を追加
			foreach (string member in userProfile.Members) {
				if (!members.Contains (member))
					members.Add (member);
			}

			// 追加分
			if (!members.Contains (memberInfo.UserId))
				members.Add (memberInfo.UserId);

			// 反映
			userProfile.Members = members.ToArray ();

			// ニックネーム
		    if (string.IsNullOrEmpty (userProfile.NickName))
        		userProfile.NickName = string.Empty;


			// プロフィール更新
			if (!await App.Profiles.ChangeProfile (userProfile)) {
				// 更新失敗
				await this.Owner.DisplayAlert (
					Translate.Value ("AppName"), 
					Translate.Value ("UpdateMemberFailed"), 
					Translate.Value ("OK")
				);
			} else {
				// 更新完了
				await this.Owner.DisplayAlert (
					Translate.Value ("AppName"), 
					Translate.Value ("UpdateMemberSuccess"), 
					Translate.Value ("OK")
				).ContinueWith ((args) => {
					// The continuation may run off the UI thread, so the pop is marshalled to the
					// main thread.
					Device.BeginInvokeOnMainThread (() => {
						// 閉じる
						this.Navigation.PopModalAsync (false);
					});
				});
			}
		}

		/// <summary>
		/// 閉じるボタンクリック.
		/// </summary>
		void Handle_Close_Clicked (object sender, EventArgs e) {
			// 押下可能か
			if (!App.Processing.RunPossible ()) {
				// Same guard as adding, so closing is ignored while another operation is running.
				return;
			}

			// 閉じる
			this.Navigation.PopModalAsync (false);
		}
	}
}
