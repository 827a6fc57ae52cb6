/*
 * Builds a list cell from code: a round logo, bound title and body text, and an arrow icon.
 */
using AiForms.Effects;
using FFImageLoading.Forms;
using Xamarin.Forms;

namespace AlreVia.Pages.Layers
{
    public class SuspiciousPersonCell : ViewCell
    {

        public SuspiciousPersonCell()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Binding paths resolve against each row's BindingContext item.
        /// </summary>
        void InitializeComponent()
        {
            Grid listGrid = new Grid
            {
                BackgroundColor = Color.White,
                VerticalOptions = LayoutOptions.Start,
                ColumnSpacing = 15,
                RowSpacing = 0,
                RowDefinitions = {new RowDefinition{ Height = new GridLength(70)}},
                ColumnDefinitions =
                {
                    new ColumnDefinition{Width = GridLength.Auto},
                    new ColumnDefinition{Width = GridLength.Star},
                    new ColumnDefinition{Width = new GridLength(37)}
                }
            };

     

            #region logo
            Label logoLabel = new Label
            {
                FontAttributes = FontAttributes.Bold,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            logoLabel.SetBinding(Label.FontSizeProperty, "LogoFontSize");
            logoLabel.SetBinding(Label.TextColorProperty, "LogoTextColor");
            logoLabel.SetBinding(Label.TextProperty, "Logo");

            ContentView logoView = new ContentView
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.End,
                WidthRequest = 46,
                HeightRequest = 46,
                Margin = new Thickness(15, 0, 0, 0),
                Content = new StackLayout
                {
                   Spacing = 1,
                   VerticalOptions = LayoutOptions.Center,
                   HorizontalOptions = LayoutOptions.Center,
                   Children =
                   {
                        logoLabel
                    }
                }
            };
            logoView.SetValue(Grid.RowSpanProperty, 2);
            logoView.SetBinding(ContentView.BackgroundColorProperty, "LogoBackColor");
            logoView.SetValue(Border.RadiusProperty, 23d);
            #endregion

            #region 게시글
            StackLayout listContentGrid = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Spacing = 2
            };
            listContentGrid.SetValue(Grid.ColumnProperty, 1);

            Label NameLabel = new Label
            {
                TextColor = Color.FromHex("#333333"),
                FontSize = 12,
                LineBreakMode = LineBreakMode.TailTruncation,
            };
            NameLabel.SetBinding(Label.TextProperty, "Title");

            StackLayout locationGrid = new StackLayout
            {
                Children =
                {
                    NameLabel,
                },
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Start,
                Orientation = StackOrientation.Vertical,
            };

            Label locationLabel = new Label
            {
                 TextColor = Color.FromHex("#333333"),
                 FontSize = Device.RuntimePlatform == Device.iOS ? 13 : 12,
                 FontAttributes = FontAttributes.Bold,
                 HorizontalOptions = LayoutOptions.Start,
                 VerticalOptions = LayoutOptions.Center,
                 LineBreakMode = LineBreakMode.TailTruncation,
                 MaxLines = 2
            };
            locationLabel.SetBinding(Label.TextProperty, "Body");

            listContentGrid.Children.Add(locationGrid);
            listContentGrid.Children.Add(locationLabel);

            #endregion

            #region indicatorGrid

            

            CachedImage carryonBtnCheck = new CachedImage
            {
                Margin = new Thickness(0, 0, 15, 0),
                HorizontalOptions = LayoutOptions.EndAndExpand,
                WidthRequest = 12,
                Source = "ic_navibar_right"
            };
            carryonBtnCheck.SetValue(Grid.ColumnProperty, 2);
            carryonBtnCheck.SetValue(Grid.RowSpanProperty, 2);



            #endregion


            listGrid.Children.Add(logoView);
            listGrid.Children.Add(listContentGrid);
            listGrid.Children.Add(carryonBtnCheck);

            View = listGrid;
        }

}
}
