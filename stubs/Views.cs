// Stand-in for Android's views: plain objects that keep what is set, printed by the Phone host.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Util;

namespace Android.Util
{
    public interface IAttributeSet { }

    public enum ComplexUnitType { Px = 0, Dip = 1, Sp = 2 }

    public class DisplayMetrics
    {
        public int WidthPixels, HeightPixels;
        public float Density, ScaledDensity;
    }

    public class TypedValue
    {
        public int Data;

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics) =>
            unit == ComplexUnitType.Dip ? value * metrics.Density : unit == ComplexUnitType.Sp ? value * metrics.ScaledDensity : value;

        // A complex dimension holds a whole number above its low 8 bits and its unit in the low 4.
        public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics) =>
            (int)Math.Round(ApplyDimension((ComplexUnitType)(data & 0xF), data >> 8, metrics));
    }
}

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    public enum GravityFlags { Bottom = 80 }

    public class View
    {
        public View(Context context) { Context = context; }
        public View(Context context, IAttributeSet attrs) : this(context) { }
        public View(Context context, IAttributeSet attrs, int defStyle) : this(context) { }

        public Context Context { get; }
        public Resources Resources => Context.Resources;
        public int Id { get; set; }
        public ViewGroup Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public virtual bool Selected { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int BackgroundResource { get; private set; }
        public Drawable Background { get; private set; }
        /// <summary>
        /// Here a view is clickable only while a Click handler is attached, whereas on Android
        /// clickability is its own settable flag that setting a click listener turns on.
        /// </summary>
        public bool Clickable => Click != null;

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Clickable;
        }

        public void SetBackgroundResource(int resid) => BackgroundResource = resid;
        public void SetBackgroundDrawable(Drawable drawable) => Background = drawable;
        public View FindViewById(int id) => Tree().FirstOrDefault(v => v.Id == id);

        /// <summary>This view and all below it, in drawing order.</summary>
        public virtual IEnumerable<View> Tree() { yield return this; }

        protected virtual void OnDetachedFromWindow() { }

        internal void Detach()
        {
            foreach (var view in Tree().ToList())
                view.OnDetachedFromWindow();
        }

        public override string ToString()
        {
            var text = GetType().Name;
            if (Id != 0) text += " #" + Resources.GetResourceEntryName(Id);
            if (BackgroundResource != 0) text += " background=" + Resources.GetResourceEntryName(BackgroundResource);
            if (Background != null) text += " background=" + Background;
            if (Selected) text += " selected";
            if (Visibility != ViewStates.Visible) text += " " + Visibility;
            return text;
        }
    }

    public class ViewGroup : View
    {
        readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs) : base(context) { }
        public ViewGroup(Context context, IAttributeSet attrs, int defStyle) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public int IndexOfChild(View child) => children.IndexOf(child);

        /// <summary>
        /// Android throws when the child already has a parent, but this stub adds it anyway and
        /// leaves it in the old parent's list as well.
        /// </summary>
        public void AddView(View child)
        {
            children.Add(child);
            child.Parent = this;
        }

        public void AddView(View child, LayoutParams layoutParams)
        {
            child.LayoutParameters = layoutParams;
            AddView(child);
        }

        public void RemoveView(View child)
        {
            if (!children.Remove(child)) return;
            child.Parent = null;
            child.Detach();
        }

        public override IEnumerable<View> Tree() => base.Tree().Concat(children.ToList().SelectMany(c => c.Tree()));

        public class LayoutParams
        {
            public const int MatchParent = -1, WrapContent = -2;
            public int Width, Height;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
        }
    }

    /// <summary>Builds views from the app's Resources/layout files.</summary>
    public class LayoutInflater
    {
        readonly Context context;

        public LayoutInflater(Context context) { this.context = context; }

        public View Inflate(int resource, ViewGroup root)
        {
            var view = Build(XElement.Load(context.Resources.GetFile("layout", resource)));
            if (root == null) return view;
            root.AddView(view);
            return root;
        }

        /// <summary>
        /// This stub reads only the element's class, android:id and textColor, and ignores every
        /// other layout attribute, such as text, sizes or margins, which Android's inflater
        /// applies.
        /// </summary>
        View Build(XElement element)
        {
            var name = element.Name.LocalName;
            var type = typeof(View).Assembly.GetType("Android.Widget." + name) ?? typeof(View).Assembly.GetType("Android.Views." + name);
            var view = (View)Activator.CreateInstance(type, context);
            var id = (string)element.Attribute(Phone.AndroidNs + "id");
            if (id != null) view.Id = context.Resources.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", null);
            var textColor = (string)element.Attribute(Phone.AndroidNs + "textColor");
            // Substring(7) expects an @color/ reference, so a literal colour such as #FF0000,
            // which Android accepts here, is not read as one.
            if (textColor != null) ((Android.Widget.TextView)view).SetTextColor(context.Resources.GetColor(context.Resources.GetIdentifier(textColor.Substring(7), "color", null)));
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Views;

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs, int defStyle) : base(context) { }

        public float WeightSum { get; set; }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public float Weight;
            public LayoutParams(int width, int height) : base(width, height) { }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs) : base(context) { }
        public RelativeLayout(Context context, IAttributeSet attrs, int defStyle) : base(context) { }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public GravityFlags Gravity;
            public LayoutParams(int width, int height, GravityFlags gravity) : base(width, height) { Gravity = gravity; }
        }
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

        public string Text { get; set; }
        public Color TextColor { get; private set; }
        public Typeface Typeface { get; set; }
        public float TextSize { get; private set; }

        public void SetTextColor(Color color) => TextColor = color;

        public void SetTextSize(ComplexUnitType unit, float size) =>
            TextSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);

        public override string ToString() => $"{base.ToString()} \"{Text}\"" + (TextColor.A == 0 ? "" : " color=" + TextColor);
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
    }

    public class ListView : ViewGroup
    {
        public ListView(Context context) : base(context)
        {
            DividerHeight = (int)Resources.DisplayMetrics.Density;
        }

        public Drawable Divider { get; set; } = new Drawable();
        public int DividerHeight { get; set; }
    }
}

namespace Android.Webkit
{
    using Android.Views;

    public class WebSettings
    {
        public bool JavaScriptEnabled { get; set; }
    }

    public class WebChromeClient
    {
        public interface ICustomViewCallback
        {
            void OnCustomViewHidden();
        }

        public virtual void OnShowCustomView(View view, ICustomViewCallback callback) { }
        public virtual void OnHideCustomView() { }
    }

    /// <summary>Keeps the pages it was asked to load as its history; it fetches nothing.</summary>
    public class WebView : View
    {
        readonly List<string> history = new List<string>();

        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public WebChromeClient ChromeClient { get; private set; }
        public string Url => history.LastOrDefault();
        public bool IsDestroyed { get; private set; }

        public void SetWebChromeClient(WebChromeClient client) => ChromeClient = client;
        public bool CanGoBack() => history.Count > 1;
        /// <summary>
        /// Pausing and resuming do nothing in this stub, whereas Android's WebView pauses and
        /// resumes its processing, timers and media.
        /// </summary>
        public void OnPause() { }
        public void OnResume() { }
        public void Destroy() => IsDestroyed = true;

        public void LoadUrl(string url)
        {
            history.Add(url);
            Phone.Log("web view loads " + url);
        }

        public override string ToString() => $"{base.ToString()} {Url}{(IsDestroyed ? " destroyed" : "")}";
    }
}
