/*
 * Shows a popup with a loading view and an optional message that the user cannot dismiss by
 * tapping the background or pressing back. All instances add the same static loading view to their
 * Body, so a message set through any one of them is shared by all. When the popup disappears, the
 * shared view is reset to the message this instance was created with.
 */
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PopupLoadingPage : Rg.Plugins.Popup.Pages.PopupPage
	{
        private string DefaltSetString = "";
        static AlreVia.Views.LoadingView LoadingView = new Views.LoadingView();
        public PopupLoadingPage ()
		{
			InitializeComponent ();
            this.CloseWhenBackgroundIsClicked = false;
            Body.Children.Add(LoadingView);
        }

        public PopupLoadingPage(string message)
        {
            InitializeComponent();
            this.CloseWhenBackgroundIsClicked = false;
            Body.Children.Add(LoadingView);
            DefaltSetString = message;
            LoadingView.SetMessage(message);
        }

        public void UpdateMessage(string message)
        {
            // Posted to the main thread so callers on background tasks can change the label
            // safely.
            Device.BeginInvokeOnMainThread(() =>
            {
                LoadingView.SetMessage(message);
            });
        }

        protected override void OnDisappearing()
        {
            LoadingView.SetMessage(DefaltSetString);
        }

        // 画面が戻る間、ロード画面を表示にして閉じづらくする
        protected override bool OnBackButtonPressed()
        {
            return true;
        }
    }
}
