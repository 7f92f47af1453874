/*
 * Holds the Lite build's package name, which RateApp uses for its store link, and shows a custom
 * dialog about the Lite version.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;

namespace SelviRel.utils
{
    public class LiteVersion
    {
        public static string GetLitePackageName()
        {
            return "com.miloto.resultados";
        }

       
        //Aviso a la version lite
        public static void MostrarDescargaLite(Activity _activity, string mensaje = "Para poder jugar")
        {

            LayoutInflater inflater = LayoutInflater.From(_activity);
            View layout = inflater.Inflate(Resource.Layout.custom_download_lite_dialog, null);

            AlertDialog.Builder builder = new AlertDialog.Builder(_activity);
            builder.SetView(layout);

            // Declared before the click handlers so their lambdas capture it; it is assigned
            // before Show, so any click finds the dialog.
            AlertDialog alertDialog = null;

            ImageView cancelarDialog = layout.FindViewById<ImageView>(Resource.Id.ivCancelarRestricciones);
            ImageView downloadDataBtn = layout.FindViewById<ImageView>(Resource.Id.downloadDataBtn);
            
            cancelarDialog.Click += (a, b) => { alertDialog.Dismiss(); };

            // The download button only dismisses the dialog.
            downloadDataBtn.Click += (a, b) =>
            {
                alertDialog.Dismiss();

            };

            alertDialog = builder.Create();
            alertDialog.Show();
        }

    }
}
