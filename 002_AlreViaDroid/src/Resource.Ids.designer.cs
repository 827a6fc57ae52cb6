#pragma warning disable 1591

namespace AlreVia.Droid {
	
	
	// The ids of the resources under Resources/ that the code names, as aapt would number them.
	public partial class Resource {
		
		public partial class Drawable {
			
			// aapt resource value: 0x7f070000
			public const int ic_map_label = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int ic_noti_icon = 2131165185;
			
			// aapt resource value: 0x7f070002
			public const int icon = 2131165186;
			
			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Drawable() {
			}
		}
		
		public partial class Layout {
			
			// aapt resource value: 0x7f0b0000
			public const int Tabbar = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int Toolbar = 2131427329;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Mipmap {
			
			// aapt resource value: 0x7f0c0000
			public const int search = 2131492864;
			
			static Mipmap() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Mipmap() {
			}
		}
		
		public partial class Raw {
			
			// aapt resource value: 0x7f0e0000
			public const int buzzer = 2131623936;
			
			// aapt resource value: 0x7f0e0001
			public const int campaign = 2131623937;
			
			// aapt resource value: 0x7f0e0002
			public const int fenrinia = 2131623938;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class Style {
			
			// aapt resource value: 0x7f100000
			public const int MainTheme = 2131755008;
			
			// aapt resource value: 0x7f100001
			public const int ScanTheme = 2131755009;
			
			// aapt resource value: 0x7f100002
			public const int splashscreen = 2131755010;
		}
	}
}
#pragma warning restore 1591
