// Stands in for Xamarin.Forms.Platform.Android's Platform and FormsAppCompatActivity: renderers found through the
// Forms registrar and kept on their elements, the activity's page with its modal stack, back handling, the
// application's life cycle, and DisplayAlert / DisplayActionSheet / DisplayPromptAsync as dialogs on the device.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.StandIn;
using Xamarin.Forms.Internals;
using AActivity = Android.App.Activity;
using AAlertDialog = Android.App.AlertDialog;
using ABundle = Android.OS.Bundle;
using AContext = Android.Content.Context;
using AEditText = Android.Widget.EditText;
using AIntent = Android.Content.Intent;

namespace Xamarin.Forms.Platform.Android
{
    public class Platform
    {
        /// <summary>The renderer of an element; an element with one is platform-enabled.</summary>
        internal static readonly BindableProperty RendererProperty = BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), null,
            propertyChanged: (bindable, oldValue, newValue) =>
            {
                if (bindable is VisualElement element)
                {
                    element.IsPlatformEnabled = newValue != null;
                }
            });

        internal Platform()
        {
        }

        /// <summary>The registered renderer for the element's class (or its nearest base), else a plain one; given the element.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
        {
            var renderer = Registrar.Registered.GetHandlerForObject<IVisualElementRenderer>(element, context) ?? new DefaultRenderer(context);
            renderer.SetElement(element);
            return renderer;
        }

        public static IVisualElementRenderer GetRenderer(VisualElement bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);

        public static void SetRenderer(VisualElement bindable, IVisualElementRenderer value)
        {
            bindable.SetValue(RendererProperty, value);
        }

        /// <summary>The platform's own renderers; [ExportRenderer] registrations made after these replace them.</summary>
        internal static void RegisterStockRenderers()
        {
            var registered = Registrar.Registered;
            registered.Register(typeof(Page), typeof(PageRenderer));
            registered.Register(typeof(NavigationPage), typeof(AppCompat.NavigationPageRenderer));
            registered.Register(typeof(Label), typeof(LabelRenderer));
            registered.Register(typeof(Button), typeof(ButtonRenderer));
            registered.Register(typeof(Image), typeof(ImageRenderer));
            registered.Register(typeof(SearchBar), typeof(SearchBarRenderer));
            registered.Register(typeof(ScrollView), typeof(ScrollViewRenderer));
            registered.Register(typeof(ListView), typeof(ListViewRenderer));
            registered.Register(typeof(TableView), typeof(TableViewRenderer));
            registered.Register(typeof(Cell), typeof(CellRenderer));
            registered.Register(typeof(ViewCell), typeof(ViewCellRenderer));
        }

        /// <summary>
        /// The size a view's native control asks for. With no font engine, text is measured at fixed proportions:
        /// a narrow character half the font size wide, a wide one the full size, lines 1.2 times the size.
        /// </summary>
        internal static SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
        {
            string text = null;
            double fontSize = 14, minHeight = 0, padding = 0;
            switch (view)
            {
                case Label label:
                    text = label.FormattedText?.ToString() ?? label.Text;
                    fontSize = label.FontSize;
                    break;
                case Button button:
                    text = button.Text;
                    fontSize = button.FontSize;
                    minHeight = 48;
                    padding = 16;
                    break;
                case Entry entry:
                    text = string.IsNullOrEmpty(entry.Text) ? entry.Placeholder : entry.Text;
                    fontSize = entry.FontSize;
                    minHeight = 48;
                    break;
                case Editor editor:
                    text = editor.Text;
                    fontSize = editor.FontSize;
                    minHeight = 48;
                    break;
                case SearchBar searchBar:
                    text = searchBar.Text;
                    fontSize = searchBar.FontSize;
                    minHeight = 48;
                    break;
                case Picker picker:
                    text = picker.SelectedItem?.ToString() ?? picker.Title;
                    fontSize = picker.FontSize;
                    minHeight = 48;
                    break;
                case Image image:
                    return new SizeRequest(ImageSize(image.Source));
                case Switch _:
                    return new SizeRequest(new Size(51, 31));
                case ActivityIndicator _:
                    return new SizeRequest(new Size(40, 40));
                default:
                    return new SizeRequest(new Size(40, 40));
            }
            double lineWidth = 0, width = 0;
            var lines = 1;
            var limit = double.IsInfinity(widthConstraint) || widthConstraint <= 0 ? double.MaxValue : widthConstraint - padding * 2;
            foreach (var c in text ?? "")
            {
                if (c == '\n')
                {
                    lines++;
                    lineWidth = 0;
                    continue;
                }
                var w = c < 0x1100 ? fontSize * 0.55 : fontSize;
                if (lineWidth + w > limit)
                {
                    lines++;
                    lineWidth = 0;
                }
                lineWidth += w;
                width = Math.Max(width, lineWidth);
            }
            var size = new Size(width + padding * 2, Math.Max(minHeight, lines * fontSize * 1.2));
            return new SizeRequest(size, new Size(Math.Min(size.Width, 40), size.Height));
        }

        /// <summary>A file image's pixel size in dp; 0 for other sources or a file the device lacks.</summary>
        private static Size ImageSize(ImageSource source)
        {
            if (source is FileImageSource file && !string.IsNullOrEmpty(file.File))
            {
                var path = System.IO.File.Exists(file.File)
                    ? file.File
                    : ResourceTable.FileOf("drawable", System.IO.Path.GetFileNameWithoutExtension(file.File).ToLowerInvariant());
                var bitmap = global::Android.Graphics.BitmapFactory.DecodeFile(path);
                if (bitmap != null)
                {
                    return new Size(bitmap.Width / AndroidDevice.Density, bitmap.Height / AndroidDevice.Density);
                }
            }
            return Size.Zero;
        }
    }

    /// <summary>
    /// What one activity shows: its application's main page with the modal pages over it. It is the application's
    /// navigation for modals, and turns Forms' alert, action sheet and prompt requests from its pages into dialogs.
    /// </summary>
    internal sealed class ActivityPlatform : INavigation
    {
        private readonly FormsAppCompatActivity activity;
        private readonly Application application;
        private readonly List<Page> modals = new List<Page>();
        private Page root;
        private Page appeared;

        public ActivityPlatform(FormsAppCompatActivity activity, Application application)
        {
            this.activity = activity;
            this.application = application;
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => { if (Owns(page)) ShowAlert(args); });
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => { if (Owns(page)) ShowActionSheet(args); });
            MessagingCenter.Subscribe<Page, PromptArguments>(this, Page.PromptSignalName, (page, args) => { if (Owns(page)) ShowPrompt(args); });
        }

        internal Page Root => root;

        /// <summary>The page in front: the top modal page, else the main page.</summary>
        internal Page CurrentPage => modals.LastOrDefault() ?? root;

        IReadOnlyList<Page> INavigation.ModalStack => modals.ToList();
        IReadOnlyList<Page> INavigation.NavigationStack => new List<Page>();

        private bool Owns(Page page)
        {
            Element e = page;
            while (e.Parent != null)
            {
                e = e.Parent;
            }
            return e == application || e == root || modals.Contains(e);
        }

        /// <summary>Shows the page as the activity's content, dropping the old main page and any modal pages.</summary>
        internal void SetPage(Page page)
        {
            foreach (var modal in modals.ToList())
            {
                DisposeRenderer(modal);
            }
            modals.Clear();
            if (root != null)
            {
                DisposeRenderer(root);
            }
            root = page;
            appeared = null;
            if (page == null)
            {
                return;
            }
            Show(page);
            if (activity.IsResumed)
            {
                SendAppearing();
            }
        }

        /// <summary>Creates the page's renderer and lays it over the whole screen.</summary>
        private void Show(Page page)
        {
            var renderer = Platform.GetRenderer(page) ?? Platform.CreateRendererWithContext(page, activity);
            Platform.SetRenderer(page, renderer);
            var width = AndroidDevice.WidthPixels;
            var height = AndroidDevice.HeightPixels;
            renderer.View.Measure(global::Android.Views.View.MeasureSpec.MakeMeasureSpec(width, global::Android.Views.MeasureSpecMode.Exactly),
                global::Android.Views.View.MeasureSpec.MakeMeasureSpec(height, global::Android.Views.MeasureSpecMode.Exactly));
            page.Layout(new Rectangle(0, 0, width / AndroidDevice.Density, height / AndroidDevice.Density));
            renderer.View.Layout(0, 0, width, height);
            renderer.UpdateLayout();
            renderer.View.DispatchAttachedToWindow();
        }

        private static void DisposeRenderer(Page page)
        {
            var renderer = Platform.GetRenderer(page);
            if (renderer != null)
            {
                renderer.View.RemoveFromParent();
                renderer.Dispose();
                Platform.SetRenderer(page, null);
            }
        }

        /// <summary>The page in front appears once the activity is in front.</summary>
        internal void SendAppearing()
        {
            var page = CurrentPage;
            if (page != null && page != appeared)
            {
                appeared = page;
                page.SendAppearing();
            }
        }

        internal void SendDisappearing()
        {
            if (appeared != null)
            {
                appeared.SendDisappearing();
                appeared = null;
            }
        }

        /// <summary>Back goes to the page in front; a modal page that does not take it is closed.</summary>
        internal bool SendBackButtonPressed()
        {
            var page = CurrentPage;
            if (page == null)
            {
                return false;
            }
            if (page.SendBackButtonPressed())
            {
                return true;
            }
            if (modals.Count > 0)
            {
                application.NavigationProxy.PopModalAsync();
                return true;
            }
            return false;
        }

        Task INavigation.PushModalAsync(Page modal) => ((INavigation)this).PushModalAsync(modal, true);

        Task INavigation.PushModalAsync(Page modal, bool animated)
        {
            var previous = CurrentPage;
            modals.Add(modal);
            Show(modal);
            if (activity.IsResumed)
            {
                if (appeared == previous)
                {
                    SendDisappearing();
                }
                SendAppearing();
            }
            return Task.CompletedTask;
        }

        Task<Page> INavigation.PopModalAsync() => ((INavigation)this).PopModalAsync(true);

        Task<Page> INavigation.PopModalAsync(bool animated)
        {
            var modal = modals.LastOrDefault();
            if (modal == null)
            {
                return Task.FromResult<Page>(null);
            }
            if (appeared == modal)
            {
                SendDisappearing();
            }
            modals.Remove(modal);
            DisposeRenderer(modal);
            if (activity.IsResumed)
            {
                SendAppearing();
            }
            return Task.FromResult(modal);
        }

        private static Exception NotGlobal() => new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");

        void INavigation.InsertPageBefore(Page page, Page before) => throw new InvalidOperationException("InsertPageBefore is not supported globally on Android, please use a NavigationPage.");
        Task<Page> INavigation.PopAsync() => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        Task<Page> INavigation.PopAsync(bool animated) => throw new InvalidOperationException("PopAsync is not supported globally on Android, please use a NavigationPage.");
        Task INavigation.PopToRootAsync() => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        Task INavigation.PopToRootAsync(bool animated) => throw new InvalidOperationException("PopToRootAsync is not supported globally on Android, please use a NavigationPage.");
        Task INavigation.PushAsync(Page page) => throw NotGlobal();
        Task INavigation.PushAsync(Page page, bool animated) => throw NotGlobal();
        void INavigation.RemovePage(Page page) => throw new InvalidOperationException("RemovePage is not supported globally on Android, please use a NavigationPage.");

        private void ShowAlert(AlertArguments arguments)
        {
            var builder = new AAlertDialog.Builder(activity);
            builder.SetTitle(arguments.Title);
            builder.SetMessage(arguments.Message);
            if (arguments.Accept != null)
            {
                builder.SetPositiveButton(arguments.Accept, (o, e) => arguments.SetResult(true));
            }
            builder.SetNegativeButton(arguments.Cancel, (o, e) => arguments.SetResult(false));
            builder.SetOnCancel(() => arguments.SetResult(false));
            builder.Show();
        }

        private void ShowActionSheet(ActionSheetArguments arguments)
        {
            var buttons = arguments.Buttons?.ToArray() ?? new string[0];
            var builder = new AAlertDialog.Builder(activity);
            builder.SetTitle(arguments.Title);
            builder.SetItems(buttons, (o, e) => arguments.SetResult(buttons[e.Which]));
            if (arguments.Cancel != null)
            {
                builder.SetPositiveButton(arguments.Cancel, (o, e) => arguments.SetResult(arguments.Cancel));
            }
            if (arguments.Destruction != null)
            {
                builder.SetNegativeButton(arguments.Destruction, (o, e) => arguments.SetResult(arguments.Destruction));
            }
            builder.SetOnCancel(() => arguments.SetResult(arguments.Cancel));
            builder.Show();
        }

        private void ShowPrompt(PromptArguments arguments)
        {
            var edit = new AEditText(activity) { Text = arguments.InitialValue };
            var builder = new AAlertDialog.Builder(activity);
            builder.SetTitle(arguments.Title);
            builder.SetMessage(arguments.Message);
            builder.SetView(edit);
            builder.SetPositiveButton(arguments.Accept, (o, e) => arguments.SetResult(edit.Text));
            builder.SetNegativeButton(arguments.Cancel, (o, e) => arguments.SetResult(null));
            builder.SetOnCancel(() => arguments.SetResult(null));
            builder.Show();
        }

        internal void Dispose()
        {
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
            MessagingCenter.Unsubscribe<Page, PromptArguments>(this, Page.PromptSignalName);
        }
    }

    /// <summary>An activity that hosts a Forms application.</summary>
    public class FormsAppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity
    {
        private enum State
        {
            None,
            Created,
            Started,
            Resumed,
            Paused,
            Stopped,
            Destroyed,
        }

        private global::Xamarin.Forms.Application application;
        private ActivityPlatform platform;
        private State state;

        public static int TabLayoutResource { get; set; }
        public static int ToolbarResource { get; set; }

        /// <summary>The application this activity shows, once loaded.</summary>
        internal global::Xamarin.Forms.Application FormsApplication => application;

        internal ActivityPlatform FormsPlatform => platform;

        /// <summary>Makes the application current and shows its main page (and each later one) through its renderer.</summary>
        protected void LoadApplication(global::Xamarin.Forms.Application application)
        {
            if (application == null)
            {
                throw new ArgumentNullException(nameof(application));
            }
            if (this.application != null)
            {
                this.application.PropertyChanged -= OnApplicationPropertyChanged;
            }
            platform?.Dispose();
            this.application = application;
            global::Xamarin.Forms.Application.SetCurrentApplication(application);
            platform = new ActivityPlatform(this, application);
            application.NavigationProxy.Inner = platform;
            application.PropertyChanged += OnApplicationPropertyChanged;
            platform.SetPage(application.MainPage);
        }

        private void OnApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(global::Xamarin.Forms.Application.MainPage))
            {
                platform.SetPage(application.MainPage);
            }
        }

        /// <summary>The page in front handles back first; otherwise the activity finishes.</summary>
        public override void OnBackPressed()
        {
            if (platform != null && platform.SendBackButtonPressed())
            {
                return;
            }
            base.OnBackPressed();
        }

        protected override void OnCreate(ABundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            state = State.Created;
        }

        protected override void OnNewIntent(AIntent intent)
        {
            base.OnNewIntent(intent);
        }

        /// <summary>The first start starts the application; a start after a stop resumes it.</summary>
        internal override void PerformStart()
        {
            base.PerformStart();
            var previous = state;
            state = State.Started;
            if (application == null)
            {
                return;
            }
            if (previous == State.Created)
            {
                application.SendStart();
            }
            else if (previous == State.Stopped)
            {
                application.SendResume();
            }
        }

        internal override void PerformResume()
        {
            base.PerformResume();
            state = State.Resumed;
            platform?.SendAppearing();
        }

        internal override void PerformPause()
        {
            base.PerformPause();
            state = State.Paused;
        }

        /// <summary>Stopping after a pause puts the application to sleep.</summary>
        internal override void PerformStop()
        {
            base.PerformStop();
            var previous = state;
            state = State.Stopped;
            if (application != null && previous == State.Paused)
            {
                application.SendSleep();
            }
        }

        internal override void PerformDestroy()
        {
            base.PerformDestroy();
            state = State.Destroyed;
            if (platform != null)
            {
                platform.SendDisappearing();
                platform.Dispose();
            }
            if (application != null)
            {
                application.PropertyChanged -= OnApplicationPropertyChanged;
            }
        }
    }
}
