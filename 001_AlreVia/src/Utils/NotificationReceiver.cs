/*
 * Opens the screen that matches a tapped notification. Area alerts and ココ notifications open
 * modally, and system notifications go to a map page or to the browser, depending on their type.
 */
using System;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Pages;
using AlreVia.Pages.Geofence;
using AlreVia.Pages.Push;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlreVia.Utils
{
    /// <summary>
    /// 通知をタップして起動した時の受信処理
    /// </summary>
    public static class NotificationReceiver
    {
        /// <summary>
        /// エリア通知を表示する
        /// </summary>
        /// <param name="areaNotification">通知されたエリア</param>
        public static void ReceiveGeofenceNotification(AreaNotification areaNotification)
        {
            ShowModal(new GeofenceRecivePage(areaNotification));
        }

        /// <summary>
        /// ココ通知を表示する（受信履歴へは受信時に PUSH_SAVE_DATA から入る）
        /// </summary>
        /// <param name="sendMessage">受信したココ通知</param>
        public static void ReceivedRemoteNotification(SendMessage sendMessage)
        {
            // The app is told about the new ココ notification before its map page opens.
            App.OnChangeSendPush();

            ShowModal(new MembarMapPage(sendMessage));
        }

        /// <summary>
        /// 管理システムからの通知を表示する（プッシュ履歴で選択した時と同じ）
        /// </summary>
        /// <param name="message">メッセージ</param>
        /// <param name="type">通知の種類(map / incident / news)</param>
        /// <param name="id">通知ID</param>
        public static void ReceivedRemoteNotification(string message, string type, string id)
        {
            // Types other than map, incident and news are ignored.
            switch (type)
            {
                case "map":
                case "incident":
                    // id must be an integer string here, because Int32.Parse throws otherwise.
                    ShowModal(new PushMapPage(type, message, "", Int32.Parse(id)));
                    break;
                case "news":
                    // News opens the notice page in the browser instead of a modal.
                    Browser.OpenAsync(Http.WebRequest.GetActionUrl("/alrevia/notice/" + id, false));
                    break;
            }
        }

        /// <summary>
        /// 閉じるボタン付きのモーダルで表示する
        /// </summary>
        private static void ShowModal(Page page)
        {
            // Pushed onto the current main page without animation, wrapped in a sky-blue
            // navigation bar.
            Application.Current.MainPage.Navigation.PushModalAsync(new NavigationPage(page)
            {
                BarBackgroundColor = Color.SkyBlue,
                BarTextColor = Color.White,
            }, false);
        }
    }
}
