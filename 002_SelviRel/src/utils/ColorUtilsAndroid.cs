/*
 * Supplies three fixed RGB colors (a primary blue, a dark red and a green), creating a new Color
 * value on each call.
 */
using Android.Graphics;

namespace SelviRel.utils
{
    public static class ColorUtilsAndroid
    {

        public static Android.Graphics.Color GetColorBluePrimary()
        {
            return Color.Rgb(2, 105, 226);
        }

        public static Android.Graphics.Color GetColorRedDark()
        {
            return Color.Rgb(201, 23, 42);
        }

        public static Color GetColorGreen()
        {
            return Color.Rgb(0, 177, 89);
        }

     
    }
}
