using System.Linq;
using Calritro.App.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Graphics.Drawables;
using Android.Graphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Calritro.App.Core.PopupPage), typeof(Calritro.App.Android.PopupPageRenderer))]

namespace Calritro.App.Android
{
    public class PopupPageRenderer : PageRenderer
    {
        /// <summary>
        /// The tab bar overlay is shown while a popup page is alive and hidden on detach. The
        /// finalizer repeats the hide on the main thread, unless another popup page is shown.
        /// </summary>
        public PopupPageRenderer()
        {
            MainActivity.SharedInstance.SetOverlayOnTabBar(ViewStates.Visible);
        }

        ~PopupPageRenderer()
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                if (!Application.Current.MainPage.Navigation.ModalStack.OfType<PopupPage>().Any())
                    MainActivity.SharedInstance.SetOverlayOnTabBar(ViewStates.Invisible);
            });
        }

        protected override void OnDetachedFromWindow()
        {
            base.OnDetachedFromWindow();
            MainActivity.SharedInstance.SetOverlayOnTabBar(ViewStates.Invisible);
        }
    }
}
