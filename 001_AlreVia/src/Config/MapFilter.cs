/*
 * Empty config class with only a parameterless constructor and no state.
 */
using AlreVia.Pages;
using Xamarin.Forms;

namespace AlreVia.Config
{
    public  class MapFilter
    {
        public MapFilter()
        {
        }
    }
}
