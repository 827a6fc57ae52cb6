/*
 * A Xamarin.Forms list cell whose layout comes from its compiled XAML markup.
 */
using System.Runtime.CompilerServices;
using AiForms.Effects;
using AlreVia.Views;
using FFImageLoading.Forms;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberHistoryCell : ViewCell
    {
        public MemberHistoryCell()
        {
             // Builds the cell's views from its XAML; without this call the cell renders empty.
             InitializeComponent();
        }
    }
}
