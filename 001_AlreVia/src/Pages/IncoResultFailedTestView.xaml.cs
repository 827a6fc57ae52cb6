/*
 * A layout view that, on Android only, fills GradietionView with a 50-high stretched cached image,
 * and passes its Next click on as Handle_Clicked_Complete.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    public partial class IncoResultFailedTestView : RelativeLayout
    {
        /// <summary>
        /// The empty delegate lets the event be raised without a null check when nobody subscribes.
        /// </summary>
        public event EventHandler Handle_Clicked_Complete = delegate { };
        public IncoResultFailedTestView()
        {
            InitializeComponent();
            if (Device.RuntimePlatform == Xamarin.Forms.Device.Android)
            {
                GradietionView.Content=new FFImageLoading.Forms.CachedImage() {Source= "inco_underground_green",   Aspect=Aspect.Fill,HeightRequest=50 };   
            }
        }
         
        void Handle_Clicked_Next(object sender, System.EventArgs e)
        {
            // Raised with this view as sender, not the clicked control.
            Handle_Clicked_Complete(this, e);
        }
    }
}
