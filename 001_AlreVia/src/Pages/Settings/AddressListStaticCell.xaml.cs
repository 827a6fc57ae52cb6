/*
 * Displays either a saved MailAddress or a placeholder in a list row. A bound MailAddress shows
 * its family name in black with the delete button; any other binding context falls back to Init's
 * gray translated placeholder. Delete clicks are re-raised as DeleteClicked, with the cell as
 * sender.
 */
using AlreVia.Localization;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AddressListStaticCell : ViewCell
    {
        /// <summary>
        /// The empty starting handler means raising the event never fails before a subscriber is
        /// added.
        /// </summary>
        public event EventHandler<EventArgs> DeleteClicked = (sender, args) => { };

        public AddressListStaticCell()
        {
            InitializeComponent();

            Delete.Clicked += (sender, e) => { DeleteClicked?.Invoke(this, null); };
        }

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            var data = this.BindingContext as MailAddress;

            Delete.IsVisible = data != null;
            AddressText.IsVisible = data != null;

            if (data != null)
            {
                TitleText.Text = data.FamilyName;
                TitleText.TextColor = Color.Black;
            }
            else
            {
                Init();
            }
        }

        public void Init()
        {
            // The translation key includes AutomationId, so each cell gets its own placeholder
            // text.
            TitleText.Text = Translate.Value($"Sender{AutomationId}Name");
            AddressText.IsVisible = false;

            TitleText.TextColor = Color.Gray;
        }
    }
}
