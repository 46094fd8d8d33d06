/*
 * Copies text to the Android system clipboard. Shared code reaches it as IClip through the
 * Xamarin.Forms dependency service, which the assembly attribute registers.
 */
using Xamarin.Forms;
using Calritro.App.Core;
using Calritro.App.Core.Interface;
using Xamarin.Forms.Platform.Android;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.Clipboard))]

namespace Calritro.App.Android
{
    public class Clipboard : IClip
    {
        public Clipboard()
        {
        }

        public void CopyText(string text)
        {
            var clipboard = (global::Android.Content.ClipboardManager)Forms.Context.GetSystemService(global::Android.Content.Context.ClipboardService);
            // The clip is plain text with a fixed label, and setting PrimaryClip replaces whatever
            // the clipboard held before.
            global::Android.Content.ClipData clip = global::Android.Content.ClipData.NewPlainText("Voucher Code", text);    
            clipboard.PrimaryClip = clip;            
        }
    }
}
