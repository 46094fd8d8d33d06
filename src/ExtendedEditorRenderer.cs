/*
 * Android renderer for ExtendedEditor that gives the native edit text a drawable background and
 * applies the element's Font. OnElementChanged styles the control once both an element and a
 * control exist. OnElementPropertyChanged reapplies the font only when the Font property changes.
 * Typefaces come from TypefaceManager's cache, and the last family is kept in fields so that
 * repeated changes with the same family skip the lookup.
 */
using Calritro.App.Core;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using System.ComponentModel;
using Android.Graphics;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Calritro.App.Core.ExtendedEditor), typeof(Calritro.App.Android.ExtendedEditorRenderer))]

namespace Calritro.App.Android
{
    public class ExtendedEditorRenderer : EditorRenderer
    {
        public ExtendedEditorRenderer()
        {
        }

        /// <summary>
        /// Typeface last returned by TypefaceManager for mFontFamily. It stays null when the asset
        /// could not be loaded, and then the control keeps its current typeface.
        /// </summary>
        Typeface mTypeFace;
        string mFontFamily;
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Editor> e)
        {
            base.OnElementChanged(e);

            var extendedEditor = (ExtendedEditor)this.Element;
            // Element is null while the renderer is detached, and Control may not be created yet;
            // styling either would throw.
            if (extendedEditor == null || this.Control == null)
            {
                return;
            }

            this.Control.SetBackgroundResource(Resource.Drawable.edit_text_view_background);
            SetFont(extendedEditor);
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var extendedEditor = (ExtendedEditor)this.Element;
            if (extendedEditor == null || this.Control == null)
            {
                return;
            }

            // Font changes are handled here and not forwarded to the base renderer; every other
            // property goes to the base.
            if (e.PropertyName == ExtendedEditor.FontProperty.PropertyName)
            {
                SetFont(extendedEditor);
            }
            else
            {
                base.OnElementPropertyChanged(sender, e);
            }
        }

        /// <summary>
        /// The default font leaves the native settings unchanged. The typeface is reloaded only when
        /// the family changes; the text size is set each time.
        /// </summary>
        private void SetFont(ExtendedEditor element)
        {
            Font font = element.Font;
            if (font == Font.Default)
            {
                return;
            }

            if (mFontFamily != font.FontFamily)
            {
                mFontFamily = font.FontFamily;
                mTypeFace = TypefaceManager.GetTypeface(mFontFamily);
            }
            // Scaled-pixel units make the size follow the system font-scale setting.
            this.Control.SetTextSize(global::Android.Util.ComplexUnitType.Sp, font.ToScaledPixel());

            if (mTypeFace != null)
            {
                this.Control.Typeface = mTypeFace;
            }
        }
    }
}
