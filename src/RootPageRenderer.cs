/*
 * Android renderer for RootPage that supplies the native scanner action. When the element is
 * attached, the page's ScannerClick callback is pointed at OnScanClicked. That method either warns
 * that the scan activity's app key is not set or starts ScanActivity for a result.
 */
using Xamarin.Forms.Platform.Android;
using Android.App;
using Xamarin.Forms;
using Android.Content;
using Calritro.App.Core.Views;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Calritro.App.Core.Views.RootPage), typeof(Calritro.App.Android.RootPageRenderer))]

namespace Calritro.App.Android
{
    public class RootPageRenderer : MasterDetailRenderer
    {
        protected override void OnElementChanged(VisualElement oldElement, VisualElement newElement)
        {
            base.OnElementChanged(oldElement, newElement);

            var rootPage = this.Element as RootPage;
            if (rootPage != null)
            {
                rootPage.ScannerClick = OnScanClicked;
            }
        }

        void OnScanClicked()
        {
            var activity = this.Context as Activity;
            // A key whose length is not exactly 43 characters is treated as not set. The user then
            // only gets a dialog whose OK button does nothing further.
            if (ScanActivity.appKey.Length != 43)
            {
                var dialog = new AlertDialog.Builder(activity)
                    .SetTitle("App key not set")
                    .SetMessage("Please set the app key in the ScanActivity class.")
                    .SetPositiveButton("OK", (sender, args) => {})
                    .Create();

                dialog.Show();
            }
            else
            {
                var intent = new Intent(activity, typeof(ScanActivity));
                // Started through the main activity, so that activity's OnActivityResult receives
                // the outcome under request code 1000.
                MainActivity.SharedInstance.StartActivityForResult(intent, 1000);
            }
        }
    }
}
