/*
 * Android renderer for ExtendedImage that maps the element's BackgroundSelector and Selected
 * properties onto the native image view. Both are applied once when the element is attached. After
 * that, a property-change notification reapplies only the property that changed, and every other
 * property is passed to the base renderer.
 */
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms.Platform.Android;
using Calritro.App.Core;
using Xamarin.Forms;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Calritro.App.Core.ExtendedImage), typeof(Calritro.App.Android.ExtendedImageRenderer))]

namespace Calritro.App.Android
{
	public class ExtendedImageRenderer : ImageRenderer
	{
		public ExtendedImageRenderer ()
		{
		}
		protected override void OnElementChanged (ElementChangedEventArgs<Image> e)
		{
			base.OnElementChanged (e);

			var element = Element as ExtendedImage;
			// Returns early if the element is not an ExtendedImage or the native control has not
			// been created yet.
			if (element == null || Control == null)
				return;

			SetBackgroundSelector (element);
			SetSelected (element);

		}

		protected override void OnElementPropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			var element = Element as ExtendedImage;
			if (element == null || Control == null)
				return;

			// The two handled properties skip the base call, so the base renderer never processes
			// them.
			if (e.PropertyName == ExtendedImage.BackgroundSelectorProperty.PropertyName) {
				SetBackgroundSelector (element);
			} else if (e.PropertyName == ExtendedImage.SelectedProperty.PropertyName) {
				SetSelected (element);
			} else {
				base.OnElementPropertyChanged (sender, e);
			}
		}
		private void SetBackgroundSelector(ExtendedImage element)
		{
			var resName = element.BackgroundSelector;
			if (!string.IsNullOrWhiteSpace (resName)) {
				// The name is suffixed with "_selector" and looked up as a drawable in the app
				// package; for example, "star" resolves to the drawable "star_selector".
				var resId = Resources.GetIdentifier (resName + "_selector", "drawable", Xamarin.Forms.Forms.Context.PackageName);
				Control.SetBackgroundResource (resId);
			}
		}

		private void SetSelected(ExtendedImage element)
		{
			// The native view's selected state follows the element, which drives any
			// state-dependent background drawable.
			Control.Selected = element.Selected;
		}
	}
}
