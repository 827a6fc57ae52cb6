/*
 * A content view that takes an IncoStatus as its binding context when one is given. It raises
 * Handle_Clicked_Complete from Handle_Clicked_Next, passing itself as sender and the click's event
 * args.
 */
using AlreVia.Views;
using Xamarin.Forms;

namespace AlreVia.Pages
{
    public partial class IncoResultTestView : ContentView
    {
        public bool IsSuccess { get; set; }
        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check when no one has
        /// subscribed.
        /// </summary>
        public event System.EventHandler Handle_Clicked_Complete = (sender, args) => { };

        public IncoResultTestView()
        {
            InitializeComponent();
        }

        public IncoResultTestView(IncoPoint.IncoStatus incoStatus)
        {
            InitializeComponent();
            BindingContext = incoStatus;
        }

        private void Handle_Clicked_Next(object sender, System.EventArgs e)
        {
            Handle_Clicked_Complete(this, e);
        }
    }
}
