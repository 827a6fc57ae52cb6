/*
 * Shows a popup of eleven avatar images, ids 0 to 10, with the one matching the constructor's
 * index styled as selected. Clicking an avatar raises OnSelectAvatar and moves the selected style
 * to it, and Handle_Clicked closes the popup.
 */
using System;
using System.Collections.Generic;

using Rg.Plugins.Popup.Extensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectAvatarPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        /// <summary>
        /// Starts with an empty handler, so raising it never meets null.
        /// </summary>
        public event EventHandler OnSelectAvatar = (a, b) => { };

        public SelectAvatarPage(int index)
        {
            InitializeComponent();
            foreach (var avatar_id in new List<int> { 0, 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, })
            {
                // ClassId holds the avatar id as text, and AvatarView_Clicked reads it back; with
                // index 3, only the view with ClassId "3" starts selected, and an index outside
                // 0–10 selects none.
                var avatarView = new Views.ClickableView
                {
                    Content = new Image { Source = Http.WebRequest.GetUrl($"files/fenrinia/avatar_{avatar_id}.png") },
                    ClassId = avatar_id.ToString(),
                    Style = avatar_id == index ? SelectedStyle : BaseStyle,
                };

                avatarView.Clicked += AvatarView_Clicked;
                Avatars.Children.Add(avatarView);
            }
        }

        private void AvatarView_Clicked(object sender, EventArgs e)
        {
            // Subscribers get the clicked view as sender and can read its ClassId; this fires
            // before the styles change.
            OnSelectAvatar?.Invoke(sender, e);
            // If parsing failed, parentIndex would stay 0 and avatar 0 would be styled as
            // selected.
            int.TryParse((sender as View).ClassId, out var parentIndex);
            foreach (Views.ClickableView avatar in Avatars.Children)
            {
                avatar.Style = avatar.ClassId == parentIndex.ToString() ? SelectedStyle : BaseStyle;

            }
        }

        void Handle_Clicked(object sender, System.EventArgs e)
        {
            if (!App.Processing.RunPossible()) { return; }

            // The pop runs only when a popup is open, is queued on the main thread without
            // animation, and isn't awaited.
            if (Rg.Plugins.Popup.Services.PopupNavigation.Instance.PopupStack.Count > 0)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Navigation.PopPopupAsync(false);
                });
            }
        }
    }
}
