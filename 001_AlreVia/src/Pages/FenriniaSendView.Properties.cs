/*
 * Declares two string bindable properties on FenriniaSendView, NickName and AvatarSource, so
 * bindings can feed the view a nickname and an avatar source.
 */
using System;
using AlreVia.Items;
using AlreVia.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	public partial class FenriniaSendView : ContentView
	{
        #region BindableProperty
        /// <summary>
        /// The default is null, since default(String) is null; OneWay means the view takes values
        /// from its binding source but never writes them back.
        /// </summary>
        public static readonly BindableProperty NickNameProperty = BindableProperty.Create(
            propertyName: "NickName",
            returnType: typeof(String),
            declaringType: typeof(FenriniaSendView),
            defaultValue: default(String),
            defaultBindingMode: BindingMode.OneWay);
        /// <summary>
        /// The avatar source is kept as a plain string, not an ImageSource, so turning it into an
        /// image is left to whatever reads it.
        /// </summary>
        public static readonly BindableProperty AvatarSourceProperty = BindableProperty.Create(
            propertyName: "AvatarSource",
            returnType: typeof(String),
            declaringType: typeof(FenriniaSendView),
            defaultValue: default(String),
            defaultBindingMode: BindingMode.OneWay);
        #endregion
    }
}
