// Stand-in for Android's application framework: contexts, intents, resources, preferences and the
// system services, all answered by the Phone host from the app's own files and the phone's state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.Host;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public partial class Resource
    {
        public class Attribute
        {
            public const int ActionBarSize = 16843499;
        }
    }
}

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Assembly)]
    public class ResourceDesignerAttribute : System.Attribute
    {
        public ResourceDesignerAttribute(string fullName) { FullName = fullName; }
        public string FullName { get; }
        public bool IsApplication { get; set; }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string LayoutInflaterService = "layout_inflater", AlarmService = "alarm", NotificationService = "notification",
            ClipboardService = "clipboard", ConnectivityService = "connectivity";

        public Resources Resources => Phone.Resources;
        public Resources.Theme Theme { get; } = new Resources.Theme();
        public string PackageName => (string)Phone.Manifest.Attribute("package");
        public PackageManager PackageManager => new PackageManager();
        public AssetManager Assets => new AssetManager();
        public ContentResolver ContentResolver => new ContentResolver();
        public Context ApplicationContext => Phone.App;

        public string GetString(int resId) => Resources.GetString(resId);
        public object GetSystemService(string name) => name == LayoutInflaterService ? new LayoutInflater(this) : Phone.Services[name];
        public void StartActivity(Intent intent) => Phone.StartActivity(intent);

        /// <summary>
        /// Builds a new SharedPreferences on every call, so an instance obtained earlier misses
        /// later commits made through another instance, whereas Android hands back one cached
        /// object per name.
        /// </summary>
        public ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) =>
            new SharedPreferences(Path.Combine(Phone.Storage, "shared_prefs", name + ".xml"));
    }

    public class ContentResolver { }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which) { Which = which; }
        public int Which { get; }
    }

    public abstract class BroadcastReceiver
    {
        public abstract void OnReceive(Context context, Intent intent);
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class BroadcastReceiverAttribute : System.Attribute { }

    public class Intent
    {
        public const string ActionDial = "android.intent.action.DIAL", ActionSend = "android.intent.action.SEND",
            ActionView = "android.intent.action.VIEW", ActionChooser = "android.intent.action.CHOOSER",
            ExtraEmail = "android.intent.extra.EMAIL", ExtraText = "android.intent.extra.TEXT",
            ExtraIntent = "android.intent.extra.INTENT", ExtraTitle = "android.intent.extra.TITLE";

        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) : this(action) { Data = uri; }
        public Intent(Context context, System.Type type) { Component = type; }

        public System.Type Component { get; }
        public string Action { get; private set; }
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public Bundle Extras { get; internal set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Net.Uri data) { Data = data; return this; }
        public Intent SetType(string type) { Type = type; return this; }

        public Intent PutExtra(string name, object value)
        {
            (Extras ??= new Bundle())[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => Extras?.GetString(name);

        public static Intent CreateChooser(Intent target, string title) =>
            new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        /// <summary>Equal for Android's matching: action, data, type and target; extras are not compared.</summary>
        public bool FilterEquals(Intent other) =>
            Action == other.Action && Component == other.Component && Data?.ToString() == other.Data?.ToString() && Type == other.Type;

        public override string ToString() =>
            string.Join(" ", new object[] { Action, Component?.Name, Data, Type }.Where(p => p != null)) +
            (Extras == null ? "" : " {" + string.Join(", ", Extras.Select(e => $"{e.Key}={(e.Value is string[] a ? string.Join(";", a) : e.Value)}")) + "}");
    }

    public class ClipData
    {
        public string Label { get; private set; }
        public string MimeType { get; private set; }
        public string Text { get; private set; }

        public static ClipData NewPlainText(string label, string text) =>
            new ClipData { Label = label, MimeType = "text/plain", Text = text };
    }

    public class ClipboardManager
    {
        ClipData clip;

        public ClipData PrimaryClip
        {
            get => clip;
            set { clip = value; Phone.Log($"clipboard: {value.Label}: {value.Text}"); }
        }
    }

    public enum FileCreationMode { Private = 0 }

    public interface ISharedPreferences
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        string GetString(string key, string defValue);
        int GetInt(string key, int defValue);
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor Remove(string key);
        ISharedPreferencesEditor Clear();
        bool Commit();
    }

    /// <summary>Typed entries in an XML file of the phone's storage, read anew for each instance.</summary>
    class SharedPreferences : ISharedPreferences
    {
        readonly string path;
        readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public SharedPreferences(string path)
        {
            this.path = path;
            if (!File.Exists(path)) return;
            foreach (var entry in XElement.Load(path).Elements())
            {
                var value = (string)entry.Attribute("value");
                values[(string)entry.Attribute("name")] = entry.Name.LocalName switch
                {
                    "int" => int.Parse(value),
                    "boolean" => bool.Parse(value),
                    "float" => float.Parse(value, CultureInfo.InvariantCulture),
                    _ => value,
                };
            }
        }

        public IDictionary<string, object> All => new Dictionary<string, object>(values);
        public bool Contains(string key) => values.ContainsKey(key);
        public string GetString(string key, string defValue) => Get(key, defValue);
        public int GetInt(string key, int defValue) => Get(key, defValue);
        public bool GetBoolean(string key, bool defValue) => Get(key, defValue);
        public float GetFloat(string key, float defValue) => Get(key, defValue);
        public ISharedPreferencesEditor Edit() => new Editor(this);

        T Get<T>(string key, T defValue) => values.TryGetValue(key, out var value) ? (T)value : defValue;

        class Editor : ISharedPreferencesEditor
        {
            readonly SharedPreferences owner;
            readonly List<Action<Dictionary<string, object>>> changes = new List<Action<Dictionary<string, object>>>();
            bool clear;

            public Editor(SharedPreferences owner) { this.owner = owner; }

            public ISharedPreferencesEditor PutString(string key, string value) => value == null ? Remove(key) : Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor Remove(string key) => Change(v => v.Remove(key));
            public ISharedPreferencesEditor Clear() { clear = true; return this; }

            ISharedPreferencesEditor Put(string key, object value) => Change(v => v[key] = value);

            ISharedPreferencesEditor Change(Action<Dictionary<string, object>> change)
            {
                changes.Add(change);
                return this;
            }

            public bool Commit()
            {
                if (clear) owner.values.Clear();
                changes.ForEach(change => change(owner.values));
                Directory.CreateDirectory(Path.GetDirectoryName(owner.path));
                new XElement("map", owner.values.Select(e => new XElement(
                    e.Value is int ? "int" : e.Value is bool ? "boolean" : e.Value is float ? "float" : "string",
                    new XAttribute("name", e.Key), new XAttribute("value", Convert.ToString(e.Value, CultureInfo.InvariantCulture))))).Save(owner.path);
                return true;
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Portrait = 1, SensorLandscape = 6, FullSensor = 10 }

    [Flags]
    public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }

    public class PackageInfo
    {
        public string VersionName;
    }

    public class PackageManager
    {
        /// <summary>
        /// Ignores packageName and flags and returns this app's own versionName, whereas Android
        /// looks up the named package and throws NameNotFoundException for an unknown one.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            new PackageInfo { VersionName = (string)Phone.Manifest.Attribute(Phone.AndroidNs + "versionName") };
    }
}

namespace Android.Content.Res
{
    public class AssetManager
    {
        /// <summary>Opens a file under the app's Assets folder; a missing one throws.</summary>
        public Stream Open(string fileName) => File.OpenRead(Path.Combine(Phone.AppDir, "Assets", fileName));
    }

    /// <summary>
    /// Answers from the app's Resources folder beside the running program, choosing the qualified
    /// folders (values-sw600dp) that fit the phone, and ids from the app's Resource class.
    /// </summary>
    public class Resources
    {
        readonly Dictionary<(string Kind, string Name), int> ids = new Dictionary<(string, string), int>();
        readonly Dictionary<int, string> names = new Dictionary<int, string>();

        public Resources(System.Type appResource)
        {
            foreach (var (type, package) in new[] { (appResource, ""), (typeof(global::Android.Resource), "android:") })
                foreach (var kind in type.GetNestedTypes())
                    foreach (var field in kind.GetFields().Where(f => f.IsLiteral))
                    {
                        var id = (int)field.GetRawConstantValue();
                        ids[(package + Kind(kind.Name), field.Name)] = id;
                        names[id] = field.Name;
                    }
        }

        static string Kind(string nested) => nested switch { "Boolean" => "bool", "Dimension" => "dimen", "Attribute" => "attr", _ => nested.ToLowerInvariant() };

        public DisplayMetrics DisplayMetrics => Phone.Metrics;

        public string GetString(int id) => Value("string", id);
        public Android.Graphics.Color GetColor(int id) => Android.Graphics.Color.ParseColor(Value("color", id));
        public bool GetBoolean(int id) => bool.Parse(Value("bool", id));
        /// <summary>
        /// Reads only dp values and truncates, while Android accepts any dimension unit and rounds
        /// to the nearest pixel: 3dp at density 1.5 is 4.5 pixels, which gives 4 here and 5 on
        /// Android.
        /// </summary>
        public int GetDimensionPixelSize(int id) =>
            (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, float.Parse(Value("dimen", id).Replace("dp", "")), DisplayMetrics);
        public string GetResourceEntryName(int id) => names.TryGetValue(id, out var name) ? name : throw new NotFoundException("#" + id);

        /// <summary>
        /// Only "android" is told apart as defPackage, and names in package:type/name form are not
        /// split, whereas Android resolves both.
        /// </summary>
        public int GetIdentifier(string name, string defType, string defPackage) =>
            ids.TryGetValue(((defPackage == "android" ? "android:" : "") + defType, name), out var id) ? id : 0;

        /// <summary>The resource's file in the best fitting folder of its type, e.g. layout/TabLayout.axml.</summary>
        public string GetFile(string type, int id) =>
            Folders(type).SelectMany(d => Directory.GetFiles(d, GetResourceEntryName(id) + ".*")).LastOrDefault()
            ?? throw new NotFoundException(type + "/" + GetResourceEntryName(id));

        string Value(string kind, int id)
        {
            var name = GetResourceEntryName(id);
            return Folders("values").SelectMany(d => Directory.GetFiles(d, "*.xml"))
                .SelectMany(f => XElement.Load(f).Elements(kind)).LastOrDefault(e => (string)e.Attribute("name") == name)?.Value
                ?? throw new NotFoundException(kind + "/" + name);
        }

        static IEnumerable<string> Folders(string type)
        {
            var smallestWidth = Math.Min(Phone.Metrics.WidthPixels, Phone.Metrics.HeightPixels) / Phone.Metrics.Density;
            // Only folders whose qualifiers are all swNNNdp are kept, so values-land or values-fr
            // is never read, unlike Android. Example: at 1080×1920 and density 3, the smallest
            // width is 360, so values-sw600dp is dropped.
            return Directory.GetDirectories(Path.Combine(Phone.AppDir, "Resources")).Where(dir =>
            {
                var parts = Path.GetFileName(dir).Split('-');
                return parts[0] == type && parts.Skip(1).All(q => q.StartsWith("sw") && int.Parse(q[2..^2]) <= smallestWidth);
            }).OrderBy(dir => dir.Length);
        }

        public class NotFoundException : Exception
        {
            public NotFoundException(string name) : base("Resource not found: " + name) { }
        }

        public class Theme
        {
            /// <summary>The platform theme's action bar is 56 dp high; no other attribute is themed.</summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
            {
                if (resid != global::Android.Resource.Attribute.ActionBarSize) return false;
                outValue.Data = 56 << 8 | (int)ComplexUnitType.Dip;
                return true;
            }
        }
    }
}

namespace Android.App
{
    using Android.Content;

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : System.Attribute
    {
        public string Label, Theme;
        public bool MainLauncher, NoHistory;
        public ConfigChanges ConfigurationChanges;
        public ScreenOrientation ScreenOrientation;
    }

    public class Application : Context
    {
        public static Context Context => Phone.App;
    }

    public class Activity : Context
    {
        public Intent Intent { get; internal set; }
        public FrameLayout Content => content ??= new FrameLayout(this);
        public ScreenOrientation RequestedOrientation { get; set; } = ScreenOrientation.Unspecified;
        FrameLayout content;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }
        public virtual void OnDetachedFromWindow() { }

        internal void Create() => OnCreate(null);
        internal void Resume() => OnResume();
        internal void Pause() => OnPause();

        /// <summary>
        /// Both SetContentView overloads add to Content without removing what is already there,
        /// whereas Android's SetContentView replaces the content.
        /// </summary>
        public void SetContentView(int layoutResID) => new LayoutInflater(this).Inflate(layoutResID, Content);
        public void SetContentView(View view) => Content.AddView(view);
        public void AddContentView(View view, ViewGroup.LayoutParams layoutParams) => Content.AddView(view, layoutParams);
        public View FindViewById(int id) => Content.FindViewById(id);
        /// <summary>
        /// Ignores requestCode and starts the activity like StartActivity; no result ever comes
        /// back, unlike Android's OnActivityResult.
        /// </summary>
        public void StartActivityForResult(Intent intent, int requestCode) => Phone.StartActivity(intent);
    }

    public class AlertDialog
    {
        public string Title { get; private set; }
        public string Message { get; private set; }
        public string PositiveButton { get; private set; }
        EventHandler<DialogClickEventArgs> positive;

        public void Show()
        {
            Phone.Dialog = this;
            Phone.Log($"dialog: {Title}: {Message} [{PositiveButton}]");
        }

        /// <summary>The user presses the positive button: its handler runs and the dialog goes.</summary>
        public void ClickPositive()
        {
            Phone.Dialog = null;
            positive?.Invoke(this, new DialogClickEventArgs(-1));
        }

        public class Builder
        {
            readonly AlertDialog dialog = new AlertDialog();

            public Builder(Context context) { }

            public Builder SetTitle(string title) { dialog.Title = title; return this; }
            public Builder SetMessage(string message) { dialog.Message = message; return this; }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.PositiveButton = text;
                dialog.positive = handler;
                return this;
            }

            public AlertDialog Create() => dialog;
        }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728 }

    public class PendingIntent
    {
        readonly bool broadcast;
        readonly int requestCode;

        PendingIntent(bool broadcast, int requestCode, Intent intent)
        {
            this.broadcast = broadcast;
            this.requestCode = requestCode;
            Intent = intent;
        }

        public Intent Intent { get; }

        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(true, requestCode, intent, flags);
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => Get(false, requestCode, intent, flags);

        /// <summary>An equal PendingIntent (kind, request code, matching intent) is handed back; UpdateCurrent gives it the new extras.</summary>
        static PendingIntent Get(bool broadcast, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var same = Phone.PendingIntents.FirstOrDefault(p => p.broadcast == broadcast && p.requestCode == requestCode && p.Intent.FilterEquals(intent));
            if (same == null)
                Phone.PendingIntents.Add(same = new PendingIntent(broadcast, requestCode, intent));
            else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                same.Intent.Extras = intent.Extras;
            return same;
        }

        public void Send()
        {
            // Makes a fresh receiver and runs OnReceive at once on the calling thread, whereas
            // Android delivers broadcasts asynchronously.
            if (broadcast)
                ((BroadcastReceiver)Activator.CreateInstance(Intent.Component)).OnReceive(Phone.App, Intent);
            else
                Phone.StartActivity(Intent);
        }
    }

    public enum AlarmType { RtcWakeup = 0 }

    public class AlarmManager
    {
        public List<(long At, PendingIntent Operation)> Alarms { get; } = new List<(long, PendingIntent)>();

        /// <summary>An alarm for the same PendingIntent replaces the earlier one.</summary>
        public void Set(AlarmType type, long triggerAtMillis, PendingIntent operation)
        {
            // The alarm type is ignored, the time is kept exact, and the alarm fires only through
            // FireDue; Android from Kitkat may deliver a Set alarm late.
            Alarms.RemoveAll(a => a.Operation == operation);
            Alarms.Add((triggerAtMillis, operation));
            Phone.Log($"alarm set for {DateTimeOffset.FromUnixTimeMilliseconds(triggerAtMillis).ToLocalTime():HH:mm:ss}: {operation.Intent}");
        }

        internal void FireDue(long now)
        {
            foreach (var alarm in Alarms.Where(a => a.At <= now).ToList())
            {
                Alarms.Remove(alarm);
                alarm.Operation.Send();
            }
        }
    }

    public class Notification
    {
        public string ContentTitle { get; private set; }
        public string ContentText { get; private set; }
        public int SmallIcon { get; private set; }
        public Android.Graphics.Bitmap LargeIcon { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public bool AutoCancel { get; private set; }

        public class Builder
        {
            readonly Notification n = new Notification();

            public Builder(Context context) { }

            public Builder SetAutoCancel(bool autoCancel) { n.AutoCancel = autoCancel; return this; }
            public Builder SetContentIntent(PendingIntent intent) { n.ContentIntent = intent; return this; }
            public Builder SetContentTitle(string title) { n.ContentTitle = title; return this; }
            public Builder SetContentText(string text) { n.ContentText = text; return this; }
            public Builder SetSmallIcon(int icon) { n.SmallIcon = icon; return this; }
            public Builder SetLargeIcon(Android.Graphics.Bitmap icon) { n.LargeIcon = icon; return this; }
            public Notification Build() => n;
        }
    }

    public class NotificationManager
    {
        public Dictionary<int, Notification> Posted { get; } = new Dictionary<int, Notification>();

        public void Notify(int id, Notification notification)
        {
            Posted[id] = notification;
            Phone.Log($"notification: {notification.ContentTitle}: {notification.ContentText}");
        }
    }
}

namespace Android.OS
{
    public class Bundle : Dictionary<string, object>
    {
        public string GetString(string key) => TryGetValue(key, out var value) ? value as string : null;
    }

    public enum BuildVersionCodes { Kitkat = 19, M = 23 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Settable here and zero until set, whereas on Android it is read-only and reports the
            /// device's API level.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; }
        }
    }

    public static class Environment
    {
        public static Java.IO.File ExternalStorageDirectory => new Java.IO.File(Path.Combine(Phone.Storage, "sdcard"));
    }
}

namespace Android.Net
{
    public class Uri
    {
        readonly string uri;

        Uri(string uri) { this.uri = uri ?? throw new ArgumentNullException(nameof(uri)); }

        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => uri;
    }

    public class NetworkInfo
    {
        public NetworkInfo(bool connected) { IsConnected = connected; }
        public bool IsConnected { get; }
    }

    public class ConnectivityManager
    {
        public NetworkInfo ActiveNetworkInfo => Phone.Network;
    }
}

namespace Android.Provider
{
    public static class Settings
    {
        public static class Secure
        {
            public const string AndroidId = "android_id";

            /// <summary>
            /// Only AndroidId is answered and every other name gives null, while Android returns
            /// the stored value of any secure setting.
            /// </summary>
            public static string GetString(Content.ContentResolver resolver, string name) => name == AndroidId ? Phone.AndroidId : null;
        }
    }
}

namespace Java.IO
{
    public class File
    {
        public File(string path) { Path = path; }
        public string Path { get; }
    }
}

namespace Java.Lang
{
    public static class JavaSystem
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    }
}

namespace Java.Util
{
    public class Locale
    {
        readonly string language, country;
        string script = "";

        /// <summary>
        /// Keeps the case as given, whereas Java lowercases the language and uppercases the
        /// country.
        /// </summary>
        public Locale(string language, string country) { this.language = language; this.country = country; }

        /// <summary>A tag of language, then an optional four-letter script, then an optional region.</summary>
        public static Locale ForLanguageTag(string tag)
        {
            // Parts after the region, such as a variant, are dropped: de-DE-1996 gives de_DE here,
            // while Java keeps the variant.
            var parts = tag.Split('-').ToList();
            var script = parts.Count > 1 && parts[1].Length == 4 ? parts[1] : "";
            if (script != "") parts.RemoveAt(1);
            return new Locale(parts[0], parts.Count > 1 ? parts[1] : "") { script = script };
        }

        /// <summary>
        /// Starts as null until set, whereas Java's default locale is never null.
        /// </summary>
        public static Locale Default { get; set; }
        public override string ToString() => language + (country + script == "" ? "" : "_" + country) + (script == "" ? "" : "_#" + script);
        public string ToLanguageTag() => string.Join("-", new[] { language, script, country }.Where(part => part != ""));
    }
}
