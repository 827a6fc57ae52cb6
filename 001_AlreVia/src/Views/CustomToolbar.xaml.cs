/*
 * Code-behind for a content view whose XAML is compiled at build time. It holds a bindable Title,
 * empty by default, and a click handler that closes the current modal page.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Views
{
    /// <summary>
    /// モーダル画面のタイトルバー、閉じるボタンでモーダルを閉じる
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CustomToolbar : ContentView
    {
        public static readonly BindableProperty TitleProperty =
            BindableProperty.Create(nameof(Title), typeof(string), typeof(CustomToolbar), string.Empty);

        public CustomToolbar()
        {
            InitializeComponent();
        }

        /// <summary>
        /// タイトル
        /// </summary>
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        /// <summary>
        /// Pops the top modal page through this view's Navigation without animation. Because the
        /// handler is async void, an exception here is not returned to any caller.
        /// </summary>
        async void Handle_Clicked_Close(object sender, EventArgs e)
        {
            await Navigation.PopModalAsync(false);
        }
    }
}
