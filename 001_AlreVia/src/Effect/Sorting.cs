/*
 * Attached bindable property IsSortable. Setting it to true on an Element adds the platform effect
 * resolved by EFFECT_NAME, at most once. Setting it back to false removes nothing; the flag stays
 * readable for the effect.
 */
using System.Linq;
using Xamarin.Forms;

namespace AlreVia.Effect
{
    /// <summary>
    /// リストの並び替え（ドラッグ）を有効にする添付プロパティ
    /// </summary>
    public static class Sorting
    {
        /// <summary>
        /// 各プラットフォームが登録する並び替えエフェクトの名前
        /// </summary>
        private const string EFFECT_NAME = "CyteRo.ListViewSortableEffect";

        public static readonly BindableProperty IsSortableProperty =
            BindableProperty.CreateAttached("IsSortable", typeof(bool), typeof(Sorting), false, propertyChanged: OnIsSortableChanged);

        public static bool GetIsSortable(BindableObject view)
        {
            return (bool)view.GetValue(IsSortableProperty);
        }

        public static void SetIsSortable(BindableObject view, bool value)
        {
            view.SetValue(IsSortableProperty, value);
        }

        /// <summary>
        /// 有効にした時にエフェクトを付ける（エフェクトは GetIsSortable を見てドラッグの可否を決める）
        /// </summary>
        private static void OnIsSortableChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // The ResolveId check stops a second copy of the effect being added when the property
            // goes false and then true again. Bindables that are not Elements are ignored.
            if (bindable is Element element && (bool)newValue && !element.Effects.Any(x => x.ResolveId == EFFECT_NAME))
            {
                element.Effects.Add(Xamarin.Forms.Effect.Resolve(EFFECT_NAME));
            }
        }
    }
}
