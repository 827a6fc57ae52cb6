/*
 * Code-behind for a loading indicator whose message label comes from compiled XAML. The second
 * constructor builds the view first and then sets the message.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Views
{
    /// <summary>
    /// 読み込み中の表示
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingView : ContentView
    {
        public LoadingView()
        {
            InitializeComponent();
        }

        public LoadingView(string message)
        {
            InitializeComponent();
            SetMessage(message);
        }

        /// <summary>
        /// メッセージを設定、空のときは既定の文言
        /// </summary>
        public void SetMessage(string message)
        {
            // A null or empty message gives "Now Loading...", so passing null to the constructor
            // still shows text.
            MessageLabel.Text = string.IsNullOrEmpty(message) ? "Now Loading..." : message;
        }
    }
}
