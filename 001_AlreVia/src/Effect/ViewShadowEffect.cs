/*
 * Carries drop-shadow settings without opacity on a RoutingEffect, which resolves to the platform
 * effect registered under the name passed to the base constructor.
 */
using Xamarin.Forms;

namespace AlreVia.Effect
{
    public class ViewShadowEffect : RoutingEffect
    {
        public float Radius { get; set; }
        public Color Color { get; set; }
        public float DistanceX { get; set; }
        public float DistanceY { get; set; }

        public ViewShadowEffect() : base("CyteRo.DropShadowEffect")
        {
        }
    }
}
