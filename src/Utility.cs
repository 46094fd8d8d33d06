/*
 * Android implementation of the shared IUtitlity interface, plus two static helpers for system bar
 * heights. It reads device details such as the ID, SDK level, version name, and screen and page
 * sizes in device-independent units. It also starts other apps or activities through intents for
 * dialing, mail, sharing, opening links and playing video. Most launches catch and log failures,
 * and some report success as a bool. GetPageSize combines both static bar helpers to estimate the
 * area left for page content.
 */
using System;
using Android.OS;
using Android.Util;
using Xamarin.Forms;
using Calritro.App.Core;
using Android.Content.PM;
using Android.Content;
using Android.App;
using Android.Content.Res;
using Calritro.App.Core.Views;
using Xamarin.Forms.Platform.Android;
using Uri = Android.Net.Uri;
using System.Globalization;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.Utility))]

namespace Calritro.App.Android
{
    public class Utility : IUtitlity
    {
        public static int GetActionBarHeight(Context context)
        {
            // Calculate ActionBar height
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            var tv = new TypedValue();
            // The theme's actionBarSize attribute gives the height when it resolves. Otherwise 50
            // dp is assumed, e.g. 100 px at density 2.0.
            if (context.Theme.ResolveAttribute(global::Android.Resource.Attribute.ActionBarSize, tv, true))
                return TypedValue.ComplexToDimensionPixelSize(tv.Data, metrics);
            return (int)(50 * metrics.Density);

        }

        public static int GetStatusBarHeight(Context context)
        {
            var result = 0;
            // Looks up the platform's status_bar_height dimension by name. An id of 0 means it is
            // not defined, and 25 dp is used instead.
            var resourceId = context.Resources.GetIdentifier("status_bar_height", "dimen", "android");
            if (resourceId > 0)
            {
                result = context.Resources.GetDimensionPixelSize(resourceId);
            }
            else
            {
                //25 is status bar height
                result = (int)(25 * context.Resources.DisplayMetrics.Density);
            }

            return result;
        }

        public string GetDeviceId()
        {
            // Returns the Settings.Secure ANDROID_ID string for this device.
            return global::Android.Provider.Settings.Secure.GetString(Forms.Context.ContentResolver, global::Android.Provider.Settings.Secure.AndroidId);
        }

        public float  SystemVersion()
        {
            // The SDK level integer, e.g. 28, is returned as a float.
            return (int)global::Android.OS.Build.VERSION.SdkInt;
        }

        // Making a call
        public bool CallPhoneNo(string phoneNo)
        {   
            try
            {
                // Spaces are stripped before the tel: URI is built, so "12 34" becomes tel:1234.
                // ActionDial opens the dialer with the number filled in but does not place the
                // call. A null number throws inside the try and returns false.
                var uri = global::Android.Net.Uri.Parse("tel:" + phoneNo.Replace(" ", string.Empty));
                var intent = new Intent(Intent.ActionDial);
                intent.SetData(uri);
                Forms.Context.StartActivity(intent);
                return true;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.ToString());
            }
            return false;
        }

		public void SendMail(string to, Action action)
		{
			try {
				// Only the recipient is filled in, and the chooser lets the user pick a mail app.
				// Any failure is logged, not reported.
				var intent = new Intent(Intent.ActionSend);
				intent.SetType("text/html");
				intent.PutExtra(Intent.ExtraEmail, new string[]{to});
				Forms.Context.StartActivity(Intent.CreateChooser(intent, "Mail"));
			} catch (Exception e) {
				Console.WriteLine(e.ToString());
			} 
		}

        public Size GetScreenSize()
        {
            DisplayMetrics metrics = Forms.Context.Resources.DisplayMetrics;
            // Pixels divided by density give dp, e.g. 1080 px at density 3.0 is 360.
            return new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
        }

        public Size GetPageSize(bool landscape = false)
        {
            DisplayMetrics metrics = Forms.Context.Resources.DisplayMetrics;
            Size size = new Size(metrics.WidthPixels, metrics.HeightPixels);
            // Width and height are swapped only when landscape is requested and the metrics are
            // portrait-shaped; without the flag the metrics are used as reported.
            if (landscape && size.Height > size.Width)
            {
                size.Width = metrics.HeightPixels;
                size.Height = metrics.WidthPixels;
            }

            // Example: 1920 x 1080 after the swap at density 3.0, with a 72 px status bar and a
            // 168 px action bar. The height becomes 1080 - 72 - 168 - 150 = 690 px, giving 640 x
            // 230 dp. The 150 px is the further 50 dp subtracted below.
            size.Height -= GetStatusBarHeight(Forms.Context);
            size.Height -= GetActionBarHeight(Forms.Context);
            size.Height -= 50*metrics.Density;

            size.Width /= metrics.Density;
            size.Height /= metrics.Density;
            return size;
        }

        public string GetBuildVersion()
        {
            PackageInfo info = Forms.Context.PackageManager.GetPackageInfo(Forms.Context.PackageName, 0);
            return info.VersionName;
        }

        public void PlayVideo(string url)
        {
            if (string.IsNullOrWhiteSpace(url))
            {
                return;
            }
            // The URL is handed to YoutubeWebPlayerActivity as the "url" extra; blank input starts
            // nothing.
            var intent = new Intent(Forms.Context, typeof(YoutubeWebPlayerActivity));
            intent.PutExtra("url", url);
            Forms.Context.StartActivity(intent);
        }

        public bool ShareLink(string link,Rectangle bounds = default(Rectangle))
        {
            try {
                // Returns false only if starting the chooser throws; true means the chooser was
                // started, not that anything was shared.
                var intent = new Intent(Intent.ActionSend);
                intent.SetType("text/plain");
                intent.PutExtra(Intent.ExtraText, link);  
                Forms.Context.StartActivity(Intent.CreateChooser(intent, "Share"));
                return true;
            } catch (Exception e) {
                return false;
            } 
        }

        public string Normailize(string text)
        {
            // FormKD applies compatibility decomposition, e.g. "é" becomes "e" plus a combining
            // accent, and the ligature "ﬁ" becomes "fi".
            return text.Normalize(System.Text.NormalizationForm.FormKD);
        }

        public string ToTitleCase(string text)
        {
            // Null or empty input returns an empty string, never null.
            if (string.IsNullOrEmpty(text))
            {
                return String.Empty;
            } 

            // Casing follows the current culture, and words in all capitals are left as they are.
            // Afterwards every "'S" is lowered, so "Wine'S" becomes "Wine's".
            var name =  CultureInfo.CurrentCulture.TextInfo.ToTitleCase(text);
            name = name.Replace("'S","'s");

            return name;
        }

        public void OpenUrl(string url)
        {
            try {
                // Any URI that Android can open with ActionView is accepted; parse or launch
                // failures are only logged.
                Uri uri = Uri.Parse(url);
                var intent = new Intent(Intent.ActionView,uri);  
                Forms.Context.StartActivity(intent);
            } catch (Exception e) {
                Console.WriteLine(e.ToString());
            }
        }
    }
}
