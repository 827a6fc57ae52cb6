using Xamarin.Forms.Xaml;

// すべてのXAMLをビルド時にコンパイルする(XamlC)
[assembly: XamlCompilation(XamlCompilationOptions.Compile)]
