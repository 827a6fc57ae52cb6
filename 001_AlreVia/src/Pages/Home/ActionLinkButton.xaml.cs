/*
 * A tappable row whose public properties let XAML style its icon, arrow and title by passing each
 * get and set through to the named child elements Icon, Arrow and TitleText.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Home
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ActionLinkButton : Views.ClickableStackLayout
	{
		public ActionLinkButton()
		{
			InitializeComponent();
		}
		/// <summary>
		/// Only stored here; the control itself never reads it.
		/// </summary>
		public ActionType Type { get; set; }
		// xaml用プロパティ・メソッド
		public Color ImageColor { get => Icon.ImageColor; set => Icon.ImageColor = value; }
		public ImageSource Source { get => Icon.Source; set => Icon.Source = value; }
		public Color ArrowColor { get => Arrow.ImageColor; set => Arrow.ImageColor = value; }
		public string Title { get => TitleText.Text; set => TitleText.Text = value; }
		public FontAttributes TitleFontAttributes { get => TitleText.FontAttributes; set => TitleText.FontAttributes = value; }
	}
}
