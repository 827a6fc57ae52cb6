/*
 * Supplies building blocks for the top page: a one-shot six-second timer for the carousel, a
 * bindable flag for the current-location button, a factory for location buttons, and DataTemplates
 * that build incident-note, mail, tweet and announcement views. Each template wires its generated
 * view's click event to a handler in another part of this partial class. As a result, taps on list
 * items reach those handlers.
 */
using AlreVia.Items;
using AlreVia.Views;
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
    /// <summary>
    /// トップページ
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TopView : Home.AbstructHomeView
    {
        // カルーセル用のタイマー
        private class CarouselTimer{
            /// <summary>
            /// Clearing this flag before the delay ends suppresses the pending callback, but the
            /// timer still fires once.
            /// </summary>
            public bool IsRunning = true;
            public void SetTimer(Action callback)
            {
                // Each SetTimer call schedules one new tick six seconds later. Repeating requires
                // calling SetTimer again, typically from inside the callback.
                Device.StartTimer(TimeSpan.FromSeconds(6), () =>
                {
                    if (this.IsRunning)
                    {
                        callback();
                    }
                    // Returning false tells Device.StartTimer not to repeat, so the timer stops
                    // after this first tick.
                    return false;
                });
            }
        }

        /// <summary>
        /// 今いる場所ボタンのバインディングプロパティ
        /// </summary>
        public static readonly BindableProperty MyLocationEnabledProperty = BindableProperty.Create(
            propertyName: "MyLocationEnabled",
            returnType: typeof(bool),
            declaringType: typeof(TopView),
            defaultValue: false);

        /// <summary>
        /// 今いる場所セレクターを作る
        /// </summary>
        /// <param name="myLocation">マイエリア情報、nullなら現在地</param>
        private MapMyareaButton CreateMyLocationButton(MyLocation myLocation)
        {
            // A null location gives a button labelled with the fixed current-location text.
            // Otherwise the button is built from the saved area.
            MapMyareaButton result = (myLocation == null) 
                ? new MapMyareaButton("現在地") 
                : new MapMyareaButton(myLocation);
            // Every created button shares one click handler, so that handler must tell buttons
            // apart by sender.
            result.Clicked += Handle_Clicked_MyLocation;
            return result;
        }

        /// <summary>
        /// 緊急情報の注意書きテンプレート
        /// </summary>
        private DataTemplate IncidentNoteTemplate => new DataTemplate(() =>
        {
            // The property is expression-bodied, so each read of IncidentNoteTemplate builds a new
            // DataTemplate.
            ClickableLabel label = new ClickableLabel
            {
                TextColor = Constants.PoliceColor,
                HorizontalTextAlignment = TextAlignment.Center,
            };
            // Taps on the note go to the same handler as taps on mail cells.
            label.Clicked += Handle_Mail_Clicked;
            // The text is read from the IncidentNote property of the item bound to this label.
            label.SetBinding(Label.TextProperty, "IncidentNote");
            return label;
        });

        /// <summary>
        /// メールのテンプレート
        /// </summary>
        private DataTemplate MailTemplate => new DataTemplate(() =>
        {
            MailCell cell = new MailCell();
            cell.Clicked += Handle_Mail_Clicked;
            return cell;
        });

        /// <summary>
        /// アポデンのテンプレート
        /// </summary>
        private DataTemplate ApodenTemplate => new DataTemplate(() =>
        {
            // This is built the same way as MailTemplate, so both item kinds look and respond to
            // taps identically.
            MailCell cell = new MailCell();
            cell.Clicked += Handle_Mail_Clicked;
            return cell;
        });

        /// <summary>
        /// ツイートのテンプレート
        /// </summary>
        private DataTemplate TweetTemplate => new DataTemplate(() => new TweetCell());

        /// <summary>
        /// お知らせのテンプレート
        /// </summary>
        private DataTemplate AnnounceTemplate => new DataTemplate(() =>
        {
            AnnounceCell cell = new AnnounceCell();
            // Announcement taps use their own handler, unlike mail and incident items.
            cell.Clicked += Handle_Announce_Clicked;
            return cell;
        });
    }
}
