/*
 * Shows one received or sent location message on a Google map and lets the user reply to it. The
 * message-taking constructor binds the message, centers the camera on its coordinates, drops one
 * selected pin there and chooses which panels are visible. When the reply control is tapped, the
 * click handler fetches the member list from the server, decrypts it, stores it locally and opens
 * a modal reply page built from it.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using AlreVia.Config;
using AlreVia.Http;
using AlreVia.Items;
using AlreVia.LocalDatabase;
using AlreVia.Localization;
using AlreVia.Views;

using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MembarMapPage : BaseContentPage
    {
        private SendMessage SendMessage;
        /// <summary>
        /// Camera zoom used for the first view of the pin's position.
        /// </summary>
        private int initialZoomLevel = 18;

        public MembarMapPage()
        {
            InitializeComponent();

            return;
        }

        public MembarMapPage(SendMessage sendMessage, bool isCloseButtonHidden = false)
        {
            InitializeComponent();

            App.OnRemoveFenriniaBadge();
            App.OnRemoveFenriniaHeaderBadge();

            // The same message object serves as the binding source and as the field the click
            // handler later reads SendId from.
            BindingContext = SendMessage = sendMessage;

            if (isCloseButtonHidden)
            {
                // Removes every toolbar item, not just a close button.
                this.ToolbarItems.Clear();
            }

            Map.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(
                new CameraPosition(
                    new Position(sendMessage.Latitude, sendMessage.Longitude, 2000D), initialZoomLevel
                )
            );

            // Reply controls appear only when the message did not come from this user.
            ReturnButtons.IsVisible = sendMessage.SenderIsMe == MySendMessage.NO;
            // With an empty SentMembers list, both member panels stay hidden.
            SendMember.IsVisible = MemberList.IsVisible = sendMessage.SentMembers.Count > 0;

            // The pin icon follows the same rule: a non-empty member list picks the first icon,
            // otherwise the second.
            var pinIcon = MemberList.IsVisible ? "ic_map_member1" : "ic_map_member3";

            var pin = new Pin()
            {
                Type = PinType.Place,
                Label = sendMessage.SendTypeName.Replace("ココ通知", "") + "通知位置",
                Address = sendMessage.SendAt.ToString("yyyy年M月d日(ddd) HH:mm"),
                Position = new Position(sendMessage.Latitude, sendMessage.Longitude, 2000D),
                Icon = BitmapDescriptorFactory.FromBundle(pinIcon),
                Anchor = new Point(0.5, 1.0),
                ZIndex = 10
            };

            Map.UiSettings.ZoomControlsEnabled = false;
            Map.UiSettings.MyLocationButtonEnabled = false;

            Map.Pins.Add(pin);
            // Selecting the pin right after adding it lets its label and time show without a tap.
            Map.SelectedPin = pin;

            return;
        }

        protected override async Task<bool> LoadingAsync()
        {
            // Nothing needs loading here, so the page reports itself ready at once.
            return true;
        }

        async void Handle_Click_Location(object sender, EventArgs e)
        {
            // Stops at once if another operation already holds the shared processing gate.
            if (!App.Processing.RunPossible()) return;

            var strResult = await WebRequest.GetAsync(WebRequest.GetUrl("register/member", false), new System.Collections.Generic.Dictionary<string, string>
            {
                {"user_id", UserSettings.USER_ID}
            });

            // A failed check or a 404 body both end in the same network error dialog.
            if (!WebRequest.CheckResponse(strResult) || strResult == WebRequest.RESPONSE_404)
            {
                Functions.ModalErrorMessage(null, Translate.Value("NetworkError"), Translate.Value("LoadingNetworkError"));

                return;
            }

            // The response body is encrypted and must be decrypted before it can be parsed into
            // members.
            if (!Functions.DeserializeObject(Security.Decrypt(strResult), out ObservableCollection<MemberCall> items))
            {
                Functions.ModalErrorMessage(null, Translate.Value("NetworkError"), Translate.Value("LoadingNetworkError"));

                return;
            }

            using (var db = new DBFenriniaMember())
            {
                // Clearing the table before inserting replaces the stored member list instead of
                // adding duplicates.
                db.Delete();
                db.InsertAll(items.ToList());
            }

            using (var sendRecvMember = new DBPushFenriniaSentMember())
            {
                var fenriniaSentMembers = sendRecvMember.GetItems();

                foreach (var item in items)
                {
                    // Only the member whose UserId equals the message's SendId is checked; every
                    // other member is unchecked.
                    item.IsChecked = item.UserId == this.SendMessage.SendId;
                }
            }

            var page = new ContentPage
            {
                Title = "返信する",
                Content = new FenriniaSendView(items)
            };

            // The close item pops this modal without animation, matching the unanimated push
            // below.
            page.ToolbarItems.Add(new ToolbarItem("", "ic_navibar_close_wh", () => { Navigation.PopModalAsync(false); }));

            await Navigation.PushModalAsync(new NavigationPage(page)
                                                    {
                                                        BarBackgroundColor = Color.SkyBlue,
                                                        BarTextColor = Color.White
                                                    }, false);

            return;
        }

        void View_SizeChanged(object sender, EventArgs e)
        {
            // Delegates resizing to the shared size handler.
            Functions.ViewSizeChanged(sender, e);
            return;
        }

        void SendAction(int val)
        {
            return;
        }
    }
}
