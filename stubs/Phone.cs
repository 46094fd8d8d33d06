// Stand-in for the phone: the device's state (display, API level, locale, network, storage,
// services), the host that starts and finishes activities, its main-thread loop, and the text it
// prints of each event and of the front screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidHUD;
using Java.Util;

namespace Android.Host
{
    public static class Phone
    {
        public static readonly XNamespace AndroidNs = "http://schemas.android.com/apk/res/android";
        public static readonly string AppDir = AppContext.BaseDirectory;
        public static DisplayMetrics Metrics;
        public static NetworkInfo Network;
        public static string Storage { get; private set; }
        public static Assembly AppAssembly { get; private set; }
        public static Application App { get; private set; }
        public static Resources Resources { get; private set; }
        public static XElement Manifest { get; private set; }
        public static Dictionary<string, object> Services { get; private set; }
        public static List<Activity> Activities { get; } = new List<Activity>();
        public static Activity Front => Activities.LastOrDefault();
        public static List<Intent> HandedOff { get; } = new List<Intent>();
        public static AlertDialog Dialog { get; internal set; }
        internal static List<PendingIntent> PendingIntents { get; } = new List<PendingIntent>();
        static Loop loop;

        /// <summary>
        /// A fresh phone with the app installed: a 1080x1920 px display at density 3, API 23,
        /// locale en_US, a connected network, and its storage in the given folder.
        /// </summary>
        public static void Boot(Assembly app, string storage = null)
        {
            AppAssembly = app;
            Storage = storage ?? Path.Combine(Path.GetTempPath(), "calritro-phone");
            Directory.CreateDirectory(Path.Combine(Storage, "sdcard"));
            Metrics = new DisplayMetrics { WidthPixels = 1080, HeightPixels = 1920, Density = 3, ScaledDensity = 3 };
            Build.VERSION.SdkInt = BuildVersionCodes.M;
            Locale.Default = new Locale("en", "US");
            Network = new NetworkInfo(true);
            Activities.Clear();
            HandedOff.Clear();
            PendingIntents.Clear();
            Dialog = null;
            AndHUD.Shared.Dismiss();
            Services = new Dictionary<string, object>
            {
                [Context.AlarmService] = new AlarmManager(),
                [Context.NotificationService] = new NotificationManager(),
                [Context.ClipboardService] = new ClipboardManager(),
                [Context.ConnectivityService] = new ConnectivityManager(),
            };
            Manifest = XElement.Load(Path.Combine(AppDir, "Properties", "AndroidManifest.xml"));
            Resources = new Resources(app.GetType(app.GetCustomAttribute<ResourceDesignerAttribute>().FullName));
            App = new Application();
            loop = new Loop();
            SynchronizationContext.SetSynchronizationContext(loop);
        }

        /// <summary>The stable id of this phone, kept in its storage.</summary>
        public static string AndroidId
        {
            get
            {
                var file = Path.Combine(Storage, "android_id");
                if (!File.Exists(file)) File.WriteAllText(file, Guid.NewGuid().ToString("N").Substring(0, 16));
                return File.ReadAllText(file);
            }
        }

        public static bool IsMainThread => Thread.CurrentThread == loop.Thread;

        public static void Log(string line) => Console.WriteLine("[phone] " + line);

        /// <summary>The launcher: starts the app's MainLauncher activity.</summary>
        public static void Launch() =>
            StartActivity(new Intent(App, AppAssembly.GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)));

        /// <summary>
        /// An explicit intent starts its activity over the front one, which is paused, and finished
        /// when it has NoHistory; any other intent is handed to another app.
        /// </summary>
        public static void StartActivity(Intent intent)
        {
            if (intent.Component == null)
            {
                HandedOff.Add(intent);
                Log("handed to another app: " + intent);
                return;
            }

            var previous = Front;
            previous?.Pause();
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            Activities.Add(activity);
            Log("activity started: " + intent);
            activity.Create();
            activity.Resume();
            if (previous?.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                Destroy(previous);
        }

        public static void Finish(Activity activity)
        {
            var front = activity == Front;
            if (front) activity.Pause();
            Destroy(activity);
            if (front) Front?.Resume();
        }

        static void Destroy(Activity activity)
        {
            Activities.Remove(activity);
            activity.Content.Detach();
            activity.OnDetachedFromWindow();
            Log("activity finished: " + activity.GetType().Name);
        }

        /// <summary>The back key: closes the dialog, else finishes the front activity.</summary>
        public static void Back()
        {
            if (Dialog != null) Dialog = null;
            else if (Front != null) Finish(Front);
        }

        /// <summary>Taps the topmost shown text (or dialog button) equal to text, reaching the clickable view that holds it.</summary>
        public static bool Tap(string text)
        {
            if (Dialog != null)
            {
                if (Dialog.PositiveButton != text) return false;
                Dialog.ClickPositive();
                return true;
            }

            var target = Front?.Content.Tree().OfType<TextView>().Where(v => v.Text == text)
                .Select(v => Ancestors(v).FirstOrDefault(a => a.Clickable)).LastOrDefault(v => v != null);
            return target != null && target.PerformClick();
        }

        static IEnumerable<View> Ancestors(View view)
        {
            for (; view != null; view = view.Parent) yield return view;
        }

        public static void TapNotification(Notification notification)
        {
            var posted = ((NotificationManager)Services[Context.NotificationService]).Posted;
            if (notification.AutoCancel)
                foreach (var id in posted.Where(p => p.Value == notification).Select(p => p.Key).ToList()) posted.Remove(id);
            notification.ContentIntent.Send();
        }

        /// <summary>One device action as the example takes it: tap TEXT, back, or notification (taps the newest).</summary>
        public static void Perform(string action)
        {
            var notifications = ((NotificationManager)Services[Context.NotificationService]).Posted.Values;
            if (action.StartsWith("tap ")) { if (!Tap(action.Substring(4))) Log("nothing to tap: " + action.Substring(4)); }
            else if (action == "back") Back();
            else if (action == "notification" && notifications.Count > 0) TapNotification(notifications.Last());
            else Log("actions: tap TEXT, back, notification");
        }

        /// <summary>The front activity's view tree, the dialog and the HUD, as text.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            void Print(View view, int depth)
            {
                text.Append(' ', depth * 2).AppendLine(view.ToString());
                if (view is ViewGroup group)
                    for (var i = 0; i < group.ChildCount; i++) Print(group.GetChildAt(i), depth + 1);
            }

            if (Front != null)
            {
                text.AppendLine($"{Front.GetType().Name} ({Front.RequestedOrientation})");
                Print(Front.Content, 1);
            }
            if (Dialog != null) text.AppendLine($"dialog: {Dialog.Title}: {Dialog.Message} [{Dialog.PositiveButton}]");
            if (AndHUD.Shared.Status != null) text.AppendLine("HUD: " + AndHUD.Shared.Status);
            return text.ToString();
        }

        public static void Post(Action action) => loop.Post(_ => action(), null);

        /// <summary>Runs the main thread's queue and fires due alarms for a time, or until done() holds.</summary>
        public static void Run(int milliseconds, Func<bool> done = null)
        {
            var end = DateTime.UtcNow.AddMilliseconds(milliseconds);
            while (DateTime.UtcNow < end && done?.Invoke() != true)
            {
                ((AlarmManager)Services[Context.AlarmService]).FireDue(Java.Lang.JavaSystem.CurrentTimeMillis());
                if (loop.Queue.TryTake(out var work, 10)) work();
            }
        }

        class Loop : SynchronizationContext
        {
            public readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
            public readonly Thread Thread = Thread.CurrentThread;

            public override void Post(SendOrPostCallback d, object state) => Queue.Add(() => d(state));
        }
    }
}
