// Stands in for Syncfusion's Xamarin.Android controls: the segmented control (Syncfusion.Android.Buttons), the PDF
// viewer (Syncfusion.SfPdfViewer.Android) and the licence registration (Syncfusion.Licensing). The controls show
// their content as child text views, so the screen prints it and a segment can be tapped by its text.
using System;
using System.Collections;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Widget;

namespace Syncfusion.Licensing
{
    public static class SyncfusionLicenseProvider
    {
        /// <summary>The key the app registered, or null.</summary>
        public static string LicenseKey { get; private set; }

        public static void RegisterLicense(string licenseKey) { LicenseKey = licenseKey; }
    }
}

namespace Syncfusion.Android.Buttons
{
    public enum SegmentDisplayMode { Image, Text, ImageWithText }

    public class SfSegmentItem
    {
        public string Text { get; set; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(int index) { Index = index; }
        public int Index { get; }
    }

    /// <summary>A row of segments, one text view per item; tapping a segment selects it.</summary>
    public class SfSegmentedControl : LinearLayout
    {
        int selectedIndex = -1;
        IEnumerable itemsSource;

        public SfSegmentedControl(Context context) : base(context) { }

        public Color SelectionTextColor { get; set; }
        public int VisibleSegmentsCount { get; set; }
        public Color BackColor { get; set; }
        public float CornerRadius { get; set; }
        public SegmentDisplayMode DisplayMode { get; set; }
        public Color BorderColor { get; set; }
        public Color FontColor { get; set; }
        public Color SegmentBackgroundColor { get; set; }
        public float FontSize { get; set; }
        public float SegmentHeight { get; set; }

        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        /// <summary>Selecting another segment raises SelectionChanged, whether by a tap or by code.</summary>
        public int SelectedIndex
        {
            get { return selectedIndex; }
            set
            {
                if (value == selectedIndex) return;
                selectedIndex = value;
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(value));
            }
        }

        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                itemsSource = value;
                int index = 0;
                foreach (SfSegmentItem item in value)
                {
                    int segment = index++;
                    TextView view = new TextView(Context);
                    view.Text = item.Text;
                    view.Click += (sender, e) => SelectedIndex = segment;
                    AddView(view);
                }
            }
        }
    }
}

namespace Syncfusion.SfPdfViewer.Android
{
    /// <summary>Shows the loaded document as one line: its page count if it is a PDF, else its size.</summary>
    public class SfPdfViewer : FrameLayout
    {
        TextView description;

        public SfPdfViewer(Context context) : base(context) { }

        public void LoadDocument(Stream stream)
        {
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            string text = Encoding.Latin1.GetString(copy.ToArray());
            if (description == null)
            {
                description = new TextView(Context);
                AddView(description);
            }
            description.Text = text.StartsWith("%PDF")
                ? "PDF: " + Regex.Matches(text, @"/Type\s*/Page(?![a-zA-Z])").Count + " pages"
                : "Document: " + copy.Length + " bytes";
        }
    }
}
