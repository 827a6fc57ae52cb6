/*
 * Fetches the pending change record from the server and binds it as this view's data context. The
 * button then hands control back to the owning page to show its registration view.
 */
using AlreVia.Http;
using AlreVia.Items;
using Rg.Plugins.Popup.Pages;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace AlreVia.Pages
{
    public partial class ChangeIssueConfView : ScrollView
    {
        ChangeIssuePage Owner;
        public ChangeIssueConfView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Handle_Clicked calls through Owner, which only this constructor sets.
        /// </summary>
        public ChangeIssueConfView(ChangeIssuePage owner)
        {
            InitializeComponent();
            Owner = owner;
        }

        public async Task<bool> LoadingAsync()
        {
            // A reply counts only if it deserializes and has a non-empty ChangeId. Otherwise the
            // method returns false and BindingContext keeps its previous value.
            var data = await WebRequest.PostAsync(WebRequest.GetUrl("changedevice/get", false), (Dictionary<string, string>)null);

            // 發行資訊取得成功
            if (WebRequest.DeserializeObject(data, out UserChange result) && !string.IsNullOrEmpty(result.ChangeId))
            {
                BindingContext = result;
                return true;
            }

            return false;
        }

        /// <summary>
        /// 到發行畫面
        /// </summary>
        private void Handle_Clicked(object sender, EventArgs e)
        {
            Owner.ChangeIssueRegisterView();
        }
    }
}
