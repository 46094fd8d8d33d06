// Stand-in for Xamarin.Forms' Android platform: Forms.Init, FormsApplicationActivity, renderer
// lookup through the Registrar, and the base renderers that the app's renderers build on. It turns
// the real Xamarin.Forms elements into the stand-in's Android views.
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Host;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(Page), typeof(PageRenderer))]
[assembly: ExportRenderer(typeof(MasterDetailPage), typeof(MasterDetailRenderer))]
[assembly: ExportRenderer(typeof(Layout), typeof(LayoutRenderer))]
[assembly: ExportRenderer(typeof(Label), typeof(TextRenderer))]
[assembly: ExportRenderer(typeof(Button), typeof(TextRenderer))]
[assembly: ExportRenderer(typeof(Editor), typeof(EditorRenderer))]
[assembly: ExportRenderer(typeof(Image), typeof(ImageRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.ListView), typeof(ListViewRenderer))]
[assembly: ExportRenderer(typeof(Xamarin.Forms.WebView), typeof(WebViewRenderer))]

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        public static Context Context { get; private set; }

        /// <summary>Lets Forms run on this phone and registers every assembly's renderers and services.</summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices();
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
        }

        class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !Phone.IsMainThread;
            /// <summary>
            /// This stub always reports the Light theme, whereas Xamarin.Forms on Android reads the
            /// theme from the device's night-mode setting.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public string RuntimePlatform => Device.Android;
            public void BeginInvokeOnMainThread(Action action) => Phone.Post(action);
            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input)));
            public Color GetNamedColor(string name) => Color.Default;
            public void OpenUriAction(Uri uri) => Context.StartActivity(new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(uri.ToString())));
            public void QuitApplication() { }
            /// <summary>
            /// This stub measures nothing and returns an empty size request for every view, unlike
            /// Xamarin.Forms, which asks the native view to measure itself within the given
            /// constraints.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();

            // Android's text sizes in sp.
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10, NamedSize.Small => 14, NamedSize.Medium => 17, NamedSize.Large => 22,
                NamedSize.Caption => 12, NamedSize.Title => 24, _ => 14,
            };

            public void StartTimer(TimeSpan interval, Func<bool> callback) =>
                Task.Delay(interval).ContinueWith(_ => Phone.Post(() => { if (callback()) StartTimer(interval, callback); }));

            // The phone has no animation ticker, no network and no isolated storage for Forms.
            public Ticker CreateTicker() => throw new NotSupportedException();
            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => throw new NotSupportedException();
            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public interface IVisualElementRenderer
    {
        VisualElement Element { get; }
        void SetElement(VisualElement element);
    }

    public static class Platform
    {
        /// <summary>The registered renderer for the element's type or its nearest base type, given the element.</summary>
        public static IVisualElementRenderer CreateRenderer(VisualElement element)
        {
            // An element type with no registered renderer gets a bare LayoutRenderer in this stub,
            // unlike Xamarin.Forms, which falls back to its own default renderer.
            var renderer = (IVisualElementRenderer)Activator.CreateInstance(Registrar.Registered.GetHandlerTypeForObject(element) ?? typeof(LayoutRenderer));
            renderer.SetElement(element);
            return renderer;
        }
    }

    public class FormsApplicationActivity : Activity
    {
        /// <summary>Shows the application's MainPage, and each modal page over it while it is pushed.</summary>
        public void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            application.ModalPushed += (sender, e) => Content.AddView((global::Android.Views.View)Platform.CreateRenderer(e.Modal));
            application.ModalPopped += (sender, e) => Content.RemoveView(Content.Tree().First(v => (v as IVisualElementRenderer)?.Element == e.Modal));
            SetContentView((global::Android.Views.View)Platform.CreateRenderer(application.MainPage));
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    /// <summary>A native view group for an element; the element's children get renderers of their own inside it.</summary>
    public class VisualElementRenderer<TElement> : ViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        public VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var old = Element;
            Element = (TElement)element;
            element.PropertyChanged += (sender, e) => OnElementPropertyChanged(sender, e);
            element.ChildAdded += (sender, e) => AddChild(e.Element);
            element.ChildRemoved += (sender, e) => RemoveView(Tree().FirstOrDefault(v => v.Parent == this && (v as IVisualElementRenderer)?.Element == e.Element));
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, Element));
            foreach (var child in ((IElementController)element).LogicalChildren)
                AddChild(child);
        }

        void AddChild(Element child)
        {
            if (child is VisualElement visual)
                AddView((global::Android.Views.View)Platform.CreateRenderer(visual));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        public override string ToString() => $"{base.ToString()} [{Element.GetType().Name}{(Element is Page page && !string.IsNullOrEmpty(page.Title) ? " \"" + page.Title + "\"" : "")}]";
    }

    /// <summary>A renderer whose element is drawn by one native control, made when the element is set.</summary>
    public class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView> where TView : View where TNativeView : global::Android.Views.View
    {
        public TNativeView Control { get; private set; }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (Control == null && e.NewElement != null)
                AddView(Control = (TNativeView)Activator.CreateInstance(typeof(TNativeView), Context));
        }
    }

    public class LayoutRenderer : VisualElementRenderer<VisualElement> { }

    public class PageRenderer : VisualElementRenderer<Page> { }

    public class MasterDetailRenderer : VisualElementRenderer<MasterDetailPage>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<MasterDetailPage> e)
        {
            base.OnElementChanged(e);
            OnElementChanged(e.OldElement, e.NewElement);
        }

        protected virtual void OnElementChanged(VisualElement oldElement, VisualElement newElement) { }
    }

    /// <summary>Labels and buttons: a TextView that shows the text; a button's view clicks it.</summary>
    public class TextRenderer : ViewRenderer<View, TextView>
    {
        /// <summary>
        /// One renderer here serves both labels and buttons and copies only their text, while
        /// Xamarin.Forms has separate label and button renderers that also apply fonts and colours.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<View> e)
        {
            base.OnElementChanged(e);
            Control.Text = Text;
            if (Element is Button button)
                Control.Click += (sender, args) => ((IButtonController)button).SendClicked();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == Label.TextProperty.PropertyName)
                Control.Text = Text;
        }

        string Text => (Element as Label)?.Text ?? (Element as Button)?.Text;
    }

    /// <summary>
    /// The editor, image and list renderers copy nothing from their elements, so text, image
    /// sources and items never reach the native views as they would in Xamarin.Forms.
    /// </summary>
    public class EditorRenderer : ViewRenderer<Editor, EditText> { }

    public class ImageRenderer : ViewRenderer<Image, ImageView> { }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView> { }

    /// <summary>Loads the element's URL source into the native view and reports the finished navigation on the main loop.</summary>
    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            Load();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == WebView.SourceProperty.PropertyName)
                Load();
        }

        void Load()
        {
            if (!(Element.Source is UrlWebViewSource source)) return;
            // This stub never fetches the page and reports a successful new-page navigation right
            // after loading starts, unlike Xamarin.Forms, which reports the result once the page
            // has actually loaded.
            Control.LoadUrl(source.Url);
            var controller = (IWebViewController)Element;
            controller.CanGoBack = Control.CanGoBack();
            Device.BeginInvokeOnMainThread(() =>
                controller.SendNavigated(new WebNavigatedEventArgs(WebNavigationEvent.NewPage, source, source.Url, WebNavigationResult.Success)));
        }
    }

    public static class Extensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color) =>
            new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));

        public static float ToScaledPixel(this Font font) =>
            (float)(font.UseNamedSize ? Device.GetNamedSize(font.NamedSize, typeof(Label), false) : font.FontSize);
    }
}

namespace AndroidHUD
{
    public enum MaskType { None = 1, Clear = 2, Black = 3 }

    /// <summary>Stand-in for AndHUD: keeps the HUD that is shown, which the phone prints.</summary>
    public class AndHUD
    {
        public static AndHUD Shared { get; } = new AndHUD();

        /// <summary>The shown status text, or null when no HUD is shown.</summary>
        public string Status { get; private set; }

        public void Show(Context context, string status = null, int progress = -1, MaskType maskType = MaskType.Black)
        {
            Status = status ?? "";
            Phone.Log($"HUD: {Status} ({(progress < 0 ? "spinner" : progress + "%")}, mask {maskType})");
        }

        public void Dismiss(Context context = null)
        {
            if (Status != null) Phone.Log("HUD dismissed");
            Status = null;
        }
    }
}
