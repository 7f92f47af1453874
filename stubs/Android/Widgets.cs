// Stands in for Mono.Android: Android.Widget views (text, buttons, images, layouts), Toast, RemoteViews and
// Android.Text's TextChangedEventArgs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Host;
using Android.Text;
using Android.Util;
using Android.Views;

namespace Android.Text
{
    /// <summary>
    /// Imitates Android widgets, toasts and home-screen RemoteViews as plain objects that keep
    /// text, checked state and image names for the screen to show.
    /// </summary>
    public sealed class TextChangedEventArgs : EventArgs
    {
        internal TextChangedEventArgs(string text) { Text = text; }
        public IEnumerable<char> Text { get; }
    }
}

namespace Android.Widget
{
    public enum Orientation { Horizontal = 0, Vertical = 1 }

    public enum LayoutRules { CenterInParent = 13, AlignParentEnd = 21 }

    public enum ToastLength { Short = 0, Long = 1 }

    public class TextView : View
    {
        string text = "";

        public TextView(Context context) : base(context) { }

        public string Text
        {
            get { return text; }
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text));
            }
        }

        internal string Hint { get; set; }
        public float TextSize { get; set; }
        public GravityFlags Gravity { get; set; }
        public Typeface Typeface { get; set; }

        public event EventHandler<TextChangedEventArgs> TextChanged;

        /// <summary>
        /// This stub ignores text colors.
        /// </summary>
        public void SetTextColor(Color color) { }
        public void SetTextColor(ColorStateList colors) { }
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; }
        public void SetTextSize(ComplexUnitType unit, float size) { TextSize = size; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        bool isChecked;

        public CompoundButton(Context context) : base(context) { }

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
            }
        }

        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        /// <summary>What a tap does: flips the state (a radio button only turns on).</summary>
        internal virtual void Toggle() { Checked = !Checked; }

        public sealed class CheckedChangeEventArgs : EventArgs
        {
            internal CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton
    {
        public CheckBox(Context context) : base(context) { }
    }

    public class Switch : CompoundButton
    {
        public Switch(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }

        /// <summary>
        /// Here the siblings turn off only on a tap. Setting Checked directly leaves them on,
        /// whereas a real RadioGroup unchecks them in both cases.
        /// </summary>
        internal override void Toggle()
        {
            if (Checked) return;
            Checked = true;
            // Inside a RadioGroup the other buttons turn off.
            if (Parent != null && Parent.ElementName == "RadioGroup")
                foreach (var sibling in Parent.Children)
                    if (sibling != this && sibling is RadioButton r) r.Checked = false;
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }

        public void SetImageResource(int resId) { ImageName = ResourceTable.NameOf(resId); }
        public void SetImageBitmap(Bitmap bm) { ImageName = "bitmap"; }
        public void SetImageURI(Android.Net.Uri uri) { ImageName = uri?.ToString(); }
        public void SetImageDrawable(Drawable drawable) { ImageName = drawable?.Name; }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }

        public Orientation Orientation { get; set; }
        /// <summary>
        /// This stub ignores gravity, and the layout rules below as well.
        /// </summary>
        public void SetGravity(GravityFlags gravity) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class RelativeLayout : ViewGroup
    {
        public RelativeLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public void AddRule(LayoutRules verb) { }
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }

        public new class LayoutParams : MarginLayoutParams
        {
            public LayoutParams(int w, int h) : base(w, h) { }
            public GravityFlags Gravity { get; set; }
        }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
    }

    public sealed class Toast : Java.Lang.Object
    {
        readonly string text;

        Toast(string text) { this.text = text; }

        /// <summary>
        /// This stub ignores the duration, and Show hands the text to the host at once.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration) { return new Toast(text); }

        public void Show() { AndroidHost.ShowToast(text); }
    }

    /// <summary>A home-screen widget's views: what the provider set, kept for the host to print.</summary>
    public sealed class RemoteViews : Java.Lang.Object
    {
        internal readonly int LayoutId;
        internal readonly SortedDictionary<int, string> Texts = new SortedDictionary<int, string>();
        internal readonly SortedDictionary<int, Android.App.PendingIntent> Clicks = new SortedDictionary<int, Android.App.PendingIntent>();

        public RemoteViews(string packageName, int layoutId) { LayoutId = layoutId; }

        public void SetTextViewText(int viewId, string text) { Texts[viewId] = text; }
        public void SetOnClickPendingIntent(int viewId, Android.App.PendingIntent pendingIntent) { Clicks[viewId] = pendingIntent; }
    }
}
