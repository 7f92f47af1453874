// Stands in for Mono.Android: Android.Graphics and Android.Graphics.Drawables (colours, bitmaps, drawables).
using System;
using System.Globalization;

namespace Android.Graphics
{
    public struct Color : IEquatable<Color>
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public static Color Black { get { return new Color(unchecked((int)0xFF000000)); } }
        public static Color White { get { return new Color(unchecked((int)0xFFFFFFFF)); } }
        public static Color Gray { get { return new Color(unchecked((int)0xFF888888)); } }
        public static Color Transparent { get { return new Color(0); } }

        public static Color Rgb(int red, int green, int blue)
        {
            return new Color(unchecked((int)0xFF000000) | (red & 0xFF) << 16 | (green & 0xFF) << 8 | (blue & 0xFF));
        }

        /// <summary>"#RRGGBB" or "#AARRGGBB", as Android parses them.</summary>
        public static Color ParseColor(string colorString)
        {
            // Colour names such as "red" or "gray" throw here, while Android's parseColor also
            // accepts a fixed set of such names.
            if (colorString == null || colorString.Length < 7 || colorString[0] != '#')
                throw new ArgumentException("Unknown color");
            long value = long.Parse(colorString.Substring(1), NumberStyles.HexNumber);
            if (colorString.Length == 7) value |= 0xFF000000;
            else if (colorString.Length != 9) throw new ArgumentException("Unknown color");
            return new Color(unchecked((int)value));
        }

        internal int ToArgb() { return argb; }

        public bool Equals(Color other) { return argb == other.argb; }
        public override bool Equals(object obj) { return obj is Color c && Equals(c); }
        public override int GetHashCode() { return argb; }
        public static bool operator ==(Color left, Color right) { return left.argb == right.argb; }
        public static bool operator !=(Color left, Color right) { return left.argb != right.argb; }
        public override string ToString() { return "#" + argb.ToString("X8"); }
    }

    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap() { }
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// The bytes are never read, and every call returns an empty Bitmap; Android returns null
        /// for data it cannot decode.
        /// </summary>
        public static Bitmap DecodeByteArray(byte[] data, int offset, int length) { return new Bitmap(); }
    }

    public sealed class Typeface : Java.Lang.Object
    {
        public static Typeface DefaultBold { get; } = new Typeface();
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1 }
}

namespace Android.Graphics.Drawables
{
    /// <summary>A drawable is known here only by its resource name (the art is not drawn).</summary>
    public class Drawable : Java.Lang.Object
    {
        public Drawable() { }
        internal Drawable(string name) { Name = name; }
        internal string Name { get; }
    }

    public sealed class ColorDrawable : Drawable
    {
        internal ColorDrawable(Color color) : base(color.ToString()) { Color = color; }
        public Color Color { get; }
    }
}
