using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    public partial class FenriniaSelectCell : AlreVia.Views.ClickableGrid
    {
        /// <summary>
        /// Both events start with an empty delegate, so raising them works even when nobody has
        /// subscribed.
        /// </summary>
        public event EventHandler<EventArgs> CellClicked = delegate { };
        public event EventHandler<EventArgs> CheckboxClicked = delegate { };

        public FenriniaSelectCell()
        {
            InitializeComponent();
          
        }

        /// <summary>
        /// Reads and writes the checkbox directly, so the cell keeps no separate checked state.
        /// </summary>
        public bool IsChecked
        {
            get
            {
                return CheckBox.IsChecked;
            }
            set
            {
                CheckBox.IsChecked = value;
            }
        }

        /// <summary>
        /// The id comes from the element's ClassId, and there is no setter.
        /// </summary>
        public string UserId
        {
            get
            {
                return this.ClassId;
            }
        }

        void ClickableGrid_Clicked(object sender, EventArgs e)
        {
            // Toggling before raising CellClicked lets handlers read the new IsChecked value.
            CheckBox.IsChecked = !CheckBox.IsChecked;
            CellClicked?.Invoke(sender, e);
        }

        void Checkbox_Clicked(object sender, EventArgs e)
        {
            // Unlike the cell click, this only forwards the event and does not change IsChecked.
            CheckboxClicked?.Invoke(sender, e);
        }
    }
}
