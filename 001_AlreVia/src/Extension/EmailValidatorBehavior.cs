/*
 * Attached to an Entry, checks each text change against an e-mail pattern, publishes the result
 * through the read-only bindable IsValid, turns the text red when it fails and trims text longer
 * than MaxLength. OnAttachedTo and OnDetachingFrom add and remove the single TextChanged handler,
 * so detaching stops all three effects.
 */
using System;
using System.Text.RegularExpressions;

using Xamarin.Forms;

namespace AlreVia.Extension {
    /// <summary>
    /// メールアドレスの妥当性を検証するクラス
    /// </summary>
    public class EmailValidatorBehavior : Behavior<Entry> {

        /// <summary>
        /// 妥当性判定の正規表現
        /// </summary>
        const string emailRegex = "^(?(\")(\".+?(?<!\\\\)\"@)|(([0-9a-z]((\\.(?!\\.))|[-!#\\$%&'\\*\\+/=\\?\\^`\\{\\}\\|~\\w])*)(?<=[0-9a-z])@))(?(\\[)(\\[(\\d{1,3}\\.){3}\\d{1,3}\\])|(([0-9a-z][-\\w]*[0-9a-z]*\\.)+[a-z0-9][\\-a-z0-9]{0,22}[a-z0-9]))$";

        /// <summary>
        /// 最大文字数
        /// </summary>
        /// <value>The max length.</value>
        public int MaxLength { get; set; }

        /// <summary>
        /// 妥当性検証バインド
        /// </summary>
        static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly(
            "IsValid", typeof(bool), typeof(NumberValidatorBehavior), default(bool));

        /// <summary>
        /// 妥当性検証バインドIDs
        /// </summary>
        public static readonly BindableProperty IsValidProperty = IsValidPropertyKey.BindableProperty;

        /// <summary>
        /// 妥当性検証バインドIDsのゲッター
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid {
            get { return (bool)GetValue(IsValidProperty); }
            // The setter goes through the key, so only this behavior can change IsValid while
            // bindings can still read it.
            private set { SetValue(IsValidPropertyKey, value); }
        }

        /// <summary>
        /// 関連付けた時のイベントハンドラ
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnAttachedTo(Entry bindable) {
            bindable.TextChanged += HandleTextChanged;
        }

        /// <summary>
        /// テキスト変更時のハンドラ
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void HandleTextChanged(object sender, TextChangedEventArgs e) {
            // A null new text is tested as an empty string; the match ignores case and throws
            // RegexMatchTimeoutException if it runs past 250 ms.
            IsValid = Regex.IsMatch(e.NewTextValue ?? string.Empty, emailRegex, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250.0));

            ((Entry)sender).TextColor = IsValid ? Color.Default : Color.Red;

            var entry = (Entry)sender;

            // 文字制限
            if (entry.Text != null && entry.Text.Length > MaxLength) {
                var newtext = entry.Text;
                // Only the last character is dropped, but assigning Text raises TextChanged again,
                // so the handler repeats and re-validates until the length fits; e.g. MaxLength 5
                // and pasted "abcdefg" give "abcdef", then "abcde". MaxLength is 0 unless set,
                // which trims any input to empty.
                newtext = newtext.Remove(newtext.Length - 1);

                entry.Text = newtext;
            }
        }

        /// <summary>
        /// 関連付け解除時のイベントハンドラ
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnDetachingFrom(Entry bindable) {
            bindable.TextChanged -= HandleTextChanged;
        }
    }
}
