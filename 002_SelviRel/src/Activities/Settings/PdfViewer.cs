/*
 * Downloads a PDF from the URL passed in the starting intent and shows it in a Syncfusion viewer,
 * with an optional title shown above it. OnCreate shows a progress dialog that can't be dismissed
 * and starts the download; when the download finishes, the completion handler closes the dialog.
 * It then loads the stream into the viewer, or shows a toast and closes the screen if the download
 * failed. The dialog and stream fields carry state from the start of the download to its
 * completion.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Syncfusion.SfPdfViewer.Android;
using System;
using System.IO;
using System.Net;

namespace SelviRel.Activities.Settings
{
    [Activity(Label = "PdfViewer", Theme = "@style/AppTheme")]
    public class PdfViewer : BaseActivity
    {
        private string title;
        private string url;
        private SfPdfViewer pdfViewer;
        private ProgressDialog pr;
        private Stream pdfStream;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here
            SetContentView(Resource.Layout.activity_pdf_viewer);
            initToolBar();

            // Both extras are optional and fall back to fixed strings, so a missing extra never
            // yields null here.
            url = Intent.GetStringExtra("url") ?? "Error";
            title = Intent.GetStringExtra("titulo") ?? "Certificación Blockchain";

            FindViewById<TextView>(Resource.Id.title).Text = title;
            pdfViewer = FindViewById<SfPdfViewer>(Resource.Id.pdfViewer);


            pr = new ProgressDialog(this); // this refers to Activity
            pr.SetMessage("Cargando certificación...");
            //Prevent Dialog from Closing when touched outside
            pr.SetCancelable(false);
            // The dialog stays up until WebClient_OpenReadCompleted dismisses it, on success or
            // failure alike.
            pr.Show();

            // The download is asynchronous, so OnCreate returns before any data arrives.
            DownloadPdfStream(url);


        }


        void DownloadPdfStream(string URL)
        {
            WebClient wc = new WebClient();
            Uri uri = new Uri(URL);
            wc.OpenReadCompleted += new OpenReadCompletedEventHandler(WebClient_OpenReadCompleted);
            // OpenReadAsync returns at once, and the handler above runs when the stream is open or
            // the request has failed.
            wc.OpenReadAsync(uri);

        }


        void WebClient_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // Result is read only when there was no error and no cancellation, because reading it
            // in those cases throws.
            pdfStream = e.Error == null && !e.Cancelled ? e.Result : null;
            pr.Dismiss();
            if (pdfStream != null)
            {
                pdfViewer.LoadDocument(pdfStream);

            }
            else
            {
                Toast.MakeText(this, "Se ha producido un error cargando el certificado.", ToastLength.Long).Show();
                // On failure the activity closes itself rather than leaving an empty viewer on
                // screen.
                Finish();
            }


        }
    }
}
