/*
 * A Material-styled frame showing a title in TitleLabel. Title and FontSize read and write that
 * label. The MyLocation constructor uses the location's Name as the title and binds the frame to
 * the location.
 */
using AlreVia.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MapMyareaButton : Views.MaterialFrame
    {
        public MapMyareaButton()
        {
            InitializeComponent();
        }

        public MapMyareaButton(string title)
        {
            InitializeComponent();
			Title = title;
        }

		public MapMyareaButton(MyLocation myLocation)
		{
			InitializeComponent();
			Title = myLocation.Name;
			BindingContext = myLocation;
		}

		public string Title
		{
			get
			{
				return TitleLabel.Text;
			}
			set
			{
				TitleLabel.Text = value;
			}
		}

		public double FontSize
		{
			get
			{
				return TitleLabel.FontSize;
			}
			set
			{
				TitleLabel.FontSize = value;
			}
		}

        protected override void OnSizeAllocated(double width, double height)
        {
            base.OnSizeAllocated(width, height);
            // WidthRequest stays negative only while unset (the default is -1). So a first
            // allocation of, say, 120 narrows it to 70, and the check then fails on later layouts.
            if (width > 70 && WidthRequest < 0)
            {
				WidthRequest = 70;
                TitleLabel.HorizontalTextAlignment = TextAlignment.Center;
                Padding = new Thickness(2, 0);
                TitleLabel.LineBreakMode = LineBreakMode.TailTruncation;
            }
        }

    }
}
