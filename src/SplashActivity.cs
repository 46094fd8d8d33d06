/*
 * Launcher activity that shows the splash layout with the installed version name, locks the
 * orientation by device type and, after a delay, opens MainActivity.
 */
using System;

using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Calritro.App.Core;

namespace Calritro.App.Android
{
    /// <summary>
    /// NoHistory keeps the splash off the back stack, so pressing back from MainActivity does not
    /// return here.
    /// </summary>
    [Activity(Label = "Calritro Wine", MainLauncher = true, NoHistory = true, Theme = "@style/Theme.Splash",
        ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.Keyboard | ConfigChanges.KeyboardHidden | ConfigChanges.ScreenSize)]
    public class SplashActivity : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.SplashLayout);

            PackageInfo info = PackageManager.GetPackageInfo(PackageName, 0);
            var versionNameText = FindViewById(Resource.Id.versionName) as TextView;
            if (versionNameText != null)
            {
                versionNameText.Text = info.VersionName;
            }

            // The isTablet boolean resource decides: tablets may rotate between both landscape
            // directions, while other devices stay portrait.
            if (Resources.GetBoolean(Resource.Boolean.isTablet))
            {
                RequestedOrientation = ScreenOrientation.SensorLandscape;
            }
            else
            {
                RequestedOrientation = ScreenOrientation.Portrait; 
            }

            // Not awaited: OnCreate returns at once and MainActivity starts about 2000 ms later.
            StartMainActivity(2000);
        }

        public async void StartMainActivity(int delay)
        {
            await Task.Delay(delay);
            var intent = new Intent(this, typeof(MainActivity));
            base.StartActivity(intent);
        }
    }
}
