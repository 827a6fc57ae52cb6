/*
 * Shows a carousel of two repel items, keeps two tab boxes highlighted to match the carousel
 * position, and opens a modal play page with the chosen sound. A tab tap turns its ClassId into a
 * carousel position, and the position-change handler then recolours the tabs. A buzzer tap reads
 * the RepelItem bound to the tapped view and picks a sound file from its Id. It then pushes the
 * one shared PlayPage and starts playback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using AlreVia.Views;
using AlreVia.Config;
using AlreVia.Service;

namespace AlreVia.Pages.Repel
{
    [XamlCompilation (XamlCompilationOptions.Compile)]
    
    public partial class RepelPage : BaseContentPage
    {
        /// <summary>
        /// One instance is reused for every press, and the modal-stack check in the buzzer handler
        /// depends on comparing against this same reference.
        /// </summary>
        RepelPlayPage PlayPage = new RepelPlayPage();            // 再生画面

        /// <summary>
        /// Set only by the test constructor and passed to PlayPage.Play.
        /// </summary>
        bool IsTestMode = false;        // テストモードフラグ

        // カルーセルアイテム
        class RepelItem
        {
            public RepelItem(int id, string image, string soundInfo, bool caution, string imageDesc)
            {
                this.Id = id;
                this.Image = image;
                this.ImageDesc = imageDesc;
                this.SoundInfo = soundInfo;
                this.Caution = caution;
            }

            public int Id { get; set; }

            public string Image { get; set; }

            public string ImageDesc { get; set; }

            public string SoundInfo { get; set; }

            public bool Caution { get; set; }
        }

        public RepelPage()
        {
            InitializeComponent();

            var items = new List<RepelItem>();
            // Id 1 and Id 2 select the sound in the buzzer handler and sit at carousel positions 0
            // and 1.
            items.Add(new RepelItem(1, "ic_repel1", "画面をタップすると作動します", true, "画面をダブルタップすると「やめてください。」と連続で声が出ます。もう一度ダブルタップすると停止します。"));      // ちかん撃退アラーム
            items.Add(new RepelItem(2, "ic_repel2", "※音は鳴りません", false, ""));        // 撃退ブザー※
            Carousel.ItemsSource = items;
        }

        // テストページ用コンストラクタ
        public RepelPage(bool isTestMode):this()
        {
            // テストモードフラグ
            this.IsTestMode = isTestMode;
            // ナビゲーションバー
            NavigationPage.SetHasNavigationBar(this, isTestMode);
        }

        // ページ表示
        public override void Enter()
        {
            base.Enter();

            // 背景色を黒に
            var statusBar = DependencyService.Get<IStatusBar>();
            // Runs on every Enter, so the status bar turns black whenever the page is shown.
            statusBar.SetColorTheme(Color.Black, false);
        }

        // ロード処理
        protected override async System.Threading.Tasks.Task<bool> LoadingAsync()
        {
            // Delay(0) only gives the async method an await; nothing is loaded.
            await System.Threading.Tasks.Task.Delay(0);
            return true;
        }

        // ブザー
        void Handle_Clicke_Buzzer(object sender, EventArgs e)
        {
            // The item comes from the tapped view's binding context; a context that is not a
            // RepelItem is skipped by the null check below.
            var item = (sender as View).BindingContext as RepelItem;

            if (item != null)
            {
                var sound = "";

                // A setting of 0 picks the woman's voice, and any other value picks the man's
                // voice; an unknown Id leaves the sound empty but still opens the play page.
                if (item.Id == 1)
                {
                    // 痴漢撃退
                    sound = UserSettings.MOLESTER_SOUND_TYPE == 0 ? "Sounds/molester_woman.mp3" : "Sounds/molester_man.mp3";
                }
                else if (item.Id == 2)
                {
                    // ブザー
                    sound = "Sounds/buzzer.mp3";
                }

                // 二重押し防止
                if (Navigation.ModalStack.Contains(PlayPage))
                    return;

                // 再生ページ表示
                Navigation.PushModalAsync(PlayPage, false);
                // Called right after the push without awaiting it.
                PlayPage.Play(item.Image, sound, false, IsTestMode);
            }
        }

        // カルーセル（タブ押下）
        void Handle_Clicke_CountermeasureType(object sender, EventArgs e)
        {
            int value;
            // For example, ClassId "2" moves to position 1, and a non-numeric ClassId is ignored.
            if (Int32.TryParse((sender as View).ClassId, out value))
            {
                Carousel.Position = value - 1;
            }
        }

        // カルーセル（ポジション変更）
        void Carousel_PositionSelected(object sender, CarouselView.FormsPlugin.Abstractions.PositionSelectedEventArgs e)
        {
            // Both tabs are first reset to a white background with red text, so only the selected
            // tab ends up highlighted.
            BuzzerBox1.BackgroundColor = BuzzerBox2.BackgroundColor = Color.White;
            BuzzerName1.TextColor = BuzzerName2.TextColor = Color.Red;

            // 枠色
            AiForms.Effects.Border.SetColor(BuzzerBox1, Color.Red);
            AiForms.Effects.Border.SetColor(BuzzerBox2, Color.Red);

            // Position 0 highlights the first tab, and every other position highlights the second.
            if (Carousel.Position == 0)
            {
                BuzzerBox1.BackgroundColor = Color.Red;
                AiForms.Effects.Border.SetColor(BuzzerBox1, Color.Red);
                BuzzerName1.TextColor = Color.White;
            }
            else
            {
                BuzzerBox2.BackgroundColor = Color.Red;
                AiForms.Effects.Border.SetColor(BuzzerBox2, Color.Red);
                BuzzerName2.TextColor = Color.White;
            }
        }
    }
}
