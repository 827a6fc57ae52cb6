// Stands in for Android.Views, Android.Webkit and Android.Text(.Method/.Style) of Mono.Android: a tree of plain view
// objects that keep what is set on them, measure and lay out by their specs, and pass touches down the tree.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.StandIn;

namespace Android.Views
{
    public class ContextThemeWrapper : ContextWrapper
    {
    }

    public enum DragAction
    {
        Started = 1,
        Location = 2,
        Drop = 3,
        Ended = 4,
        Entered = 5,
        Exited = 6,
    }

    public class DragEvent : Java.Lang.Object
    {
        internal DragEvent(DragAction action, Java.Lang.Object localState)
        {
            Action = action;
            LocalState = localState;
        }

        public DragAction Action { get; }
        public Java.Lang.Object LocalState { get; }
    }

    public enum MeasureSpecMode
    {
        Unspecified = 0,
        AtMost = -2147483648,
        Exactly = 1073741824,
    }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent(MotionEventActions action)
        {
            Action = action;
        }

        public MotionEventActions Action { get; }
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
        Move = 2,
        Cancel = 3,
    }

    public enum StatusBarVisibility
    {
        Visible = 0,
    }

    [Flags]
    public enum SystemUiFlags
    {
        Visible = 0,
        LightStatusBar = 8192,
    }

    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    [Flags]
    public enum WindowManagerFlags
    {
        DrawsSystemBarBackgrounds = -2147483648,
    }

    public class WindowManagerLayoutParams : Java.Lang.Object
    {
        /// <summary>-1 leaves the brightness to the system; 0 to 1 overrides it for the window.</summary>
        public float ScreenBrightness { get; set; } = -1f;
    }

    /// <summary>An activity's window: its decor view, layout attributes, flags and status bar colour.</summary>
    public abstract class Window : Java.Lang.Object
    {
        private WindowManagerLayoutParams attributes = new WindowManagerLayoutParams();

        internal WindowManagerFlags Flags { get; private set; }
        internal Color StatusBarColor { get; private set; }

        public View DecorView { get; } = new Android.Widget.FrameLayout(null);

        /// <summary>A copy of the attributes; setting them applies them to the window.</summary>
        public WindowManagerLayoutParams Attributes
        {
            get => new WindowManagerLayoutParams { ScreenBrightness = attributes.ScreenBrightness };
            set => attributes = new WindowManagerLayoutParams { ScreenBrightness = value.ScreenBrightness };
        }

        internal float Brightness => attributes.ScreenBrightness;

        public void AddFlags(WindowManagerFlags flags)
        {
            Flags |= flags;
        }

        public void SetStatusBarColor(Color color)
        {
            StatusBarColor = color;
        }
    }

    internal sealed class PhoneWindow : Window
    {
    }

    /// <summary>A rectangle on screen with the state set on it, in a tree of views.</summary>
    public class View : Java.Lang.Object
    {
        private IOnTouchListener touchListener;
        private IOnDragListener dragListener;

        public View(Context context)
        {
            Context = context ?? Android.App.Application.Context;
        }

        public Context Context { get; }

        internal int Id { get; set; }
        internal ViewGroup Parent { get; set; }
        internal int Left { get; private set; }
        internal int Top { get; private set; }
        internal int MinimumHeight { get; private set; }
        internal int MinimumWidth { get; private set; }
        internal int MeasuredWidth { get; private set; }
        internal Color? BackgroundColor { get; private set; }
        internal (int Left, int Top, int Right, int Bottom) Padding { get; private set; }

        public float Alpha { get; set; } = 1f;
        public float Elevation { get; set; }
        public float TranslationY { get; set; }
        public float TranslationZ { get; set; }
        internal float X { get; private set; }
        internal float Y { get; private set; }
        public int Height { get; private set; }
        internal int Width { get; private set; }
        public int MeasuredHeight { get; private set; }
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public StatusBarVisibility SystemUiVisibility { get; set; }
        public ViewStates Visibility { get; set; }

        public Drawable Background => BackgroundColor.HasValue ? new ColorDrawable(BackgroundColor.Value) : null;

        /// <summary>This view or the first descendant with the id; null when none has it.</summary>
        public View FindViewById(int id)
        {
            if (Id == id && id != 0)
            {
                return this;
            }
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    var found = child.FindViewById(id);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return null;
        }

        public void Invalidate()
        {
            InvalidateCount++;
        }

        /// <summary>Whether the view is in the window's tree of views.</summary>
        internal bool IsAttachedToWindow { get; private set; }

        /// <summary>Called once the view has come into the window's tree.</summary>
        internal virtual void OnAttachedToWindow()
        {
        }

        /// <summary>Marks this view and its descendants as in the window, telling each once.</summary>
        internal void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
            {
                return;
            }
            IsAttachedToWindow = true;
            OnAttachedToWindow();
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children.ToArray())
                {
                    child.DispatchAttachedToWindow();
                }
            }
        }

        internal int InvalidateCount { get; private set; }

        public void Layout(int l, int t, int r, int b)
        {
            var changed = l != Left || t != Top || r - l != Width || b - t != Height;
            Left = l;
            Top = t;
            Width = r - l;
            Height = b - t;
            OnLayout(changed, l, t, r, b);
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec)
        {
            OnMeasure(widthMeasureSpec, heightMeasureSpec);
        }

        internal virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            SetMeasured(MeasureSpec.Resolve(widthMeasureSpec, MinimumWidth), MeasureSpec.Resolve(heightMeasureSpec, MinimumHeight));
        }

        internal void SetMeasured(int width, int height)
        {
            MeasuredWidth = width;
            MeasuredHeight = height;
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
        {
        }

        /// <summary>Draws this view and then its children.</summary>
        internal void Draw(Canvas canvas)
        {
            OnDraw(canvas);
            DispatchDraw(canvas);
        }

        protected virtual void OnDraw(Canvas canvas)
        {
        }

        protected virtual void DispatchDraw(Canvas canvas)
        {
            if (this is ViewGroup group)
            {
                foreach (var child in group.Children)
                {
                    if (child.Visibility == ViewStates.Visible)
                    {
                        child.Draw(canvas);
                    }
                }
            }
        }

        /// <summary>Hands the touch to the touch listener first, then to OnTouchEvent.</summary>
        public virtual bool DispatchTouchEvent(MotionEvent e)
        {
            if (touchListener != null && touchListener.OnTouch(this, e))
            {
                return true;
            }
            return OnTouchEvent(e);
        }

        public virtual bool OnTouchEvent(MotionEvent e) => false;

        public void SetBackgroundColor(Color color)
        {
            BackgroundColor = color;
        }

        public void SetMinimumHeight(int minHeight)
        {
            MinimumHeight = minHeight;
        }

        public void SetMinimumWidth(int minWidth)
        {
            MinimumWidth = minWidth;
        }

        public void SetOnDragListener(IOnDragListener l)
        {
            dragListener = l;
        }

        internal bool DispatchDragEvent(DragEvent e) => dragListener != null && dragListener.OnDrag(this, e);

        public virtual void SetOnTouchListener(IOnTouchListener l)
        {
            touchListener = l;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            Padding = (left, top, right, bottom);
        }

        public void SetX(float x)
        {
            X = x;
        }

        public void SetY(float y)
        {
            Y = y;
        }

        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) =>
            StartDragAndDrop(data, shadowBuilder, myLocalState, flags);

        /// <summary>Starts a drag carrying the local state; the device keeps it until the drag ends.</summary>
        public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags)
        {
            AndroidDevice.CurrentDragState = myLocalState;
            return true;
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view)
            {
                View = view;
            }

            internal View View { get; }
        }

        public interface IOnDragListener
        {
            bool OnDrag(View v, DragEvent e);
        }

        public interface IOnTouchListener
        {
            bool OnTouch(View v, MotionEvent e);
        }

        public static class MeasureSpec
        {
            private const int ModeMask = unchecked((int)0xC0000000);

            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);

            internal static MeasureSpecMode GetMode(int spec) => (MeasureSpecMode)(spec & ModeMask);
            internal static int GetSize(int spec) => spec & ~ModeMask;

            /// <summary>The size a view takes: the spec's size when exact, at most the spec's size otherwise.</summary>
            internal static int Resolve(int spec, int wanted)
            {
                switch (GetMode(spec))
                {
                    case MeasureSpecMode.Exactly:
                        return GetSize(spec);
                    case MeasureSpecMode.AtMost:
                        return Math.Min(GetSize(spec), wanted);
                    default:
                        return wanted;
                }
            }
        }
    }

    /// <summary>A view that holds child views.</summary>
    public abstract class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();

        protected ViewGroup(Context context) : base(context)
        {
        }

        public int ChildCount => Children.Count;

        public void AddView(View child)
        {
            if (child.Parent != null)
            {
                throw new InvalidOperationException("The specified child already has a parent.");
            }
            child.Parent = this;
            Children.Add(child);
            if (IsAttachedToWindow)
            {
                child.DispatchAttachedToWindow();
            }
        }

        internal void RemoveView(View child)
        {
            if (Children.Remove(child))
            {
                child.Parent = null;
            }
        }

        public View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

        /// <summary>Measures the children with the same specs and takes the largest of them.</summary>
        internal override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            int width = MinimumWidth, height = MinimumHeight;
            foreach (var child in Children)
            {
                child.Measure(widthMeasureSpec, heightMeasureSpec);
                width = Math.Max(width, child.MeasuredWidth);
                height = Math.Max(height, child.MeasuredHeight);
            }
            SetMeasured(MeasureSpec.Resolve(widthMeasureSpec, width), MeasureSpec.Resolve(heightMeasureSpec, height));
        }

        /// <summary>Lays every child over the whole group, as a frame does.</summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            foreach (var child in Children)
            {
                child.Layout(0, 0, r - l, b - t);
            }
        }

        /// <summary>Offers the touch to the children unless this group intercepts it.</summary>
        public override bool DispatchTouchEvent(MotionEvent e)
        {
            if (!OnInterceptTouchEvent(e))
            {
                for (var i = Children.Count - 1; i >= 0; i--)
                {
                    if (Children[i].Visibility == ViewStates.Visible && Children[i].DispatchTouchEvent(e))
                    {
                        return true;
                    }
                }
            }
            return base.DispatchTouchEvent(e);
        }

        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;
    }
}

namespace Android.Webkit
{
    public abstract class WebSettings : Java.Lang.Object
    {
        public string UserAgentString { get; set; } = AndroidDevice.WebViewUserAgent;
    }

    internal sealed class DeviceWebSettings : WebSettings
    {
    }

    public class WebView : Android.Widget.FrameLayout
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new DeviceWebSettings();
    }
}

namespace Android.Text
{
    /// <summary>Text with spans such as links laid over ranges of it.</summary>
    public class SpannableString : Java.Lang.Object, Java.Lang.ICharSequence
    {
        private readonly string text;
        internal readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> Spans =
            new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableString(string source)
        {
            text = source;
        }

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            Spans.Add((what, start, end, flags));
        }

        public override string ToString() => text;
    }

    public enum SpanTypes
    {
        ExclusiveExclusive = 33,
    }

    public class TextPaint : Paint
    {
        public int LinkColor { get; set; }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod
    {
    }

    /// <summary>Passes taps on a text's link spans to the spans.</summary>
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        private static readonly LinkMovementMethod Shared = new LinkMovementMethod();

        public static IMovementMethod Instance => Shared;
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object
    {
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);

        /// <summary>Links are drawn in the paint's link colour and underlined.</summary>
        public virtual void UpdateDrawState(TextPaint ds)
        {
            ds.Color = new Color(ds.LinkColor);
            Underline = true;
        }

        internal bool Underline { get; private set; }
    }
}
