using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Forms.Platform.Android;

namespace Calritro.App.Android
{
    /// <summary>
    /// Hosts the Forms application above the native tab bar; an overlay over the bar is shown
    /// while a popup page is open.
    /// </summary>
    [Activity(Label = "Calritro Wine", Theme = "@android:style/Theme.Holo.Light",
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MainActivity : FormsApplicationActivity
    {
        View mOverlay;

        public static MainActivity SharedInstance { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            mOverlay = new View(this) { Visibility = ViewStates.Invisible };
            SharedInstance = this;

            Xamarin.Forms.Forms.Init(this, bundle);
            LoadApplication(new Core.App());

            var tabBar = new FrameLayout(this);
            tabBar.AddView(new MWTabHost(this));
            tabBar.AddView(mOverlay);
            AddContentView(tabBar, new FrameLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent,
                (int)(50 * Resources.DisplayMetrics.Density), GravityFlags.Bottom));

            // A tapped local notification starts this activity with its extras: show the products.
            if (Intent.GetStringExtra(LocalNotification.EXTRA_PARAMS) != null)
            {
                MWTabHost.SharedInstance.SelectedIndex = 1;
            }
        }

        public void SetOverlayOnTabBar(ViewStates state)
        {
            mOverlay.Visibility = state;
        }
    }
}
