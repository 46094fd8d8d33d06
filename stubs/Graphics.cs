// Stand-in for Android's graphics and text types: colours, typefaces, paints, drawables and spans
// that keep what they are given.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content.Res;

namespace Android.Graphics
{
    public struct Color
    {
        public byte A, R, G, B;

        public Color(int r, int g, int b, int a)
        {
            R = (byte)r; G = (byte)g; B = (byte)b; A = (byte)a;
        }

        public int ToArgb() => A << 24 | R << 16 | G << 8 | B;
        public static implicit operator int(Color color) => color.ToArgb();

        /// <summary>#RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            // This stub reads only hex strings, and any other text fails with a FormatException,
            // whereas Android's parseColor also accepts colour names such as red.
            var argb = Convert.ToUInt32(colorString.TrimStart('#'), 16) | (colorString.Length == 7 ? 0xFF000000 : 0);
            return new Color((byte)(argb >> 16), (byte)(argb >> 8), (byte)argb, (byte)(argb >> 24));
        }

        public override string ToString() => "#" + ToArgb().ToString("X8");
    }

    public class Typeface
    {
        readonly string asset;

        Typeface(string asset) { this.asset = asset; }

        /// <summary>Loads a font file from the app's assets; a missing one throws.</summary>
        public static Typeface CreateFromAsset(AssetManager mgr, string path)
        {
            // This stub only checks that the asset opens and reads no font data.
            mgr.Open(path).Dispose();
            return new Typeface(path);
        }

        public override string ToString() => asset;
    }

    public class Paint
    {
        public Typeface Typeface { get; private set; }
        public float TextSize { get; set; }
        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;
    }

    public class Bitmap
    {
        public Bitmap(string file) { File = file; }
        public string File { get; }
    }

    public static class BitmapFactory
    {
        /// <summary>A drawable that is a PNG picture gives a bitmap; any other drawable gives null.</summary>
        public static Bitmap DecodeResource(Resources res, int id)
        {
            var file = res.GetFile("drawable", id);
            // Android also decodes other bitmap formats such as JPEG, but this stub returns null
            // for any drawable whose file does not end in .png.
            return Path.GetExtension(file) == ".png" ? new Bitmap(file) : null;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable { }

    public class GradientDrawable : Drawable
    {
        public enum Orientation { TopBottom }

        readonly Orientation orientation;
        int[] colors;

        public GradientDrawable(Orientation orientation, int[] colors)
        {
            this.orientation = orientation;
            this.colors = colors;
        }

        public Orientation GetOrientation() => orientation;
        public int[] GetColors() => colors;
        public void SetColors(int[] colors) => this.colors = colors;

        public override string ToString() => $"gradient {orientation} " + string.Join(" ", Array.ConvertAll(colors, c => "#" + c.ToString("X8")));
    }
}

namespace Android.Text
{
    using Android.Graphics;

    public enum SpanTypes { InclusiveExclusive = 17, ExclusiveExclusive = 33 }

    public class TextPaint : Paint { }

    public class SpannableString
    {
        readonly string text;

        public SpannableString(string text) { this.text = text; }

        public List<(object What, int Start, int End, SpanTypes Flags)> Spans { get; } = new List<(object, int, int, SpanTypes)>();

        public void SetSpan(object what, int start, int end, SpanTypes flags) => Spans.Add((what, start, end, flags));

        public override string ToString() => text;
    }
}

namespace Android.Text.Style
{
    using Android.Graphics;

    public abstract class MetricAffectingSpan
    {
        public abstract void UpdateDrawState(TextPaint tp);
        public abstract void UpdateMeasureState(TextPaint p);
    }

    public class ForegroundColorSpan
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color; }
        public int ForegroundColor { get; }
    }

    public class BackgroundColorSpan
    {
        public BackgroundColorSpan(Color color) { BackgroundColor = color; }
        public int BackgroundColor { get; }
    }
}
