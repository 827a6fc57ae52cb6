/*
 * Shows a map screen where a header row of labels picks one data layer to draw, and separate
 * toggle buttons add or remove police station, patrol route and convenience store overlays. Each
 * label's ClassId is parsed into a MapLayerType, and ChangeMapType creates the matching layer
 * class by reflection, caches it and connects it to the shared map, legend, content layout and
 * sheet view. Only one header layer is drawn at a time, because the previous one is disposed
 * before the next is shown. User actions such as header taps, search, overlay toggles and sharing
 * return early when App.Processing.RunPossible is false.
 */
using AlreVia.Config;
using AlreVia.Items;
using AlreVia.Localization;
using AlreVia.Pages.Layers;
using AlreVia.Views;
using FFImageLoading.Forms;
using Rg.Plugins.Popup.Extensions;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.GoogleMaps;

namespace AlreVia.Pages
{
	public partial class MapView
	{
		BaseMapPage MapPage;
		MapLayerType CurrentMapLayerType { get; set; }
		/// <summary>
		/// The overlay layers are fields that live outside the MapLayers cache, so each one is
		/// switched on or off by its own button whatever header layer is selected.
		/// </summary>
		PoliceStationMap PSMap = new PoliceStationMap();
		PoliceRouteMap RouteMap = new PoliceRouteMap();
		ConvenienceStoreMap CSMap = new ConvenienceStoreMap();
		AbstructLayer DrawMap { get; set; }

		Dictionary<MapLayerType, ClickableLabel> PageButtons = new Dictionary<MapLayerType, ClickableLabel>();
		/// <summary>
		/// Caches one layer instance per type, so a layer is created and wired up only once and is
		/// reused on later visits.
		/// </summary>
		Dictionary<MapLayerType, AbstructLayer> MapLayers = new Dictionary<MapLayerType, AbstructLayer>();

		public MapView(BaseMapPage mapPage, MapLayerType currentMapLayerType)
		{
			InitializeComponent();
			// The policy popup is pushed without await, so the constructor goes on while it is
			// showing.
			if (!UserSettings.MAP_POLICY)
			{
				Navigation.PushPopupAsync(new MapPolicyPage(), true);
			}
			MapPage = mapPage;
			CurrentMapLayerType = currentMapLayerType;
			ClickableLabel activeButton = null;

			for (int i = 0; i < Header.Children.Count; i++)
			{
				ClickableLabel child = Header.Children[i] as ClickableLabel;
				MapLayerType layer;
				// The TryParse result is ignored, so a ClassId that does not parse leaves layer at
				// the enum's default value. Two labels that resolve to the same value make
				// PageButtons.Add throw.
				Enum.TryParse(child.ClassId, out layer);
				child.Style = layer.Equals(CurrentMapLayerType) ? SelectedStyle : BaseStyle;
				PageButtons.Add(layer, child);

				if (layer.Equals(CurrentMapLayerType))
				{
					activeButton = child;
				}
			}
			// The callback returns false, so it runs once, about 100 ms after construction, and
			// scrolls the selected label into view. activeButton stays null if no label matched
			// the current type.
			Device.StartTimer(TimeSpan.FromMilliseconds(100), () =>
			{
				Scroll.ScrollToAsync(activeButton, ScrollToPosition.MakeVisible, false);
				return false;
			});
		}

		public StackLayout Overlay
		{
			get
			{
				return LoadingOverlay;
			}
		}

		void Button_Clicked(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible())
				return;
			MapLayerType layer;
			Enum.TryParse((sender as ClickableLabel).ClassId, out layer);
			Scroll.ScrollToAsync(sender as ClickableLabel, ScrollToPosition.MakeVisible, false);
			for (int i = 0; i < Header.Children.Count; i++)
			{
				ClickableLabel child = Header.Children[i] as ClickableLabel;
				// Restyles every label so that only the tapped one has SelectedStyle.
				child.Style = child.Equals(sender) ? SelectedStyle : BaseStyle;
			}
			ChangeMapType(layer);
		}

		public void ChangeMapType(MapLayerType mapLayerType, bool isForce = false)
		{
			// Picking the type that is already shown does nothing unless isForce is set. isForce
			// disposes the current layer and redraws the cached instance.
			if (!isForce && mapLayerType == CurrentMapLayerType) return;

			if (DrawMap != null)
			{
				// Dispose clears the layer from the map, but the instance stays in MapLayers, and
				// its later ChangeMap call draws it again.
				DrawMap.Dispose();
				DrawMap = null;
			}

			CurrentMapLayerType = mapLayerType;
			// The class name comes from the enum name, so layer value X resolves to
			// "AlreVia.Pages.Layers.XMap". Each value needs such a class, deriving from
			// AbstructLayer and with a parameterless constructor, or Activator.CreateInstance gets
			// a null type and throws.
			var type = Type.GetType(string.Format("AlreVia.Pages.Layers.{0}Map", mapLayerType.ToString()));

			// The wiring, including the PropertyChanged subscription, happens only on first
			// creation, so a reused layer is never subscribed twice.
			if (!MapLayers.ContainsKey(mapLayerType))
			{
				var mapLayer = Activator.CreateInstance(type) as AbstructLayer;
				MapLayers.Add(mapLayerType, mapLayer);
				DrawMap = mapLayer;
				DrawMap.Page = MapPage;
				DrawMap.Map = Map;
				DrawMap.LegendTitle = this.LegendTitle;
				DrawMap.LegendList = this.LegendList;
				DrawMap.Layout = this.ContentLayout;
				DrawMap.PropertyChanged += DrawMap_PropertyChanged;
			}
			else
			{
				DrawMap = MapLayers[mapLayerType];
			}

			// Legend visibility, drawing and the sheet view are all updated on the main thread.
			Device.BeginInvokeOnMainThread(() =>
			{
				Legend.IsVisible = DrawMap.HasLegend;
				DrawMap.ChangeMap();
				MapPage.ShowSheetView(this, DrawMap.SheetView);

			});
		}

		void DrawMap_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Keeps the legend button in step when a layer changes HasLegend after it is shown.
			if (e.PropertyName == "HasLegend")
				Legend.IsVisible = DrawMap.HasLegend;
		}

		public void Search()
		{
			if (!App.Processing.RunPossible())
				return;

			var list = new List<MapSearchItems>();
			foreach (var city in App.CityInfo)
			{
				// Leaves out the city with code 100 from the search list.
				if (city.Code == 100) continue;
				list.Add(new MapSearchItems()
				{
					Id = city.Code.ToString(),
					Text = city.Name,
					OrderId = city.Code,
					Tag = city
				});
			}
			var content = new MapSearchView("市区町村検索", list, false);
			var page = new MapSearchPage(content);
			page.ListItemTapped += MapSearchPage_ListItemTapped;

			Navigation.PushModalAsync(new NavigationPage(page)
			{
				BarBackgroundColor = Color.FromHex("#20366b"),
				BarTextColor = Color.White
			}, false);
		}

		void MapSearchPage_ListItemTapped(object sender, ItemTappedEventArgs e)
		{
			// Moves the camera to the city bounds with 40 padding. If there are no bounds, the
			// search modal stays open.
			var bounds = MapUtility.GetCityBounds(((e.Item as MapSearchItems).Tag as City).Code);
			if (bounds != null)
			{
				Map.MoveCamera(CameraUpdateFactory.NewBounds(bounds, 40));
				Navigation.PopModalAsync(false);
			}
		}

		public void ForceLegendOpen()
		{
			Legend.IsActive = true;
			// The button stays active while the legend is open, and the close callback resets it.
			DrawMap.ShowLegend((a, b) =>
			{
				Legend.IsActive = false;
			});
		}

		void Handle_Span_Clicked(object sender, System.EventArgs e)
		{
			// Only a MapViewButton sender is gated; other senders skip the RunPossible check.
			if ((sender is MapViewButton) && !App.Processing.RunPossible())
				return;

			Span.IsActive = true;
			DrawMap.ShowSpan((a, b) =>
			{
				Span.IsActive = false;
			});
		}

		void Handle_Legend_Clicked(object sender, System.EventArgs e)
		{
			if ((sender is MapViewButton) && !App.Processing.RunPossible())
				return;

			Legend.IsActive = true;
			DrawMap.ShowLegend((a, b) =>
			{
				Legend.IsActive = false;
			});
		}

		void Handle_ConvenienceStore_Clicked(object sender, EventArgs e)
		{
			if (!App.Processing.RunPossible())
				return;

			// Flips the toggle first: the active state draws the overlay and the inactive state
			// disposes it.
			ConvenienceStore.IsActive = !ConvenienceStore.IsActive;
			if (ConvenienceStore.IsActive)
			{
				CSMap.Page = MapPage;
				CSMap.Map = Map;
				CSMap.ChangeMap();
			}
			else
			{
				CSMap.Dispose();
			}
		}

		void Handle_PoliceButton_Clicked(object sender, System.EventArgs e)
		{
			if (!App.Processing.RunPossible())
				return;

			Police.IsActive = !Police.IsActive;
			if (Police.IsActive)
			{
				PSMap.Page = MapPage;
				PSMap.Map = Map;
				PSMap.ChangeMap();
			}
			else
			{
				PSMap.Dispose();
			}
		}

		void Handle_Route_Clicked(object sender, System.EventArgs e)
		{
			if (!App.Processing.RunPossible())
				return;

			Route.IsActive = !Route.IsActive;

			if (Route.IsActive)
			{
				// Unlike the other layers, the route layer gets the parent page, which is null
				// when the parent is not a Page.
				RouteMap.Page = Parent as Page;
				RouteMap.Map = Map;
				RouteMap.ChangeMap();
			}
			else
			{
				RouteMap.Dispose();
			}
		}

		public async void Share()
		{
			if (!App.Processing.RunPossible())
				return;

			// Checks location permission before the current position is read.
			if (!Functions.HasLocationPermission())
			{
				Functions.ModalErrorMessage(MapPage, Translate.Value("AppName"), Translate.Value("LocationPermission"), true);
				return;
			}
			var pos = await Map.GetMyLocation();
			var page = new ShareMapPage(new Position(pos.Latitude, pos.Longitude, 2000, false));

			await Navigation.PushModalAsync(new NavigationPage(page)
			{
				BarBackgroundColor = Color.FromHex("#20366b"),
				BarTextColor = Color.White
			}, false);
		}

		void View_SizeChanged(object sender, System.EventArgs e)
		{
			Functions.ViewSizeChanged(sender, e);
		}
	}

}
