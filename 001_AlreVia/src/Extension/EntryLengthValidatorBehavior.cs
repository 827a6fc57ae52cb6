/*
 * Limits an Entry to MaxLength characters by shortening its text from the end whenever a change
 * makes it too long.
 */
using System.Collections.Generic;

using Xamarin.Forms;

namespace AlreVia.Extension
{
    /// <summary>
    /// テキスト文字数を制限するクラス
    /// 文字数以上は無入力状態とする
    /// </summary>
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        /// <summary>
        /// 最大文字数
        /// </summary>
        /// <value>The max length.</value>
        public int MaxLength { get; set; }

        //コントロールの読み込み開始時
        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);
            bindable.TextChanged += OnEntryTextChanged;
        }

        //コントロールの読み込み終了時
        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);
            bindable.TextChanged -= OnEntryTextChanged;
        }

        /// <summary>
        /// テキスト変更時のイベントハンドラ
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            var entry = (Entry)sender;

            // 文字制限
            if (entry.Text != null && entry.Text.Length > MaxLength)
            {
                var newtext = entry.Text;
                newtext = newtext.Remove(newtext.Length - 1);

                // Assigning Text fires TextChanged again, so one character is removed per pass
                // until Length is at most MaxLength; pasting 8 characters with MaxLength 6 takes
                // two passes. With MaxLength left at 0, every typed character is removed at once.
                entry.Text = newtext;
            }
        }
    }
}
