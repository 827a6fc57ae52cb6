/*
 * Lays out the promotion result panel, filling its label from the old and new status objects and
 * swapping in an image view on Android.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Inco
{
    public partial class IncoResultConfiguration : RelativeLayout
    {
        public IncoResultConfiguration()
        {
            InitializeComponent();
        }

        /// <summary>
        /// インコの昇級を確認するページ
        /// </summary>
        /// <param name="beforeInco">The before inco.</param>
        /// <param name="inco">The inco.</param>
        public IncoResultConfiguration(IncoPoint.IncoStatus beforeInco ,IncoPoint.IncoStatus inco)
        {
            InitializeComponent();

            ContentLabel.Text = "インコは昇任試験に受かり" + inco.RankName + "に昇任しました。";
            // A promotion that keeps the same house image adds no second line; only a changed
            // image triggers the new-posting note.
            if (beforeInco.HouseImage != inco.HouseImage)
            {
                ContentLabel.Text += "\n新たな勤務先に配属されました。";
            }

            //androidの画像が欠ける不具合対処
            if (Device.RuntimePlatform == Device.Android)
            {
                // Replaces the gradient view's content with a cached image stretched to fill, at a
                // fixed height of 50.
                GradietionView.Content = new FFImageLoading.Forms.CachedImage { Source = "inco_underground_green", Aspect = Aspect.Fill, HeightRequest = 50 };
            }
        }
    }
}
