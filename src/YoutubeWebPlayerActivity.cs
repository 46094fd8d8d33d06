/*
 * Full-screen, no-history activity that plays the page named by the "url" intent extra in a
 * WebView created in code. The WebView is added to the layout's RelativeLayout on create, paused
 * and resumed with the activity, and torn down when the window detaches. Orientation, screen size
 * and keyboard changes are declared as handled, so rotating does not recreate the activity or
 * reload the page.
 */
using Android.App;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Content.PM;
using Android.Webkit;
using Android.Content;

namespace Calritro.App.Android
{
	[Activity (Label = "Calritro Wine", ScreenOrientation = ScreenOrientation.FullSensor , Theme = "@android:style/Theme.NoTitleBar.Fullscreen",
		NoHistory = true, ConfigurationChanges = (global::Android.Content.PM.ConfigChanges.Orientation |
			global::Android.Content.PM.ConfigChanges.ScreenSize |
			global::Android.Content.PM.ConfigChanges.Keyboard |
			global::Android.Content.PM.ConfigChanges.KeyboardHidden))]

	public class YoutubeWebPlayerActivity : Activity
	{
		WebView mWebView;
		RelativeLayout mRootView;

		protected override void OnCreate (Bundle bundle)
		{
			base.OnCreate (bundle);
			SetContentView (Resource.Layout.custom_video_player_layout);

			mRootView = this.FindViewById (Resource.Id.rel_layout) as RelativeLayout;
			// Built from MainActivity.SharedInstance's application context, so that instance must
			// already exist.
			mWebView = new WebView (MainActivity.SharedInstance.ApplicationContext);

			mWebView.LayoutParameters = new ViewGroup.LayoutParams (
				ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);

			mWebView.Settings.JavaScriptEnabled = true;
			mWebView.SetWebChromeClient (new MyWebChromeClient());

			mRootView.AddView (mWebView);
			var url = Intent.GetStringExtra ("url");
			mWebView.LoadUrl(url);

		}
		protected override void OnResume ()
		{
			base.OnResume ();
			if (mWebView != null) {
				mWebView.OnResume ();
			}
		}

		protected override void OnPause ()
		{
			if (mWebView != null) {
				mWebView.OnPause ();
			}
			base.OnPause ();
		}
		public override void OnDetachedFromWindow ()
		{
			base.OnDetachedFromWindow ();
			removeFromSuperview ();
		}

		private void removeFromSuperview () {
			if (mWebView != null) {
				mRootView.RemoveView (mWebView);
				// Loading a blank page before Destroy stops the current page and its playback.
				mWebView.LoadUrl ("about:blank");
				mWebView.Destroy ();
				// Clearing the field turns later calls here, and in OnResume and OnPause, into
				// no-ops.
				mWebView = null;
			}
		}

		private class MyWebChromeClient :WebChromeClient
		{
			public MyWebChromeClient ()
			{
			}
			/// <summary>
			/// Any request for a custom full-screen view is declined at once by reporting it
			/// hidden, so video stays inside the WebView.
			/// </summary>
			public override void OnShowCustomView (global::Android.Views.View view, ICustomViewCallback callback)
			{
				callback.OnCustomViewHidden ();
			}
			public override void OnHideCustomView ()
			{

			}
		}
	}
}
