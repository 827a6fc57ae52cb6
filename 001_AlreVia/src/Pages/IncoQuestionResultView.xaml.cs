/*
 * A XAML-compiled view whose Icon property reads and writes the Source of its Image element; its
 * answer event starts with an empty handler, so raising it never finds null.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class IncoQuestionResultView : ContentView
    {
        public ImageSource Icon
        {
            get { return this.Image.Source; }
            set { this.Image.Source = value; }
        }
        public event EventHandler<IncoAnswerArgs> Handle_Next_Explanation = (a , b) => { };
        public IncoQuestionResultView()
        {
            InitializeComponent();
        }

        void IncoClickableView_Clicked(object sender, EventArgs e)
        {
        }
    }
}
