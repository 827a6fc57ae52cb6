/*
 * Switches the page's Content among a loading view, a confirmation view and a registration view.
 * LoadingAsync picks the first view from the confirmation view's own load result. ChangeIssue and
 * ChangeIssueRegisterView let callers swap views directly.
 */
using System;
using System.Threading.Tasks;
using AlreVia.Items;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    public partial class ChangeIssuePage : BaseContentPage
    {
        private ChangeIssueConfView ConfView { get; set; }
        private ChangeIssueRegisterView RegisterView { get; set; }

        public ChangeIssuePage()
        {
            InitializeComponent();
            ConfView = new ChangeIssueConfView(this);
            RegisterView = new ChangeIssueRegisterView(this);
        }

        protected override async Task<bool> LoadingAsync()
        {
            // Content changes are marshalled to the main thread because code after the await may
            // resume on another thread.
            Device.BeginInvokeOnMainThread(() => Content = Loading);
            var isSuccess = await ConfView.LoadingAsync();
            Device.BeginInvokeOnMainThread(() =>
            {
                if (isSuccess)
                {
                    Content = ConfView;
                }
                else
                {
                    Content = RegisterView;
                }
            });
            // Returns true whichever view is chosen, since a failed load falls back to the
            // registration view.
            return true;
        }

        public void ChangeIssue(UserChange user)
        {
            ConfView.BindingContext = user;
            Content = ConfView;
        }

        public void ChangeIssueRegisterView()
        {
            RegisterView.Clear();
            Content = RegisterView;
        }
    }
}
