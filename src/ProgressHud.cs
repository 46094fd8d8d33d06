/*
 * Shows and dismisses a single modal progress indicator through AndroidHUD's shared instance,
 * using the current Xamarin.Forms context. It is registered as the IHud dependency.
 */
using Calritro.App.Core.Interface;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using AndroidHUD;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.ProgressHud))]

namespace Calritro.App.Android
{
    public class ProgressHud : IHud
    {
        public void showHud(string title)
        {
            var context = Forms.Context;
            AndHUD.Shared.Show(context,title,-1,MaskType.Clear);
        }

        public void  hideHud()
        {
            AndHUD.Shared.Dismiss(null);
        }
    }
}
