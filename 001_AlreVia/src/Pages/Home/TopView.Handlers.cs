/*
 * Handles this view's events. The rank button opens a popup that can push IncoPage, and map camera
 * idles save the position through UserSettings. The convenience-store button toggles CSMap on or
 * off.
 */
using AlreVia.Config;
using AlreVia.IncoPoint;
using AlreVia.Pages.Layers;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using Rg.Plugins.Popup.Pages;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Pages.Home
{
    public partial class TopView : AbstructHomeView
    {
        void Handle_Rank_Clicked(object sender, System.EventArgs e)
        {
            // Returns early when RunPossible is false, so no popup is opened.
            if (!App.Processing.RunPossible()) return;
            var item = IncoPoint.Controller.GetItem();
            var popup = new RankPopupPage
            (
                item.RankName,
                item.RankImage,
                () =>
                {
                    // This callback runs only when the popup invokes it.
                    HomePage.NaviPagePushed(new IncoPage(), App.Animation);
                }
            );
            // The popup push is not awaited, so the handler returns before it finishes.
            HomePage.Navigation.PushPopupAsync(popup);
        }

        public void ScrollTop()
        {
            ScrollBody.ScrollToAsync(0, 0, false);
        }

        void Map_CameraIdled(object sender, Xamarin.Forms.GoogleMaps.CameraIdledEventArgs e)
        {
            // The target position and zoom are saved on every camera idle.
            UserSettings.UpdateKeepLocation(e.Position.Target.Latitude, e.Position.Target.Longitude, e.Position.Zoom);
        }

        void Handle_ConvenienceStore_Clicked(object sender, System.EventArgs e)
        {
            if (!App.Processing.RunPossible()) return;
            ConvenienceStore.IsActive = !ConvenienceStore.IsActive;
            if (ConvenienceStore.IsActive)
            {
                // The Page is null when Parent is not a Page.
                CSMap.Page = Parent as Page;
                CSMap.Map = Map;
                CSMap.ChangeMap();
            }
            else
            {
                // Turning the toggle off disposes CSMap.
                CSMap.Dispose();
            }
        }
    }
}
