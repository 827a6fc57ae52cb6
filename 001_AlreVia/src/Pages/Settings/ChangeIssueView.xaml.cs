/*
 * Posts the ButtonLevels dictionary to the "appusers2/publish" endpoint and, if the reply
 * deserializes to a list of strings, shows them joined with hyphens in the ChangeCode label. The
 * caller learns whether this worked from the returned bool.
 */
using AlreVia.Http;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Settings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangeIssueView : StackLayout
    {
        private Dictionary<string, string> ButtonLevels;

        #region CONSTRUCTOR

        public ChangeIssueView()
        {
            InitializeComponent();
        }

        #endregion CONSTRUCTOR

        #region PUBLIC

        public async Task<bool> LoadingAsync()
        {
            var result = await WebRequest.PostAsync(WebRequest.GetUrl("appusers2/publish", false), ButtonLevels);

            if (WebRequest.DeserializeObject(result, out List<string> data))
            {
                // Each string becomes one hyphen-separated part, so ["AB", "12"] shows as "AB-12".
                ChangeCode.Text = string.Join("-", data);
                return true;
            }

            // On failure ChangeCode keeps whatever text it had before.
            return false;
        }

        #endregion PUBLIC
    }
}
