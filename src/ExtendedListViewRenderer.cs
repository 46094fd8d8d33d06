/*
 * Android renderer for ExtendedListView that shows or hides the row dividers of the native list
 * according to IsSeparatorLineVisibile. The setting is applied when the element is attached and
 * again whenever that property changes; other property changes go to the base renderer.
 */
using Calritro.App.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Calritro.App.Core.ExtendedListView), typeof(Calritro.App.Android.ExtendedListViewRenderer))]

namespace Calritro.App.Android
{
    public class ExtendedListViewRenderer : ListViewRenderer
    {
        protected override void OnElementChanged(ElementChangedEventArgs<ListView> e)
        {
            base.OnElementChanged(e);
            var extendedListView = (ExtendedListView)this.Element;

            // Without an element or a created native list there is nothing to configure yet.
            if (extendedListView == null || this.Control == null)
            {
                return;
            }

            SetSeparatorVisibility(extendedListView);

        }
        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var extendedListView = this.Element as ExtendedListView;

            if (extendedListView == null)
            {
                return;
            }

            if (e.PropertyName == ExtendedListView.IsSeparatorLineVisibileProperty.PropertyName)
            {
                SetSeparatorVisibility(extendedListView);
            }
            else
            {
                base.OnElementPropertyChanged(sender, e);
            }
        }

        private void SetSeparatorVisibility(ExtendedListView element)
        {
            if (element.IsSeparatorLineVisibile)
            {
                // Showing only sets a 1-pixel height and leaves the Divider drawable as it is.
                Control.DividerHeight = 1;
            }
            else
            {
                // Hiding clears the drawable and sets the height to 0, so no gap is left between
                // rows.
                Control.Divider = null;
                Control.DividerHeight = 0;
            }
        }

    }
}
