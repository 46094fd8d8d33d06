/*
 * Converts a Xamarin.Forms FormattedString into an Android SpannableString for a given TextView.
 * The first pass concatenates the text of the spans. The second pass walks the same spans to
 * attach foreground and background color spans. For spans that name a font family, it also
 * attaches a private metric-affecting span that applies a TypefaceManager typeface and a scaled
 * size.
 */
using System;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace Calritro.App.Android
{
	public static class FormattedStringExtensions
	{
		/// <summary>
		/// Applies the same paint changes both when text is measured and when it is drawn, so
		/// layout and rendering agree.
		/// </summary>
		private class TypefaceFontSpan :  global::Android.Text.Style.MetricAffectingSpan
		{
			public TypefaceFontSpan (string FontFamily, double FontSize, global::Android.Widget.TextView view){
				this.FontFamily = FontFamily;
				this.FontSize = FontSize;
				this.TextView = view;
			}
			public string FontFamily {get;private set;}
			public double FontSize{ get; private set;}
			public global::Android.Widget.TextView TextView{ get; private set;}

			public override void UpdateDrawState (global::Android.Text.TextPaint tp)
			{
				Apply(tp);
			}
			public override void UpdateMeasureState (global::Android.Text.TextPaint p)
			{
				Apply(p);
			}
			private void Apply (global::Android.Graphics.Paint paint)
			{
				var customTypeface = TypefaceManager.GetTypeface (FontFamily);
				if (customTypeface != null) {
					paint.SetTypeface(customTypeface);
				}
				// Sizes below 8 are raised to 8, then treated as sp and converted to pixels with
				// the view's display metrics. For example, FontSize 6 becomes 8 sp, which is 16 px
				// at a scaled density of 2.
				var minFontsize = 8;
				float desiredFontSize = (float)Math.Max(minFontsize, FontSize);
				paint.TextSize = global::Android.Util.TypedValue.ApplyDimension(global::Android.Util.ComplexUnitType.Sp, desiredFontSize, TextView.Resources.DisplayMetrics);

			}

		}
		public static global::Android.Text.SpannableString ToTypefaceAttributed(this FormattedString formattedString, Font defaultFont, Color defaultForegroundColor, global::Android.Widget.TextView view)
		{
			if (formattedString == null)
				return null;
			var sb = new StringBuilder ();
			// Spans with null text are skipped in both passes, so the offsets computed later line
			// up with the concatenated string.
			foreach (var span in formattedString.Spans) {
				if (span.Text != null)
					sb.Append (span.Text);
			}
			var spannable = new global::Android.Text.SpannableString (sb.ToString ());
			int start = 0;
			foreach (var span in formattedString.Spans) {
				if (span.Text != null) {
					// Offsets run consecutively over the concatenated text; spans "ab" and "cde"
					// get the ranges 0–2 and 2–5.
					var end = start + span.Text.Length;
					// Attribute for Color
					if (span.ForegroundColor != Color.Default) {
						spannable.SetSpan (new global::Android.Text.Style.ForegroundColorSpan (span.ForegroundColor.ToAndroid ()), start, end, global::Android.Text.SpanTypes.InclusiveExclusive);
					} else if (defaultForegroundColor != Color.Default) {
						// The caller's default color is used only when the span leaves its own
						// foreground color at Default.
						spannable.SetSpan (new global::Android.Text.Style.ForegroundColorSpan (defaultForegroundColor.ToAndroid ()), start, end, global::Android.Text.SpanTypes.InclusiveExclusive);
					}
					if (span.BackgroundColor != Color.Default) {
						spannable.SetSpan (new global::Android.Text.Style.BackgroundColorSpan (span.BackgroundColor.ToAndroid ()), start, end, global::Android.Text.SpanTypes.InclusiveExclusive);
					}

					// Attribute for Font
					if (!string.IsNullOrEmpty (span.FontFamily)) {
						// Font size is applied only through this span, so a span without a font
						// family keeps the TextView's own size.
						spannable.SetSpan (new TypefaceFontSpan (span.FontFamily,span.FontSize, view), start, end, global::Android.Text.SpanTypes.ExclusiveExclusive);
					}				
					start = end;
				}
			}
			return spannable;

		}

	}
}
