/*
 * Defines a list cell and the item model behind a map filter list. The cell passes its switch's
 * Toggled event on to its own subscribers. Each item holds a name, group, optional icon and
 * colours, and raises PropertyChanged only when IsToggled changes.
 */
using System;
using AlreVia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace AlreVia.Pages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class MapFilterCell : NonActionCell
	{
		/// <summary>
		/// Starts with an empty delegate, so raising the event works even when nothing has
		/// subscribed.
		/// </summary>
		public event EventHandler<ToggledEventArgs> Toggled = delegate { };

		public MapFilterCell()
		{
			InitializeComponent();
		}

		void Switch_Toggled(object sender, ToggledEventArgs e)
		{
			// Hands on the switch as sender, not this cell.
			Toggled?.Invoke(sender, e);
		}
	}

	public class MapFilterItems : System.ComponentModel.INotifyPropertyChanged
	{
		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

		public int Id
		{
			get;
			set;
		}

		public string Name
		{
			get;
			set;
		}

		public string Group
		{
			get;
			set;
		}

		public int GroupOrder
		{
			get;
			set;
		}

		public string Icon
		{
			get;
			set;
		}
		public Xamarin.Forms.Color BackgroundColor
		{
			get;
			set;
		}
		public Xamarin.Forms.Color BorderColor
		{
			get;
			set;
		}

		/// <summary>
		/// The date constructor leaves Icon null, so those items report false.
		/// </summary>
		public bool HasIcon => !string.IsNullOrEmpty(Icon);

		bool _IsToggled
		{
			get;
			set;
		}

		/// <summary>
		/// Raises PropertyChanged even when the value is unchanged. Other properties send no
		/// notice, so bindings miss later changes to them.
		/// </summary>
		public bool IsToggled
		{
			get
			{
				return _IsToggled;
			}

			set
			{
				_IsToggled = value;
				OnPropertyChanged(nameof(IsToggled));
			}
		}

		public bool ToggleVisible
		{
			get;
			set;
		} = true;

		public object Tag
		{
			get;
			set;
		}

		public MapFilterItems(int id, DateTime time, bool isToggled = true, object tag = null)
		{
			Id = id;
			// For example, March 2021 gives Name "2021年03月" and Group "2021年". GroupOrder stays 0.
			Name = time.ToString("yyyy年MM月");
			Group = time.ToString("yyyy年");
			IsToggled = isToggled;
			Tag = tag;
		}

		public MapFilterItems(int id, string name, string group, string icon, bool isToggled = true, object tag = null)
		{
			Id = id;
			Name = name;
			Group = group;
			// For example, "map-pin" becomes "map_pin". A null icon throws here.
			Icon = icon.Replace("-", "_");
			IsToggled = isToggled;
			Tag = tag;
		}

		public MapFilterItems(int id, string name, string group, int groupOrder, string icon, Xamarin.Forms.Color backgroundColor = default, Xamarin.Forms.Color borderColor = default, bool isToggled = true, bool toggleVisible = true, bool infoVisible = false, object tag = null)
		{
			Id = id;
			Name = name;
			Group = group;
			GroupOrder = groupOrder;
			Icon = icon.Replace("-", "_");
			IsToggled = isToggled;
			BackgroundColor = backgroundColor;
			BorderColor = borderColor;
			ToggleVisible = toggleVisible;
			Tag = tag;
		}

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
		}
	}
}
