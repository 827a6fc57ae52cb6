/*
 * A Label with two bindable properties: the link color, which is blue by default, and the command
 * run with a tapped link's URL.
 */
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace AlreVia.Views
{
    /// <summary>
    /// 文中のURLをリンクにするLabel、リンクのタップでCommandにURLを渡す
    /// </summary>
    public class LinkerLabel : Label
    {
        public static readonly BindableProperty LinkColorProperty =
            BindableProperty.Create(nameof(LinkColor), typeof(Color), typeof(LinkerLabel), Color.Blue);

        /// <summary>
        /// defaultValueCreator runs for each label that reads Command without a set value, so each
        /// label gets its own Command. That Command hands the URL string to Launcher.OpenAsync,
        /// which opens it with the system, and the returned task is not awaited.
        /// </summary>
        public static readonly BindableProperty CommandProperty =
            BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(LinkerLabel), null,
                defaultValueCreator: bindable => new Command<string>(url => Launcher.OpenAsync(url)));

        /// <summary>
        /// リンクの色
        /// </summary>
        public Color LinkColor
        {
            get { return (Color)GetValue(LinkColorProperty); }
            set { SetValue(LinkColorProperty, value); }
        }

        /// <summary>
        /// リンクのタップ時の処理(既定はブラウザで開く)
        /// </summary>
        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }
    }
}
