/*
 * Base for list sheets under the map: derived views route their list taps to Handle_ItemTapped,
 * which re-raises them as ItemTapped with the sheet as sender.
 */
using System;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 地図の下に表示する一覧シート、行のタップでItemTappedを発生させる
    /// </summary>
    public class BottomSheetView : ContentView
    {
        /// <summary>
        /// Defaults to false, so a new sheet counts as having data until told otherwise.
        /// </summary>
        public static readonly BindableProperty DataNotFoundProperty =
            BindableProperty.Create(nameof(DataNotFound), typeof(bool), typeof(BottomSheetView), false);

        /// <summary>
        /// 行がタップされたとき
        /// </summary>
        public event EventHandler<ItemTappedEventArgs> ItemTapped;

        /// <summary>
        /// 表示するデータがないとき true
        /// </summary>
        public bool DataNotFound
        {
            get { return (bool)GetValue(DataNotFoundProperty); }
            set { SetValue(DataNotFoundProperty, value); }
        }

        RelativeLayout hostLayout;

        /// <summary>
        /// シートを載せているレイアウトを設定
        /// </summary>
        public void SetRelativeLayout(RelativeLayout layout)
        {
            hostLayout = layout;
        }

        /// <summary>
        /// 一覧の行がタップされたとき(派生ビューの一覧から呼ぶ)
        /// </summary>
        protected void Handle_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // Subscribers get the sheet, not the inner list, as sender; the tapped item stays in
            // e.
            ItemTapped?.Invoke(this, e);
        }
    }
}
