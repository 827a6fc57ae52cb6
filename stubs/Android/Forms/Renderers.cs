// Stands in for the renderers of Xamarin.Forms.Platform.Android: each keeps its Forms element, follows its property
// changes, makes a native view for it from the Android stand-in's views, and (for containers) makes its children's
// renderers through the registrar, so that the renderers an app exports run as they would on a phone.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using Android.StandIn;
using Xamarin.Forms.Internals;
using AButton = Android.Widget.Button;
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using ADrawable = Android.Graphics.Drawables.Drawable;
using AFrameLayout = Android.Widget.FrameLayout;
using AImageView = Android.Widget.ImageView;
using ALinearLayout = Android.Widget.LinearLayout;
using AListView = Android.Widget.ListView;
using ASearchView = Android.Widget.SearchView;
using ATextView = Android.Widget.TextView;
using AEditText = Android.Widget.EditText;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;
using ABaseAdapter = Android.Widget.BaseAdapter;

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        VisualElement Element { get; }
        AView View { get; }
        void SetElement(VisualElement element);
        void UpdateLayout();
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement NewElement { get; }
        public TElement OldElement { get; }
    }

    public class VisualElementChangedEventArgs : ElementChangedEventArgs<VisualElement>
    {
        public VisualElementChangedEventArgs(VisualElement oldElement, VisualElement newElement) : base(oldElement, newElement)
        {
        }
    }

    public abstract class FormsViewGroup : AViewGroup
    {
        protected FormsViewGroup(AContext context) : base(context)
        {
        }
    }

    public abstract class PlatformEffect : PlatformEffect<AViewGroup, AView>
    {
    }

    public static class ColorExtensions
    {
        /// <summary>The Forms colour as ARGB; the default colour is transparent black.</summary>
        public static AColor ToAndroid(this Color self)
        {
            if (self.IsDefault)
            {
                return new AColor(0);
            }
            byte Part(double v) => (byte)Math.Max(0, Math.Min(255, Math.Round(v * 255)));
            return new AColor(Part(self.R), Part(self.G), Part(self.B), Part(self.A));
        }
    }

    public static class ResourceManager
    {
        /// <summary>The drawable resource named (extension dropped), or null when the app has none by that name.</summary>
        public static ADrawable GetDrawable(this AContext context, string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            var entry = System.IO.Path.GetFileNameWithoutExtension(name).ToLowerInvariant();
            var id = ResourceTable.GetId("drawable", entry);
            if (id == 0)
            {
                return null;
            }
            return new global::Android.Graphics.Drawables.BitmapDrawable(entry, global::Android.Graphics.BitmapFactory.DecodeFile(ResourceTable.FileOf("drawable", entry)));
        }
    }

    public static class ViewExtensions
    {
        public static void RemoveFromParent(this AView view)
        {
            view?.Parent?.RemoveView(view);
        }
    }

    /// <summary>Keeps a container renderer's child renderers in step with its element's children.</summary>
    internal sealed class VisualElementPackager : IDisposable
    {
        private readonly IVisualElementRenderer renderer;
        private VisualElement element;

        public VisualElementPackager(IVisualElementRenderer renderer)
        {
            this.renderer = renderer;
        }

        public void Load()
        {
            element = renderer.Element;
            element.ChildAdded += OnChildAdded;
            element.ChildRemoved += OnChildRemoved;
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Add(child);
            }
        }

        private void OnChildAdded(object sender, ElementEventArgs e) => Add(e.Element);

        private void OnChildRemoved(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement child)
            {
                var childRenderer = Platform.GetRenderer(child);
                if (childRenderer != null)
                {
                    childRenderer.View.RemoveFromParent();
                    childRenderer.Dispose();
                    Platform.SetRenderer(child, null);
                }
            }
        }

        private void Add(Element child)
        {
            if (!(child is VisualElement visual))
            {
                return;
            }
            var childRenderer = Platform.GetRenderer(visual);
            if (childRenderer == null)
            {
                childRenderer = Platform.CreateRendererWithContext(visual, renderer.View.Context);
                Platform.SetRenderer(visual, childRenderer);
            }
            childRenderer.View.RemoveFromParent();
            ((AViewGroup)renderer.View).AddView(childRenderer.View);
        }

        public void Dispose()
        {
            if (element == null)
            {
                return;
            }
            element.ChildAdded -= OnChildAdded;
            element.ChildRemoved -= OnChildRemoved;
            foreach (var child in ((IElementController)element).LogicalChildren.OfType<VisualElement>().ToList())
            {
                var childRenderer = Platform.GetRenderer(child);
                if (childRenderer != null && childRenderer.View.Parent == renderer.View)
                {
                    childRenderer.View.RemoveFromParent();
                    childRenderer.Dispose();
                    Platform.SetRenderer(child, null);
                }
            }
            element = null;
        }
    }

    /// <summary>Lays the child renderers' views where their elements are, in pixels.</summary>
    internal static class Layouts
    {
        public static void UpdateChildren(AViewGroup group)
        {
            foreach (var child in group.Children.OfType<IVisualElementRenderer>().ToList())
            {
                var bounds = child.Element.Bounds;
                var d = AndroidDevice.Density;
                if (bounds.Width >= 0 && bounds.Height >= 0)
                {
                    child.View.Layout((int)(bounds.X * d), (int)(bounds.Y * d), (int)((bounds.X + bounds.Width) * d), (int)((bounds.Y + bounds.Height) * d));
                }
                child.UpdateLayout();
            }
        }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer, IEffectControlProvider where TElement : VisualElement
    {
        private readonly PropertyChangedEventHandler propertyChanged;
        private VisualElementPackager packager;
        private bool disposed;

        protected VisualElementRenderer(AContext context) : base(context)
        {
            propertyChanged = OnElementPropertyChanged;
        }

        protected bool AutoPackage { get; set; } = true;

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        /// <summary>Takes the element: follows its property changes, makes its children's renderers, attaches its effects.</summary>
        internal void SetElement(TElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= propertyChanged;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += propertyChanged;
                if (AutoPackage && packager == null)
                {
                    packager = new VisualElementPackager(this);
                    packager.Load();
                }
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
            if (old != null)
            {
                ((IElementController)old).EffectControlProvider = null;
            }
            if (element != null)
            {
                ((IElementController)element).EffectControlProvider = this;
            }
        }

        public virtual void UpdateLayout()
        {
            Layouts.UpdateChildren(this);
        }

        /// <summary>A tab's page appears when its view first comes into the window, as a page renderer's does.</summary>
        internal override void OnAttachedToWindow()
        {
            if (Element is Page page && page.Parent is TabbedPage)
            {
                page.SendAppearing();
            }
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                RegisterEffect(platformEffect);
            }
        }

        internal virtual void RegisterEffect(PlatformEffect effect)
        {
            effect.SetContainer(this);
            effect.SetControl(this);
        }

        /// <summary>Lets go of the element and its children's renderers.</summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && !disposed)
            {
                disposed = true;
                packager?.Dispose();
                packager = null;
                if (Element != null)
                {
                    Element.PropertyChanged -= propertyChanged;
                }
            }
            base.Dispose(disposing);
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            Layouts.UpdateChildren(this);
        }

        public override bool DispatchTouchEvent(global::Android.Views.MotionEvent e) => base.DispatchTouchEvent(e);

        public override bool OnInterceptTouchEvent(global::Android.Views.MotionEvent ev) => base.OnInterceptTouchEvent(ev);

        public override bool OnTouchEvent(global::Android.Views.MotionEvent e) => base.OnTouchEvent(e);
    }

    /// <summary>The renderer of an element class with no renderer of its own: a container for its children.</summary>
    internal sealed class DefaultRenderer : VisualElementRenderer<VisualElement>
    {
        public DefaultRenderer(AContext context) : base(context)
        {
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(AContext context) : base(context)
        {
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    /// <summary>A renderer whose element is drawn by one native control.</summary>
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context)
        {
            AutoPackage = false;
        }

        public TNativeView Control { get; private set; }

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null)
            {
                Control.RemoveFromParent();
            }
            Control = control;
            AddView(control);
        }

        internal override void RegisterEffect(PlatformEffect effect)
        {
            effect.SetContainer(this);
            effect.SetControl(Control);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }
    }

    public class LabelRenderer : ViewRenderer<Label, ATextView>
    {
        public LabelRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new ATextView(Context));
                }
                UpdateText();
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Label.TextProperty.PropertyName || e.PropertyName == Label.FormattedTextProperty.PropertyName)
            {
                UpdateText();
            }
        }

        private void UpdateText()
        {
            Control.Text = Element.FormattedText?.ToString() ?? Element.Text;
            Control.SetTextColor(Element.TextColor.IsDefault ? AColor.Black : Element.TextColor.ToAndroid());
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, AButton>
    {
        public ButtonRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null)
            {
                if (Control == null)
                {
                    SetNativeControl(new AButton(Context));
                }
                Control.Text = Element.Text;
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName)
            {
                Control.Text = Element.Text;
            }
        }

        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            base.OnLayout(changed, l, t, r, b);
            Control?.Layout(0, 0, r - l, b - t);
        }
    }

    public class ImageRenderer : ViewRenderer<Image, AImageView>
    {
        public ImageRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new AImageView(Context));
            }
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }
    }

    public class SearchBarRenderer : ViewRenderer<SearchBar, ASearchView>
    {
        public SearchBarRenderer(AContext context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<SearchBar> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(new ASearchView(Context));
            }
        }
    }

    /// <summary>A scrolling frame around the renderer of the scroll view's content.</summary>
    public class ScrollViewRenderer : AFrameLayout, IVisualElementRenderer, IEffectControlProvider
    {
        private readonly PropertyChangedEventHandler propertyChanged;
        private IVisualElementRenderer content;

        public ScrollViewRenderer(AContext context) : base(context)
        {
            propertyChanged = OnPropertyChanged;
        }

        public VisualElement Element { get; private set; }

        AView IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element)
        {
            var old = Element;
            if (old != null)
            {
                old.PropertyChanged -= propertyChanged;
            }
            Element = element;
            if (element != null)
            {
                element.PropertyChanged += propertyChanged;
                LoadContent();
            }
            OnElementChanged(new VisualElementChangedEventArgs(old, element));
            if (element != null)
            {
                ((IElementController)element).EffectControlProvider = this;
            }
        }

        protected virtual void OnElementChanged(VisualElementChangedEventArgs e)
        {
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(ScrollView.Content))
            {
                LoadContent();
            }
        }

        private void LoadContent()
        {
            if (content != null)
            {
                content.View.RemoveFromParent();
                content.Dispose();
                Platform.SetRenderer(content.Element, null);
                content = null;
            }
            var view = (Element as ScrollView)?.Content;
            if (view != null)
            {
                content = Platform.GetRenderer(view) ?? Platform.CreateRendererWithContext(view, Context);
                Platform.SetRenderer(view, content);
                content.View.RemoveFromParent();
                AddView(content.View);
            }
        }

        public void UpdateLayout()
        {
            Layouts.UpdateChildren(this);
        }

        void IEffectControlProvider.RegisterEffect(Effect effect)
        {
            if (effect is PlatformEffect platformEffect)
            {
                platformEffect.SetContainer(this);
                platformEffect.SetControl(this);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && Element != null)
            {
                Element.PropertyChanged -= propertyChanged;
                if (content != null)
                {
                    content.View.RemoveFromParent();
                    content.Dispose();
                    Platform.SetRenderer(content.Element, null);
                    content = null;
                }
            }
            base.Dispose(disposing);
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    /// <summary>Shows the navigation page's top page; each page in the stack keeps its renderer until it is popped.</summary>
    public class NavigationPageRenderer : VisualElementRenderer<NavigationPage>
    {
        private bool shown;

        public NavigationPageRenderer(AContext context) : base(context)
        {
            AutoPackage = false;
        }

        private void OnAppearing(object sender, EventArgs e) => shown = true;
        private void OnDisappearing(object sender, EventArgs e) => shown = false;

        private INavigationPageController Controller => Element;

        protected override void OnElementChanged(ElementChangedEventArgs<NavigationPage> e)
        {
            base.OnElementChanged(e);
            if (e.OldElement != null)
            {
                e.OldElement.Appearing -= OnAppearing;
                e.OldElement.Disappearing -= OnDisappearing;
                INavigationPageController old = e.OldElement;
                old.PushRequested -= OnPushed;
                old.PopRequested -= OnPopped;
                old.PopToRootRequested -= OnPoppedToRoot;
                old.RemovePageRequested -= OnRemovePageRequested;
            }
            if (e.NewElement != null)
            {
                e.NewElement.Appearing += OnAppearing;
                e.NewElement.Disappearing += OnDisappearing;
                INavigationPageController controller = e.NewElement;
                controller.PushRequested += OnPushed;
                controller.PopRequested += OnPopped;
                controller.PopToRootRequested += OnPoppedToRoot;
                controller.RemovePageRequested += OnRemovePageRequested;
                foreach (var page in controller.Pages)
                {
                    Attach(page);
                }
                ShowOnly(e.NewElement.CurrentPage);
            }
        }

        private void OnPushed(object sender, NavigationRequestedEventArgs e) => e.Task = OnPushAsync(e.Page, e.Animated);
        private void OnPopped(object sender, NavigationRequestedEventArgs e) => e.Task = OnPopViewAsync(e.Page, e.Animated);
        private void OnPoppedToRoot(object sender, NavigationRequestedEventArgs e) => e.Task = OnPopToRootAsync(e.Page, e.Animated);
        private void OnRemovePageRequested(object sender, NavigationRequestedEventArgs e) => Detach(e.Page);

        /// <summary>Makes the pushed page's renderer and shows it over the others.</summary>
        protected virtual Task<bool> OnPushAsync(Page view, bool animated)
        {
            var previous = Controller.Pages.LastOrDefault(p => p != view);
            Attach(view);
            ShowOnly(view);
            Switch(previous, view);
            return Task.FromResult(true);
        }

        /// <summary>Drops the popped page's renderer and shows the page below it.</summary>
        protected virtual Task<bool> OnPopViewAsync(Page page, bool animated)
        {
            var below = Controller.Peek(1);
            Detach(page);
            ShowOnly(below);
            Switch(page, below);
            return Task.FromResult(true);
        }

        /// <summary>Drops every page's renderer but the root's, and shows the root.</summary>
        protected virtual Task<bool> OnPopToRootAsync(Page page, bool animated)
        {
            var previous = Element.CurrentPage;
            foreach (var other in Controller.Pages.Where(p => p != page).ToList())
            {
                Detach(other);
            }
            ShowOnly(page);
            Switch(previous, page);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Once the stack has changed, on the main loop: while the navigation page is on screen, the page that left
        /// disappears and the page now on top appears.
        /// </summary>
        private void Switch(Page from, Page to)
        {
            var navigation = Element;
            MainLoop.Post(() =>
            {
                if (!shown || Element != navigation || navigation.CurrentPage != to)
                {
                    return;
                }
                if (from != to)
                {
                    from?.SendDisappearing();
                }
                to?.SendAppearing();
            });
        }

        private void Attach(Page page)
        {
            var renderer = Platform.GetRenderer(page);
            if (renderer == null)
            {
                renderer = Platform.CreateRendererWithContext(page, Context);
                Platform.SetRenderer(page, renderer);
            }
            renderer.View.RemoveFromParent();
            AddView(renderer.View);
        }

        private static void Detach(Page page)
        {
            var renderer = Platform.GetRenderer(page);
            if (renderer != null)
            {
                renderer.View.RemoveFromParent();
                renderer.Dispose();
                Platform.SetRenderer(page, null);
            }
        }

        private void ShowOnly(Page page)
        {
            foreach (var child in Children.OfType<IVisualElementRenderer>())
            {
                child.View.Visibility = child.Element == page ? global::Android.Views.ViewStates.Visible : global::Android.Views.ViewStates.Invisible;
            }
        }
    }
}
