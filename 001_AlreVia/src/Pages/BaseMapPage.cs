/*
 * Base page for map screens. It adds empty StartLoading and FinishLoading hooks to
 * BaseContentPage.
 */
using Xamarin.Forms;

namespace AlreVia.Pages
{
    public abstract class BaseMapPage : BaseContentPage
    {
        public virtual void StartLoading() { }

        public virtual void FinishLoading() { }
    }
}
