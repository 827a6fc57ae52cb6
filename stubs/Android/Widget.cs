// Stands in for Android.Widget of Mono.Android: text, image, list and media views that keep their state, adapters,
// toasts, and the video view the device plays from.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Database;
using Android.Graphics;
using Android.StandIn;
using Android.Text.Method;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
    public enum Orientation
    {
        Horizontal = 0,
        Vertical = 1,
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class TextView : View
    {
        private Java.Lang.ICharSequence formatted;

        public TextView(Context context) : base(context)
        {
        }

        internal Color TextColor { get; private set; } = Color.Black;
        internal float TextSizePx { get; private set; } = 14 * AndroidDevice.Density;
        internal (float Radius, float Dx, float Dy, Color Color) Shadow { get; private set; }

        public IMovementMethod MovementMethod { get; set; }

        public string Text
        {
            // Text is null until something is set, and setting null keeps it null, whereas
            // Android's TextView turns null into an empty string.
            get => formatted?.ToString();
            set => formatted = value == null ? null : new Java.Lang.CharSequence(value);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => formatted;
            set => formatted = value;
        }

        public void SetShadowLayer(float radius, float dx, float dy, Color color)
        {
            Shadow = (radius, dx, dy, color);
        }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }

        public void SetTextSize(ComplexUnitType unit, float size)
        {
            // Every unit other than Px is multiplied by Density here, so Sp ignores the font
            // scale, and Pt, In and Mm differ from Android, which converts those from the screen's
            // dpi.
            TextSizePx = unit == ComplexUnitType.Px ? size : size * AndroidDevice.Density;
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        internal Color? ColorFilter { get; private set; }
        internal int ImageResource { get; private set; }

        public void ClearColorFilter()
        {
            ColorFilter = null;
        }

        public void SetColorFilter(Color color)
        {
            ColorFilter = color;
        }

        public void SetImageResource(int resId)
        {
            ImageResource = resId;
        }
    }

    public class SearchView : LinearLayout
    {
        public SearchView(Context context) : base(context)
        {
            // Only the magnifier icon and the text field are built, whereas Android's SearchView
            // inflates further children such as its search and close buttons.
            AddView(new ImageView(context) { Id = FrameworkIds.Get("id", "search_mag_icon") });
            AddView(new EditText(context) { Id = FrameworkIds.Get("id", "search_src_text") });
        }

        public bool Iconified { get; set; } = true;
        internal bool IconifiedByDefault { get; private set; } = true;

        public void SetIconifiedByDefault(bool iconified)
        {
            IconifiedByDefault = iconified;
            Iconified = iconified;
        }
    }

    public interface IListAdapter
    {
        bool AreAllItemsEnabled();
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        int GetItemViewType(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        bool HasStableIds { get; }
        bool IsEmpty { get; }
        bool IsEnabled(int position);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
        int ViewTypeCount { get; }
    }

    public interface IWrapperListAdapter : IListAdapter
    {
        IListAdapter WrappedAdapter { get; }
    }

    /// <summary>The usual adapter base: every item enabled, one view type, observers told of changes.</summary>
    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        private readonly List<DataSetObserver> observers = new List<DataSetObserver>();

        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual bool AreAllItemsEnabled() => true;
        public virtual int GetItemViewType(int position) => 0;
        public virtual bool HasStableIds => false;
        public virtual bool IsEmpty => Count == 0;
        public virtual bool IsEnabled(int position) => true;
        public virtual int ViewTypeCount => 1;

        public virtual void RegisterDataSetObserver(DataSetObserver observer)
        {
            observers.Add(observer);
        }

        public virtual void UnregisterDataSetObserver(DataSetObserver observer)
        {
            observers.Remove(observer);
        }

        internal void NotifyDataSetChanged()
        {
            // Observers are called in the order they registered, while Android's DataSetObservable
            // calls them from last to first; this method is internal here but public in Android.
            foreach (var observer in observers.ToArray())
            {
                observer.OnChanged();
            }
        }
    }

    /// <summary>Wraps an adapter with header and footer rows (none are added here).</summary>
    public class HeaderViewListAdapter : Java.Lang.Object, IWrapperListAdapter
    {
        internal HeaderViewListAdapter(IListAdapter adapter)
        {
            WrappedAdapter = adapter;
        }

        public IListAdapter WrappedAdapter { get; }

        public bool AreAllItemsEnabled() => WrappedAdapter.AreAllItemsEnabled();
        public int Count => WrappedAdapter.Count;
        public Java.Lang.Object GetItem(int position) => WrappedAdapter.GetItem(position);
        public long GetItemId(int position) => WrappedAdapter.GetItemId(position);
        public int GetItemViewType(int position) => WrappedAdapter.GetItemViewType(position);
        public View GetView(int position, View convertView, ViewGroup parent) => WrappedAdapter.GetView(position, convertView, parent);
        public bool HasStableIds => WrappedAdapter.HasStableIds;
        public bool IsEmpty => WrappedAdapter.IsEmpty;
        public bool IsEnabled(int position) => WrappedAdapter.IsEnabled(position);
        public void RegisterDataSetObserver(DataSetObserver observer) => WrappedAdapter.RegisterDataSetObserver(observer);
        public void UnregisterDataSetObserver(DataSetObserver observer) => WrappedAdapter.UnregisterDataSetObserver(observer);
        public int ViewTypeCount => WrappedAdapter.ViewTypeCount;
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context)
        {
        }

        public IOnItemLongClickListener OnItemLongClickListener { get; set; }

        public interface IOnItemLongClickListener
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }
    }

    public class GridView : AdapterView
    {
        public GridView(Context context) : base(context)
        {
        }
    }

    /// <summary>A vertical list whose rows are the views its adapter makes; the rows are its children, in order.</summary>
    public class ListView : AdapterView
    {
        private IListAdapter adapter;
        private readonly Observer observer;

        public ListView(Context context) : base(context)
        {
            observer = new Observer(this);
        }

        public IListAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                FillRows();
            }
        }

        public int DividerHeight { get; set; } = 1;
        /// <summary>
        /// Always 0, since this stub has no way to add header views.
        /// </summary>
        public int HeaderViewsCount => 0;

        /// <summary>The list position of the row holding the view; -1 when the view is not in a row.</summary>
        public int GetPositionForView(View view)
        {
            for (var v = view; v != null; v = v.Parent)
            {
                if (v.Parent == this)
                {
                    return Children.IndexOf(v);
                }
            }
            return -1;
        }

        /// <summary>Makes a row view for every position from the adapter.</summary>
        internal void FillRows()
        {
            var old = Children.ToArray();
            foreach (var child in old)
            {
                RemoveView(child);
            }
            if (adapter == null)
            {
                return;
            }
            // A view is made for every position, each with a null convertView, so nothing is
            // recycled; Android's ListView builds only the rows in sight and hands old rows back
            // for reuse.
            for (var i = 0; i < adapter.Count; i++)
            {
                var row = adapter.GetView(i, null, this);
                row.Parent?.RemoveView(row);
                AddView(row);
            }
        }

        private sealed class Observer : DataSetObserver
        {
            private readonly ListView list;

            public Observer(ListView list)
            {
                this.list = list;
            }

            public override void OnChanged()
            {
                list.FillRows();
            }
        }
    }

    public class MediaController : FrameLayout
    {
        public MediaController(Context context) : base(context)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    /// <summary>A short message the device shows over the screen.</summary>
    public class Toast : Java.Lang.Object
    {
        private readonly string text;

        private Toast(string text)
        {
            this.text = text;
        }

        /// <summary>
        /// The context and duration are ignored, so a Long toast behaves like a Short one, unlike
        /// Android.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);

        public void Show()
        {
            AndroidDevice.ShowToast(text);
        }
    }

    /// <summary>Plays a video from a URI or path; the device lists it while it exists.</summary>
    public class VideoView : View
    {
        public VideoView(Context context) : base(context)
        {
            AndroidDevice.AddVideo(this);
        }

        public event EventHandler Completion;
        public event EventHandler Prepared;

        internal string Source { get; private set; }
        internal bool IsPlaying { get; private set; }
        /// <summary>
        /// Position changes only through SeekTo and resets to 0 on a new source; it does not
        /// advance during playback as Android's does.
        /// </summary>
        internal int Position { get; private set; }
        internal MediaController Controller { get; private set; }

        /// <summary>The source could not be read: the view plays nothing until it gets another.</summary>
        private bool failed;

        public void SetVideoPath(string path) => Open(path);
        public void SetVideoURI(Android.Net.Uri uri) => Open(uri?.ToString());

        /// <summary>
        /// Opens the source: the player reads it and reports Prepared on the main loop, or, when an address does not
        /// answer with the video, shows the platform's message, whose OK ends playback.
        /// </summary>
        private void Open(string source)
        {
            Source = source;
            IsPlaying = false;
            Position = 0;
            failed = false;
            Readable(source).ContinueWith(read => MainLoop.Post(() =>
            {
                if (Source != source)
                {
                    return;
                }
                if (read.Result)
                {
                    Prepared?.Invoke(this, EventArgs.Empty);
                    return;
                }
                failed = true;
                IsPlaying = false;
                new Android.App.AlertDialog.Builder(Context)
                    .SetMessage("この動画を再生できません。")
                    .SetPositiveButton("OK", (s, e) => Completion?.Invoke(this, EventArgs.Empty))
                    .SetCancelable(false)
                    .Show();
            }));
        }

        private static async System.Threading.Tasks.Task<bool> Readable(string source)
        {
            // Sources that are not http addresses, such as file paths, count as readable without
            // being opened, and for http only the response status is checked, whereas Android's
            // player fails on a missing file or an unplayable stream.
            if (source == null || !source.StartsWith("http", StringComparison.OrdinalIgnoreCase))
            {
                return true;
            }
            try
            {
                using (var response = await AndroidDevice.Network.GetAsync(AndroidDevice.WebRoute(source), System.Net.Http.HttpCompletionOption.ResponseHeadersRead))
                {
                    return response.IsSuccessStatusCode;
                }
            }
            catch (Exception e) when (e is System.Net.Http.HttpRequestException || e is System.Threading.Tasks.TaskCanceledException)
            {
                return false;
            }
        }

        public void Start()
        {
            // Playback is marked as started at once, even before Prepared is raised, whereas
            // Android only records it as the target state until the player is prepared.
            IsPlaying = Source != null && !failed;
        }

        public void Pause()
        {
            IsPlaying = false;
        }

        public void SeekTo(int msec)
        {
            Position = msec;
        }

        public void SetMediaController(MediaController controller)
        {
            Controller = controller;
        }

        public void StopPlayback()
        {
            IsPlaying = false;
            Source = null;
        }

        /// <summary>Playback reached the end of the video.</summary>
        internal void Complete()
        {
            IsPlaying = false;
            Completion?.Invoke(this, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing)
        {
            AndroidDevice.RemoveVideo(this);
            base.Dispose(disposing);
        }
    }
}
