/*
 * Android renderer for ExtendedStackLayout that paints a vertical gradient background from
 * TopColor to BottomColor. OnElementChanged creates the GradientDrawable once and installs it as
 * the view background. Later changes to either color property update that same drawable's colors
 * in place through UpdateColor rather than building a new background.
 */
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;
using Android.Graphics;
using Android.Graphics.Drawables;
using Calritro.App.Core;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Calritro.App.Core.ExtendedStackLayout), typeof(Calritro.App.Android.ExtendedStackLayoutRenderer))]

namespace Calritro.App.Android
{
    public class ExtendedStackLayoutRenderer : VisualElementRenderer<StackLayout>
    {
        /// <summary>
        /// Created on the first OnElementChanged that has an ExtendedStackLayout and reused after
        /// that; UpdateColor relies on it already existing.
        /// </summary>
        GradientDrawable gradientDrawable = null;
        public ExtendedStackLayoutRenderer()
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<StackLayout> e)
        {
            base.OnElementChanged(e);

            var extendedStackLayout = this.Element as ExtendedStackLayout;

            if (extendedStackLayout == null)
            {
                return;
            }

            // The null check stops a second OnElementChanged, for example when the element is
            // replaced, from replacing the background; the drawable keeps its colors until a color
            // property changes.
            if (gradientDrawable == null)
            {
                gradientDrawable = new GradientDrawable
                    (GradientDrawable.Orientation.TopBottom,
                     new int[] {
                        extendedStackLayout.TopColor.ToAndroid(), 
                        extendedStackLayout.BottomColor.ToAndroid() });
                this.SetBackgroundDrawable(gradientDrawable);
            }
        }

        private void UpdateColor(ExtendedStackLayout element)
        {
            // Order matters here: with TopBottom orientation the first color is drawn at the top
            // and the second at the bottom.
            gradientDrawable.SetColors(new int[] {
                        element.TopColor.ToAndroid(), 
                        element.BottomColor.ToAndroid() });
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first for every property, the two color properties included.
            base.OnElementPropertyChanged(sender, e);
            var extendedStackLayout = (ExtendedStackLayout)this.Element;

            if (extendedStackLayout == null)
            {
                return;
            }

            if (e.PropertyName == ExtendedStackLayout.TopColorProperty.PropertyName
                || e.PropertyName == ExtendedStackLayout.BottomColorProperty.PropertyName)
            {
                UpdateColor(extendedStackLayout);
            }
        }
    }
}
