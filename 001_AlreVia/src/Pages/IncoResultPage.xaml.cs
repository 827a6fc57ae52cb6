/*
 * A page whose loading override does no work and returns true at once.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Pages
{
    public partial class IncoResultPage : BaseContentPage
    {
        public IncoResultPage()
        {
            InitializeComponent();
        }

        protected override async Task<bool> LoadingAsync()
        {
            // The zero delay only gives this async method something to await.
            await Task.Delay(0);
            return true;
        }
    }
}
