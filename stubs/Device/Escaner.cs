// Stands in for the phone's camera and its barcode scanner app: `scan CODE` reads that code for the app that asked for
// a scan (action com.google.zxing.client.android.SCAN), which gets it back as the SCAN_RESULT extra.
using Android.App;
using Android.Content;
using Android.Host;

namespace Device
{
    static class Escaner
    {
        internal static void Register()
        {
            AndroidHost.Commands["scan"] = codigo =>
            {
                if (codigo.Length == 0) return "error: scan CODE";
                var datos = new Intent();
                datos.PutExtra("SCAN_RESULT", codigo);
                return AndroidHost.ReturnFromOtherApp("com.google.zxing.client.android.SCAN", Result.Ok, datos)
                    ? null : "(no app is waiting for a scan)";
            };
        }
    }
}
