#pragma warning disable 1591

namespace AlreVia.Droid {
	
	
	/// <summary>
	///  Todos los recursos .XML
	/// </summary>
#if false // the attribute also stands on the piece in Resource.Designer.cs
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "13.2.2.120")]
#endif
	public partial class Resource {
		
		public partial class Style {
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
