/*
 * Builds the page's view tree in code, placing each view on Body with constraints computed from
 * the parent's size.
 */
#pragma warning disable 1591

using System.Collections.Generic;
using AiForms.Effects;
using AlreVia.Views;
using Xamarin.Forms;

namespace AlreVia.Pages {
    
    
    public partial class IncoPage : global::AlreVia.Pages.BaseContentPage {
        
        /// <summary>
        /// Children are added in drawing order, so the two full-size gradient backgrounds go first
        /// and the later views draw over them.
        /// </summary>
        private void InitializeComponent() {
            Title = "インコの部屋";
            SetValue(BaseContentPage.BarBackgroundColorProperty, Color.FromHex("#51E96D"));
            SetValue(BaseContentPage.BarTextColorProperty, Color.White);

            Body = new RelativeLayout {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            Body.SizeChanged += View_SizeChanged;

            BackGroundImageNight = new GradientContentView();
            BackGroundImageNight.SetValue(GradientContentView.StartColorProperty, Color.FromHex("#343E59"));
            BackGroundImageNight.SetValue(GradientContentView.EndColorProperty, Color.FromHex("#7CC1E2"));
            BackGroundImageNight.SetBinding(VisualElement.IsVisibleProperty, "IsNight");
            RelativeLayout.SetYConstraint(BackGroundImageNight, Constraint.RelativeToParent(parent => 0));
            RelativeLayout.SetXConstraint(BackGroundImageNight, Constraint.RelativeToParent(parent => parent.X));
            RelativeLayout.SetWidthConstraint(BackGroundImageNight, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(BackGroundImageNight, Constraint.RelativeToParent(parent => parent.Height));
            Body.Children.Add(BackGroundImageNight);

            BackGroundImage = new GradientContentView();
            BackGroundImage.SetValue(GradientContentView.StartColorProperty, Color.FromHex("#76BAE6"));
            BackGroundImage.SetValue(GradientContentView.EndColorProperty, Color.FromHex("#DFEBF4"));
            BackGroundImage.SetBinding(VisualElement.IsVisibleProperty, "IsMorning");
            RelativeLayout.SetYConstraint(BackGroundImage, Constraint.RelativeToParent(parent => 0));
            RelativeLayout.SetXConstraint(BackGroundImage, Constraint.RelativeToParent(parent => parent.X));
            RelativeLayout.SetWidthConstraint(BackGroundImage, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetHeightConstraint(BackGroundImage, Constraint.RelativeToParent(parent => parent.Height));
            Body.Children.Add(BackGroundImage);

            DayStatus = new Image {
                WidthRequest = 81,
                HeightRequest = 81
            };
            DayStatus.SetBinding(Image.SourceProperty, "BackImageSource");
            RelativeLayout.SetXConstraint(DayStatus, Constraint.RelativeToParent(parent => 30));
            RelativeLayout.SetYConstraint(DayStatus, Constraint.RelativeToParent(parent => 30));
            Body.Children.Add(DayStatus);

            GradationView = new ContentView();
            RelativeLayout.SetWidthConstraint(GradationView, Constraint.RelativeToParent(parent => parent.Width));
            RelativeLayout.SetXConstraint(GradationView, Constraint.RelativeToParent(parent => 0));
            RelativeLayout.SetYConstraint(GradationView, Constraint.RelativeToParent(parent => parent.Height - 50));
            var grassGradient = new GradientContentView {
                HeightRequest = 50
            };
            grassGradient.SetValue(GradientContentView.StartColorProperty, Color.FromHex("#49B467"));
            grassGradient.SetValue(GradientContentView.EndColorProperty, Color.FromHex("#92C97A"));
            GradationView.Content = grassGradient;
            Body.Children.Add(GradationView);

            var houseView = new ContentView();
            RelativeLayout.SetYConstraint(houseView, Constraint.RelativeToParent(parent => 0));
            RelativeLayout.SetXConstraint(houseView, Constraint.RelativeToParent(parent => parent.X));
            RelativeLayout.SetWidthConstraint(houseView, Constraint.RelativeToParent(parent => parent.Width - 75));
            RelativeLayout.SetHeightConstraint(houseView, Constraint.RelativeToParent(parent => parent.Height));
            HouseImage = new Image {
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 0, 10)
            };
            HouseImage.SetBinding(Image.SourceProperty, "HouseImage");
            houseView.Content = HouseImage;
            Body.Children.Add(houseView);

            IncoImage = new Image {
                Source = "inco_house_main",
                WidthRequest = 150,
                HeightRequest = 150
            };
            RelativeLayout.SetXConstraint(IncoImage, Constraint.RelativeToParent(parent => parent.Width - 125));
            RelativeLayout.SetYConstraint(IncoImage, Constraint.RelativeToParent(parent => parent.Height - 170));
            Body.Children.Add(IncoImage);

            RankBox = new StackLayout {
                Padding = new Thickness(10, 5, 50, 5),
                Orientation = StackOrientation.Horizontal,
                BackgroundColor = Color.White,
                WidthRequest = 200
            };
            RankBox.SetValue(Border.OnProperty, true);
            RankBox.SetValue(Border.WidthProperty, 2d);
            RankBox.SetValue(Border.RadiusProperty, 13d);
            RelativeLayout.SetXConstraint(RankBox, Constraint.RelativeToParent(parent => parent.Width - 180));
            RelativeLayout.SetYConstraint(RankBox, Constraint.RelativeToParent(parent => 15));

            RankTitle = new Label {
                FontSize = 12,
                Text = "現在の階級",
                VerticalOptions = LayoutOptions.Start,
                HeightRequest = 18,
                TextColor = Color.Black,
                VerticalTextAlignment = TextAlignment.End
            };
            RankBox.Children.Add(RankTitle);

            RankLayout = new StackLayout {
                VerticalOptions = LayoutOptions.Start
            };
            RankName = new Label {
                TextColor = Color.Black,
                FontSize = 15
            };
            RankName.SetBinding(Label.TextProperty, "RankName");
            RankLayout.Children.Add(RankName);
            RankImage = new Image {
                VerticalOptions = LayoutOptions.Center,
                HeightRequest = 40,
                Margin = new Thickness(0)
            };
            RankImage.SetBinding(Image.SourceProperty, "RankImage");
            RankLayout.Children.Add(RankImage);
            RankBox.Children.Add(RankLayout);
            Body.Children.Add(RankBox);

            var pointBox = new StackLayout {
                Padding = new Thickness(10, 5, 40, 10),
                BackgroundColor = Color.White,
                HeightRequest = 40,
                WidthRequest = 200
            };
            pointBox.SetValue(Border.OnProperty, true);
            pointBox.SetValue(Border.WidthProperty, 2d);
            pointBox.SetValue(Border.RadiusProperty, 8d);
            RelativeLayout.SetXConstraint(pointBox, Constraint.RelativeToParent(parent => parent.Width - 180));
            RelativeLayout.SetYConstraint(pointBox, Constraint.RelativeToParent(parent => 95));

            var pointGrid = new Grid {
                ColumnSpacing = 0,
                Margin = new Thickness(0, 0, 40, 0)
            };
            pointGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            pointGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });
            var pointTitle = new Label {
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.Black,
                FontSize = 12,
                Text = "現在の保有ポイント",
                VerticalTextAlignment = TextAlignment.End
            };
            pointGrid.Children.Add(pointTitle);

            BindPoint = new Label {
                HorizontalOptions = LayoutOptions.End,
                TextColor = Color.Black
            };
            Grid.SetColumn(BindPoint, 1);
            BindPoint.SetBinding(Label.TextProperty, "BindPoint");
            var pointFontSize = new OnPlatform<double>();
            pointFontSize.Platforms.Add(new On { Platform = new List<string> { Device.iOS }, Value = 16d });
            pointFontSize.Platforms.Add(new On { Platform = new List<string> { Device.Android }, Value = 14d });
            BindPoint.FontSize = pointFontSize;
            pointGrid.Children.Add(BindPoint);
            pointBox.Children.Add(pointGrid);

            var nextExamLayout = new StackLayout {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 40, 0)
            };
            nextExamLayout.SetBinding(VisualElement.IsVisibleProperty, "IsUnableToNextExam");
            var nextExamTitle = new Label {
                TextColor = Color.FromHex("#21618C"),
                FontSize = 11,
                Text = "次の昇任試験まで",
                VerticalTextAlignment = TextAlignment.End
            };
            nextExamLayout.Children.Add(nextExamTitle);
            var morePointLabel = new Label {
                TextColor = Color.FromHex("#21618C"),
                FontSize = 12
            };
            morePointLabel.SetBinding(Label.TextProperty, new Binding("RequeredMorePoint", stringFormat: "あと{0}"));
            nextExamLayout.Children.Add(morePointLabel);
            pointBox.Children.Add(nextExamLayout);

            var ableToExamLabel = new Label {
                Text = "昇任試験に挑戦できます。",
                FontSize = 12,
                FontAttributes = FontAttributes.Bold,
                TextColor = Color.FromHex("#A03333"),
                HorizontalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, 40, 0)
            };
            ableToExamLabel.SetBinding(VisualElement.IsVisibleProperty, "IsAbleToNextExam");
            pointBox.Children.Add(ableToExamLabel);
            Body.Children.Add(pointBox);

            TestButton = new ClickableView {
                BackgroundColor = Color.FromHex("#33A0A0"),
                Padding = new Thickness(5),
                WidthRequest = 40,
                HeightRequest = 40
            };
            TestButton.SetValue(Border.OnProperty, true);
            TestButton.SetValue(Border.RadiusProperty, 25d);
            TestButton.Clicked += Handle_Clicked_Test;
            TestButton.SetBinding(VisualElement.IsVisibleProperty, "IsNormalLevel");
            RelativeLayout.SetXConstraint(TestButton, Constraint.RelativeToParent(parent => parent.Width - 55));
            RelativeLayout.SetYConstraint(TestButton, Constraint.RelativeToParent(parent => 170));
            TestButton.Content = new Image {
                Margin = new Thickness(8),
                WidthRequest = 10,
                Source = "inco_test"
            };
            Body.Children.Add(TestButton);

            HelpButton = new ClickableView {
                BackgroundColor = Color.FromHex("#33A0A0"),
                Padding = new Thickness(5),
                WidthRequest = 40,
                HeightRequest = 40
            };
            HelpButton.SetValue(Border.OnProperty, true);
            HelpButton.SetValue(Border.RadiusProperty, 25d);
            HelpButton.Clicked += Handle_Clicked_ImageInco;
            RelativeLayout.SetXConstraint(HelpButton, Constraint.RelativeToParent(parent => parent.Width - 55));
            RelativeLayout.SetYConstraint(HelpButton, Constraint.RelativeToParent(parent => 230));
            var helpImage = new CustomImage {
                Margin = new Thickness(6),
                WidthRequest = 10,
                Source = "ic_inco_help"
            };
            helpImage.SetValue(CustomImage.ImageColorProperty, Color.White);
            HelpButton.Content = helpImage;
            Body.Children.Add(HelpButton);

            LevelUpButton = new ClickableView {
                IsVisible = false,
                BackgroundColor = Color.OrangeRed,
                Padding = new Thickness(5),
                WidthRequest = 40,
                HeightRequest = 40
            };
            LevelUpButton.SetValue(Border.OnProperty, true);
            LevelUpButton.SetValue(Border.RadiusProperty, 25d);
            LevelUpButton.Clicked += Handle_LevelUp;
            RelativeLayout.SetXConstraint(LevelUpButton, Constraint.RelativeToParent(parent => parent.Width - 55));
            RelativeLayout.SetYConstraint(LevelUpButton, Constraint.RelativeToParent(parent => 290));
            LevelUpButton.Content = new Label {
                Text = "レベル\nアップ",
                TextColor = Color.White,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Body.Children.Add(LevelUpButton);

            LevelDownButton = new ClickableView {
                IsVisible = false,
                BackgroundColor = Color.OrangeRed,
                Padding = new Thickness(5),
                WidthRequest = 40,
                HeightRequest = 40
            };
            LevelDownButton.SetValue(Border.OnProperty, true);
            LevelDownButton.SetValue(Border.RadiusProperty, 25d);
            LevelDownButton.Clicked += Handle_LevelDown;
            RelativeLayout.SetXConstraint(LevelDownButton, Constraint.RelativeToParent(parent => parent.Width - 55));
            RelativeLayout.SetYConstraint(LevelDownButton, Constraint.RelativeToParent(parent => 350));
            LevelDownButton.Content = new Label {
                Text = "レベル\nダウン",
                TextColor = Color.White,
                FontSize = 10,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
            Body.Children.Add(LevelDownButton);

            Content = Body;
        }
    }
}
