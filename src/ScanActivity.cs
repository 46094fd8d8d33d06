using Android.App;

namespace Calritro.App.Android
{
    /// <summary>
    /// The barcode scanner. It needs the scanner licence's 43-character app key; none is set here,
    /// so RootPageRenderer shows "App key not set" instead of starting it.
    /// </summary>
    [Activity(Label = "Scanner")]
    public class ScanActivity : Activity
    {
        public static string appKey = "";
    }
}
