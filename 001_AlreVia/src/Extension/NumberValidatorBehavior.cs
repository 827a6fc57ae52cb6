using System;

using Xamarin.Forms;

namespace AlreVia.Extension {
    /// <summary>
    /// 数値の妥当性を検証するクラス
    /// </summary>
    public class NumberValidatorBehavior : Behavior<Entry> {

        /// <summary>
        /// 妥当性検証バインド
        /// </summary>
        static readonly BindablePropertyKey IsValidPropertyKey = BindableProperty.CreateReadOnly("IsValid", typeof(bool), typeof(NumberValidatorBehavior), default(bool));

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
            // The setter is private and goes through the key, so bindings and triggers can read
            // IsValid but not set it.
            private set { SetValue(IsValidPropertyKey, value); }
        }

        /// <summary>
        /// 関連付けた時のイベントハンドラ
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnAttachedTo(Entry bindable) {
            // While attached, every text change re-checks the number; OnDetachingFrom removes the
            // handler.
            bindable.TextChanged += bindable_TextChanged;
        }

        /// <summary>
        /// テキスト変更時のハンドラ
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">E.</param>
        void bindable_TextChanged(object sender, TextChangedEventArgs e) {
            double result;
            // Parsed with the current culture's number format. "12.5" and "1e3" pass where '.' is
            // the decimal separator, while an empty entry fails and turns red.
            IsValid = Double.TryParse(e.NewTextValue, out result);

            ((Entry)sender).TextColor = IsValid ? Color.Default : Color.Red;
        }

        /// <summary>
        /// 関連付け解除時のイベントハンドラ
        /// </summary>
        /// <param name="bindable">Bindable.</param>
        protected override void OnDetachingFrom(Entry bindable) {
            bindable.TextChanged -= bindable_TextChanged;
        }
    }
}
