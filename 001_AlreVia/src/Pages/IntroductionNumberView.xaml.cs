/*
 * Shows a numbered step indicator whose colour and content follow an intro status. Number writes
 * straight through to the label, while setting Status stores the value and queues the visual
 * update onto the main thread, so callers may set it from any thread.
 */
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IntroductionNumberView : Grid
    {
        private IntroStatus status;
        private Color WaitingColor = Color.FromHex("#D5D5D5");
        private Color ActiveColor = Color.FromHex("#63CB2C");

        public IntroductionNumberView()
        {
            InitializeComponent();
        }

        public string Number
        {
            get => NumberLabel.Text;
            set => NumberLabel.Text = value;
        }

        public IntroStatus Status
        {
            get => status;
            set
            {
                status = value;
                // The lambda reads the field when it runs, not when queued, so quick successive
                // sets all apply the latest status.
                Device.BeginInvokeOnMainThread(() =>
                {
                    switch (status)
                    {
                        case IntroStatus.Waiting:
                            Body.BackgroundColor = WaitingColor;
                            NumberLabel.IsVisible = true;
                            DoneImage.IsVisible = false;
                            break;
                        case IntroStatus.Active:
                            Body.BackgroundColor = ActiveColor;
                            NumberLabel.IsVisible = true;
                            DoneImage.IsVisible = false;
                            break;
                        // Done keeps the active colour but swaps the number for the done image.
                        case IntroStatus.Done:
                            Body.BackgroundColor = ActiveColor;
                            NumberLabel.IsVisible = false;
                            DoneImage.IsVisible = true;
                            break;
                        // Any other value leaves the current appearance unchanged.
                        default:
                            break;
                    }

                });
            }
        }
    }
}
