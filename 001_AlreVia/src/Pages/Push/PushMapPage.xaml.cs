/*
 * Shows a pushed incident on a map page, starting from the name, title, body and id the
 * notification carried. The constructor puts the Loading view in place and sets the camera to a
 * default spot. LoadingAsync then fetches the incident's detail by id. On success it draws the
 * incident's area and moves the camera there. Otherwise it hides the map and shows HtmlContent,
 * and in both cases it swaps ContentBody in. The Share button sends the current title and
 * IncidentBody, which the fetched detail can replace.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages.Push
{
    using AlreVia.Http;
    using AlreVia.Items;
    using AlreVia.Service;
    using System.Collections.Concurrent;

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PushMapPage : BaseContentPage
    {
        string IncidentName { get; set; }
        string IncidentTitle { get; set; }
        string IncidentBody { get; set; }
        int IncidentID { get; set; }
        public PushMapPage()
        {
            InitializeComponent();
        }

        public PushMapPage( string name, string title, string body, int id)
        {
            InitializeComponent();
            // The Loading view stays until LoadingAsync sets Content to ContentBody on the main
            // thread.
            Content = Loading;
            Title = title;
            IncidentName = name;
            IncidentTitle = title;
            IncidentBody = body;
            IncidentID = id;

            Map.UiSettings.MyLocationButtonEnabled = false;
            Map.UiSettings.ZoomControlsEnabled = false;
            Map.UiSettings.CompassEnabled = true;
            Map.MinZoom = 3f;
            Map.MaxZoom = 23f;
            // This default camera is replaced by the incident's own position once its detail
            // loads.
            Map.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition( new CameraPosition(new Position(Constants.LATITUDE, Constants.LONGITUDE, 2000), Constants.ZOOM));
        }

        private void Handle_Share_Clicked(object sender, EventArgs e)
        {
            // IncidentBody holds the fetched body after a successful load, and the pushed one
            // before or without it.
            DependencyService.Get<IExternalLink>().SendLauncher(Title, IncidentBody);
        }

        protected override async Task<bool> LoadingAsync()
        {
            var url = WebRequest.GetUrl("detail/pushincident", false);
            var item = await WebRequest.GetAsync(url, new Dictionary<string, string> {
                { "id",  IncidentID.ToString() } });


            // The pushed title and body are bound first, so the text still shows when the fetch or
            // deserialization fails.
            BindingContext = new { Title = IncidentTitle, Body = IncidentBody };
            if (WebRequest.DeserializeObject(item, out NotificationItem info))
            {

                Device.BeginInvokeOnMainThread(() =>
                {
                    BindingContext = new { info.Title, info.Body };
                    IncidentBody = info.Body;
                    MakeIncidentPolygon(info.Geometry);
                    // The zoom depends only on AddressCode length: a 5-character code gives 11 and
                    // an 8-character code gives 15. This line throws if AddressCode is null.
                    Map.InitialCameraUpdate = CameraUpdateFactory.NewCameraPosition(new CameraPosition(new Position(info.Latitude, info.Longitude, 2000), ( info.AddressCode.Length <= 5 ? 11 : 15)));
                    Content = ContentBody;
                });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    // Without detail there is no area to draw, so the map is hidden and
                    // HtmlContent is laid out to fill the parent's bounds.
                    Map.IsVisible = false;

                    ContentBody.Children.Add(HtmlContent,
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.X;
                    }),
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Y;
                    }),
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Width;
                    }),
                    Constraint.RelativeToParent((parent) =>
                    {
                        return parent.Height;
                    }));

                    Content = ContentBody;
                });
            }
            return true;
        }

        private void MakeIncidentPolygon(Geometry geometry)
        {
            var hex = "ff3300";
            // The fill is the stroke color with an 80 alpha byte in front, so it is about half
            // opaque.
            var polygon = new Xamarin.Forms.GoogleMaps.Polygon
            {
                IsClickable = false,
                StrokeColor = Xamarin.Forms.Color.FromHex($"#{hex}"),
                StrokeWidth = 2f,
                FillColor = Xamarin.Forms.Color.FromHex($"#80{hex}"),
                ZIndex = 1,
            };

            // Every coordinate pair from all three nesting levels goes, in order, into this one
            // polygon.
            foreach (var c1 in geometry.Coordinates)
            {
                foreach (var c2 in c1)
                {
                    foreach (var c3 in c2)
                    {
                        // Entries that are not exactly two strings are skipped, and so are pairs
                        // that fail to parse.
                        if (c3.Length == 2)
                        {
                            double longitude = 0;
                            double latitude = 0;
                            if (double.TryParse(c3[0], out latitude) && double.TryParse(c3[1], out longitude))
                            {
                                // The first array element ends up as the position's longitude and
                                // the second as its latitude.
                                polygon.Positions.Add(new Xamarin.Forms.GoogleMaps.Position(longitude, latitude, 2000));
                            }
                        }
                    }
                }
            }

            // The polygon is added only if at least one pair parsed.
            if (polygon.Positions.Count > 0)
                Map.Polygons.Add(polygon);
        }

        private void View_SizeChanged(object sender, EventArgs e)
        {
            Functions.ViewSizeChanged(sender, e);
        }
    }
}
