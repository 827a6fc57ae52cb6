/*
 * Loads crime types for the settings page. The page shows the Loading view, awaits
 * CrimeTypeView.LoadingAsync, then shows either that view or LoadingError, depending on the
 * result.
 */
using AlreVia.Localization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Threading.Tasks;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CrimeTypePage : BaseContentPage
    {
        #region CONSTRUCTOR

        public CrimeTypePage()
        {
            InitializeComponent();

            // The view receives this page as an argument.
            CrimeTypeView = new CrimeTypeView(this);
        }
        protected override async Task<bool> LoadingAsync()
        {
            // Content is only set inside BeginInvokeOnMainThread, because this method and its
            // continuation after the await may not be on the UI thread.
            Device.BeginInvokeOnMainThread(() =>
            {
                Content = Loading;
            });

            var isSuccess = await CrimeTypeView.LoadingAsync();

            Device.BeginInvokeOnMainThread(() =>
             {
                 if (isSuccess)
                 {
                     Content = CrimeTypeView;
                 }
                 else
                 {
                     Content = LoadingError;
                 }
             });

            // The caller gets the same flag that picked the shown view.
            return isSuccess;
        }
        private CrimeTypeView CrimeTypeView { get; set; }
        #endregion CONSTRUCTOR
    }
}
