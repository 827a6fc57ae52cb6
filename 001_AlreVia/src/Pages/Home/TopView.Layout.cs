/*
 * Builds the home screen in code: a scrolling column of emergency, status, map, mail, fraud-call,
 * tweet and announcement sections inside a pull-to-refresh view, with two floating buttons pinned
 * bottom-right. Fields keep the lists and placeholders for later filling.
 */
using Xamarin.Forms.Xaml;
using AlreVia.Component;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Essentials;
using System.Linq;
using Newtonsoft.Json;

namespace AlreVia.Pages.Home
{
    public partial class TopView : AbstructHomeView
    {
        private TopView Self;
        private RefreshView PullToRefreshLayout;
        private ScrollView ScrollBody;
        private Style TitleLayout;
        private Style SectionLayout;
        private Style TitleImage;
        private Style TitleName;
        /// <summary>
        /// Labels using this style start hidden, since it sets IsVisible to false.
        /// </summary>
        private Style NotFound;
        private ContentView Emergency;
        private StackLayout EmergencyNotes;
        private Grid StatusView;
        private ContentView NewsWrapper;
        private AbsoluteLayout MapWrapper;
        private BaseMapView Map;
        private MapViewButton ConvenienceStore;
        private MapViewButton PoliceStationButton;
        private MapViewButton Route;
        private StackLayout MyareaButtons;
        private StackLayout Mail;
        private Label MailNotFound;
        private StackLayout Apoden;
        private Label ApodenNotFound;
        private StackLayout Tweets;
        private Label TweetsNotFound;
        private StackLayout Announce;

        /// <summary>
        /// The three map buttons share a vertical-center anchor and are spread apart by top margins
        /// of -120, 0 and 120.
        /// </summary>
        private void InitializeComponent()
        {
            var alertRed = Color.FromRgb(221, 10, 53);

            Self = this;

            TitleLayout = new Style(typeof(StackLayout));
            TitleLayout.Setters.Add(new Setter { Property = Xamarin.Forms.Layout.PaddingProperty, Value = new Thickness(10, 8) });
            TitleLayout.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 10d });
            TitleLayout.Setters.Add(new Setter { Property = View.MarginProperty, Value = new Thickness(0, 5, 0, 0) });
            TitleLayout.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Constants.AppColor });
            TitleLayout.Setters.Add(new Setter { Property = StackLayout.OrientationProperty, Value = StackOrientation.Horizontal });

            SectionLayout = new Style(typeof(StackLayout));
            SectionLayout.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            SectionLayout.Setters.Add(new Setter { Property = StackLayout.SpacingProperty, Value = 0d });

            TitleImage = new Style(typeof(CustomImage));
            TitleImage.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            TitleImage.Setters.Add(new Setter { Property = VisualElement.WidthRequestProperty, Value = 20d });

            TitleName = new Style(typeof(Label));
            TitleName.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Constants.AppTitleColor });
            TitleName.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
            TitleName.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            TitleName.Setters.Add(new Setter { Property = View.HorizontalOptionsProperty, Value = LayoutOptions.Start });
            TitleName.Setters.Add(new Setter { Property = View.VerticalOptionsProperty, Value = LayoutOptions.Center });
            TitleName.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });

            NotFound = new Style(typeof(Label));
            NotFound.Setters.Add(new Setter { Property = Label.FontSizeProperty, Value = 15d });
            NotFound.Setters.Add(new Setter { Property = Label.FontAttributesProperty, Value = FontAttributes.Bold });
            NotFound.Setters.Add(new Setter { Property = Label.TextColorProperty, Value = Color.Black });
            NotFound.Setters.Add(new Setter { Property = Label.PaddingProperty, Value = new Thickness(10) });
            NotFound.Setters.Add(new Setter { Property = VisualElement.BackgroundColorProperty, Value = Color.White });
            NotFound.Setters.Add(new Setter { Property = VisualElement.HeightRequestProperty, Value = 80d });
            NotFound.Setters.Add(new Setter { Property = Label.VerticalTextAlignmentProperty, Value = TextAlignment.Center });
            NotFound.Setters.Add(new Setter { Property = Label.HorizontalTextAlignmentProperty, Value = TextAlignment.Center });
            NotFound.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });

            var resources = new ResourceDictionary();
            resources.Add("TitleLayout", TitleLayout);
            resources.Add("SectionLayout", SectionLayout);
            resources.Add("TitleImage", TitleImage);
            resources.Add("TitleName", TitleName);
            resources.Add("NotFound", NotFound);

            var body = new StackLayout { Spacing = 0 };
            body.Resources = resources;

            // Emergency alerts
            var emergencyHeader = new StackLayout
            {
                Padding = new Thickness(7, 3),
                BackgroundColor = alertRed,
                Orientation = StackOrientation.Horizontal,
            };
            emergencyHeader.Children.Add(new Image
            {
                HeightRequest = 15,
                VerticalOptions = LayoutOptions.Center,
                Source = "ic_etc_alert",
            });
            emergencyHeader.Children.Add(new Label
            {
                FontSize = 13,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.White,
                Text = "緊急速報!!",
            });

            EmergencyNotes = new StackLayout { Padding = new Thickness(8, 15) };
            BindableLayout.SetItemTemplate(EmergencyNotes, IncidentNoteTemplate);

            var emergencyFrame = new StackLayout { Spacing = 0, BackgroundColor = Color.White };
            emergencyFrame.SetValue(AiForms.Effects.Border.WidthProperty, 3d);
            emergencyFrame.SetValue(AiForms.Effects.Border.ColorProperty, alertRed);
            emergencyFrame.Children.Add(emergencyHeader);
            emergencyFrame.Children.Add(EmergencyNotes);

            Emergency = new ContentView
            {
                IsVisible = false,
                Padding = new Thickness(10),
                BackgroundColor = Color.WhiteSmoke,
                Content = emergencyFrame,
            };
            body.Children.Add(Emergency);

            // Date, rank and news
            StatusView = new Grid
            {
                Padding = new Thickness(8, 0),
                BackgroundColor = Color.White,
                HeightRequest = 56,
                ColumnSpacing = 8,
            };
            StatusView.SetValue(AiForms.Effects.Border.RadiusProperty, 8d);
            StatusView.SetValue(AiForms.Effects.Border.WidthProperty, 1d);
            StatusView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            StatusView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            StatusView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1) });
            StatusView.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var dateLayout = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                Spacing = 2,
            };
            Grid.SetColumn(dateLayout, 0);
            var dayLabel = new Label
            {
                FontSize = 17,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.Black,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            dayLabel.SetBinding(Label.TextProperty, new Binding("Day"));
            dateLayout.Children.Add(dayLabel);
            var weekDayLabel = new Label
            {
                FontSize = 12,
                TextColor = Color.Gray,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            weekDayLabel.SetBinding(Label.TextProperty, new Binding("WeekDay"));
            dateLayout.Children.Add(weekDayLabel);
            StatusView.Children.Add(dateLayout);

            var rankLayout = new ClickableStackLayout
            {
                Spacing = 2,
                Padding = new Thickness(5, 2),
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
            };
            Grid.SetColumn(rankLayout, 1);
            rankLayout.Clicked += Handle_Rank_Clicked;
            var rankImage = new Image
            {
                HeightRequest = 20,
                VerticalOptions = LayoutOptions.Center,
                BackgroundColor = Color.White,
            };
            rankImage.SetBinding(Image.SourceProperty, new Binding("RankImage"));
            rankLayout.Children.Add(rankImage);
            var rankName = new Label
            {
                FontSize = 12,
                VerticalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            rankName.SetBinding(Label.TextProperty, new Binding("RankName"));
            rankLayout.Children.Add(rankName);
            StatusView.Children.Add(rankLayout);

            var separator = new BoxView
            {
                WidthRequest = 1,
                HorizontalOptions = LayoutOptions.Center,
                Color = Color.WhiteSmoke,
                Margin = new Thickness(0, 5),
            };
            Grid.SetColumn(separator, 2);
            StatusView.Children.Add(separator);

            NewsWrapper = new ContentView();
            Grid.SetColumn(NewsWrapper, 3);
            StatusView.Children.Add(NewsWrapper);

            var statusLayout = new StackLayout
            {
                Padding = new Thickness(8),
                BackgroundColor = Color.WhiteSmoke,
            };
            statusLayout.Children.Add(StatusView);
            body.Children.Add(statusLayout);

            // Map
            MapWrapper = new AbsoluteLayout { Padding = new Thickness(8, 0) };

            Map = new BaseMapView();
            Map.SetBinding(Xamarin.Forms.GoogleMaps.Map.MyLocationEnabledProperty, new Binding("MyLocationEnabled", source: this));
            AbsoluteLayout.SetLayoutFlags(Map, AbsoluteLayoutFlags.All);
            AbsoluteLayout.SetLayoutBounds(Map, new Rectangle(0, 0, 1, 1));
            MapWrapper.Children.Add(Map);

            ConvenienceStore = new MapViewButton();
            ConvenienceStore.SetBinding(VisualElement.IsVisibleProperty, new Binding("MyLocationEnabled", source: this));
            ConvenienceStore.Image = "ic_map_button_run";
            ConvenienceStore.Title = "コンビニ";
            ConvenienceStore.Margin = new Thickness(10, -120, 0, 0);
            ConvenienceStore.Clicked += Handle_ConvenienceStore_Clicked;
            AbsoluteLayout.SetLayoutFlags(ConvenienceStore, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(ConvenienceStore, new Rectangle(0, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            MapWrapper.Children.Add(ConvenienceStore);

            PoliceStationButton = new MapViewButton();
            PoliceStationButton.SetBinding(VisualElement.IsVisibleProperty, new Binding("MyLocationEnabled", source: this));
            PoliceStationButton.Image = "ic_map_button_policestation";
            PoliceStationButton.Title = "警察署\n交番";
            PoliceStationButton.Margin = new Thickness(10, 0, 0, 0);
            PoliceStationButton.Clicked += Handle_PoliceButton_Clicked;
            AbsoluteLayout.SetLayoutFlags(PoliceStationButton, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(PoliceStationButton, new Rectangle(0, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            MapWrapper.Children.Add(PoliceStationButton);

            Route = new MapViewButton();
            Route.Image = "ic_map_button_route";
            Route.Title = "ルート";
            Route.Margin = new Thickness(10, 120, 0, 0);
            Route.Clicked += Handle_Route_Clicked;
            AbsoluteLayout.SetLayoutFlags(Route, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(Route, new Rectangle(0, 0.5, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            MapWrapper.Children.Add(Route);

            MyareaButtons = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                Margin = new Thickness(0, 0, 8, 8),
            };
            AbsoluteLayout.SetLayoutFlags(MyareaButtons, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(MyareaButtons, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            MapWrapper.Children.Add(MyareaButtons);

            body.Children.Add(MapWrapper);

            // Mail
            var mailTitle = new StackLayout { Style = TitleLayout };
            var mailImage = new CustomImage { Source = "ic_settings_mail" };
            mailImage.SetValue(CustomImage.ImageColorProperty, Constants.AppTitleColor);
            mailImage.Style = TitleImage;
            mailTitle.Children.Add(mailImage);
            mailTitle.Children.Add(new Label { Text = "最新のメール情報", Style = TitleName });
            body.Children.Add(mailTitle);

            Mail = new StackLayout { BackgroundColor = Color.White, Spacing = 0 };
            BindableLayout.SetItemTemplate(Mail, MailTemplate);
            body.Children.Add(Mail);

            MailNotFound = new Label { Style = NotFound };
            body.Children.Add(MailNotFound);

            var mailMore = new MoreButtonView { ClassId = "tweets" };
            mailMore.Clicked += Handle_MailMore_Clicked;
            body.Children.Add(mailMore);

            // Fraud calls
            var apodenTitle = new StackLayout { Style = TitleLayout };
            var apodenImage = new CustomImage();
            apodenImage.SetValue(CustomImage.ImageColorProperty, Constants.AppTitleColor);
            apodenImage.Source = "ic_settings_telephone";
            apodenImage.Style = TitleImage;
            apodenTitle.Children.Add(apodenImage);
            apodenTitle.Children.Add(new Label { Text = "最新のアポ電情報", Style = TitleName });
            body.Children.Add(apodenTitle);

            Apoden = new StackLayout { Spacing = 0, BackgroundColor = Color.White };
            BindableLayout.SetItemTemplate(Apoden, ApodenTemplate);
            body.Children.Add(Apoden);

            ApodenNotFound = new Label { Style = NotFound };
            body.Children.Add(ApodenNotFound);

            var apodenButtons = new StackLayout
            {
                HorizontalOptions = LayoutOptions.End,
                Orientation = StackOrientation.Horizontal,
            };
            var apodenMap = new MoreButtonView
            {
                Icon = "ic_toolbar_map",
                Title = "地図で見る",
            };
            apodenMap.Clicked += Handle_ApodenMap_Clicked;
            apodenButtons.Children.Add(apodenMap);
            var fraudMore = new MoreButtonView { ClassId = "tweets" };
            fraudMore.Clicked += Handle_FraudMore_Clicked;
            apodenButtons.Children.Add(fraudMore);
            body.Children.Add(new ContentView
            {
                BackgroundColor = Color.White,
                Content = apodenButtons,
            });

            // Tweets
            var tweetsTitle = new StackLayout { Style = TitleLayout };
            tweetsTitle.Children.Add(new Label { Text = "X(旧Twitter)", Style = TitleName });
            tweetsTitle.Children.Add(new Label { Text = "@example_account", Style = TitleName, TextColor = Color.Gray });
            body.Children.Add(tweetsTitle);

            Tweets = new StackLayout { BackgroundColor = Color.White, Spacing = 0 };
            BindableLayout.SetItemTemplate(Tweets, TweetTemplate);
            body.Children.Add(Tweets);

            TweetsNotFound = new Label { Style = NotFound };
            body.Children.Add(TweetsNotFound);

            var tweetMore = new MoreButtonView { ClassId = "tweets" };
            tweetMore.Clicked += Handle_TweetMore_Clicked;
            body.Children.Add(tweetMore);

            // Announcements
            var announceTitle = new StackLayout { Style = TitleLayout };
            var announceImage = new CustomImage();
            announceImage.SetValue(CustomImage.ImageColorProperty, Constants.AppTitleColor);
            announceImage.Source = "ic_home_newinfo";
            announceImage.Style = TitleImage;
            announceTitle.Children.Add(announceImage);
            announceTitle.Children.Add(new Label { Text = "お知らせ", Style = TitleName });
            body.Children.Add(announceTitle);

            Announce = new StackLayout { Spacing = 0, BackgroundColor = Color.White };
            BindableLayout.SetItemTemplate(Announce, AnnounceTemplate);
            body.Children.Add(Announce);

            var announceMore = new MoreButtonView { ClassId = "tweets" };
            announceMore.Clicked += Handle_AnnounceMore_Clicked;
            body.Children.Add(announceMore);

            body.Children.Add(new Image
            {
                Source = "bg_footer",
                Margin = new Thickness(0, 60, 0, 0),
                HorizontalOptions = LayoutOptions.End,
            });

            ScrollBody = new ScrollView
            {
                BackgroundColor = Color.WhiteSmoke,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Content = body,
            };

            PullToRefreshLayout = new RefreshView
            {
                RefreshColor = Color.Black,
                Content = ScrollBody,
            };
            AbsoluteLayout.SetLayoutBounds(PullToRefreshLayout, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(PullToRefreshLayout, AbsoluteLayoutFlags.All);
            Children.Add(PullToRefreshLayout);

            // Floating buttons
            var patrolButton = new FloatButton
            {
                WidthRequest = 60,
                HeightRequest = 60,
                Margin = new Thickness(0, 0, 15, 85),
            };
            patrolButton.SetValue(Frame.CornerRadiusProperty, 30f);
            patrolButton.Icon = "ic_navigationbar_patrol2";
            patrolButton.Title = "パトロール\n防犯活動";
            patrolButton.Clicked += Handle_PatrolButton_Clicked;
            patrolButton.IconColor = Color.Gold;
            patrolButton.TitleColor = Color.Gold;
            patrolButton.BackgroundColor = Constants.AppColor;
            AbsoluteLayout.SetLayoutFlags(patrolButton, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(patrolButton, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            Children.Add(patrolButton);

            var incoButton = new FloatButton
            {
                BackgroundColor = Color.Gold,
                Margin = new Thickness(0, 0, 15, 15),
                WidthRequest = 60,
                HeightRequest = 60,
            };
            incoButton.SetValue(Frame.CornerRadiusProperty, 30f);
            incoButton.Icon = "ic_inco";
            incoButton.Title = "インコの\n部屋";
            incoButton.Clicked += Handle_Inco_Clicked;
            incoButton.IconColor = Color.Transparent;
            AbsoluteLayout.SetLayoutFlags(incoButton, AbsoluteLayoutFlags.PositionProportional);
            AbsoluteLayout.SetLayoutBounds(incoButton, new Rectangle(1, 1, AbsoluteLayout.AutoSize, AbsoluteLayout.AutoSize));
            Children.Add(incoButton);
        }
    }
}
