/*
 * Android renderer for FormWebView that gives the element a callback. When invoked, the callback
 * copies the native web view's current back-navigation ability into CanGoBackNew.
 */
using Calritro.App.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Calritro.App.Core.FormWebView), typeof(Calritro.App.Android.ExtendedWebViewRenderer))]

namespace Calritro.App.Android
{
	public class ExtendedWebViewRenderer : WebViewRenderer
	{
		public ExtendedWebViewRenderer ()
		{
		}
		protected override void OnElementChanged (ElementChangedEventArgs<WebView> e)
		{
			base.OnElementChanged (e);
			var element = Element as FormWebView;
			if (element != null) {
				// Control is read each time the callback runs, so the value reflects the history
				// at that moment.
				element.UpdateGoBackAction = () => {
					element.CanGoBackNew = Control.CanGoBack ();
				};
			}
		}
	}
}
