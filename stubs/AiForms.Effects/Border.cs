// Stand-in for AiForms.Effects' Border and Placeholder effects: attached properties on any view; the
// placeholder is shown as the editor's own placeholder.
using Xamarin.Forms;

namespace AiForms.Effects
{
    public static class Border
    {
        /// <summary>
        /// In this stub these four properties only store values on the view, so no border is drawn.
        /// In AiForms.Effects, turning On adds a platform effect that draws the border.
        /// </summary>
        public static readonly BindableProperty OnProperty = BindableProperty.CreateAttached("On", typeof(bool), typeof(Border), false);

        public static readonly BindableProperty WidthProperty = BindableProperty.CreateAttached("Width", typeof(double), typeof(Border), default(double));

        public static readonly BindableProperty ColorProperty = BindableProperty.CreateAttached("Color", typeof(Color), typeof(Border), default(Color));

        public static readonly BindableProperty RadiusProperty = BindableProperty.CreateAttached("Radius", typeof(double), typeof(Border), default(double));

        public static void SetOn(BindableObject view, bool value) => view.SetValue(OnProperty, value);

        public static bool GetOn(BindableObject view) => (bool)view.GetValue(OnProperty);

        public static void SetWidth(BindableObject view, double value) => view.SetValue(WidthProperty, value);

        public static double GetWidth(BindableObject view) => (double)view.GetValue(WidthProperty);

        public static void SetColor(BindableObject view, Color value) => view.SetValue(ColorProperty, value);

        public static Color GetColor(BindableObject view) => (Color)view.GetValue(ColorProperty);

        public static void SetRadius(BindableObject view, double value) => view.SetValue(RadiusProperty, value);

        public static double GetRadius(BindableObject view) => (double)view.GetValue(RadiusProperty);
    }

    public static class Placeholder
    {
        public static readonly BindableProperty OnProperty = BindableProperty.CreateAttached("On", typeof(bool), typeof(Placeholder), false, propertyChanged: Show);

        public static readonly BindableProperty TextProperty = BindableProperty.CreateAttached("Text", typeof(string), typeof(Placeholder), default(string), propertyChanged: Show);

        public static readonly BindableProperty ColorProperty = BindableProperty.CreateAttached("Color", typeof(Color), typeof(Placeholder), Color.Default, propertyChanged: Show);

        public static void SetOn(BindableObject view, bool value) => view.SetValue(OnProperty, value);

        public static bool GetOn(BindableObject view) => (bool)view.GetValue(OnProperty);

        public static void SetText(BindableObject view, string value) => view.SetValue(TextProperty, value);

        public static string GetText(BindableObject view) => (string)view.GetValue(TextProperty);

        public static void SetColor(BindableObject view, Color value) => view.SetValue(ColorProperty, value);

        public static Color GetColor(BindableObject view) => (Color)view.GetValue(ColorProperty);

        static void Show(BindableObject bindable, object oldValue, object newValue)
        {
            if (bindable is Editor editor && GetOn(editor))
            {
                editor.Placeholder = GetText(editor);
                editor.PlaceholderColor = GetColor(editor);
            }
        }
    }
}
