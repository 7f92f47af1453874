/*
 * Client helpers built around the shared Constants.cliente: balance text, client data refresh from
 * the user service, the rating prompt and the birth-date prompt. Balance and refresh replace
 * Constants.cliente with a fresh service result. The birth-date flow does the same after a
 * successful update, so other screens see the new data.
 */
using Android.App;
using Android.Content;
using Android.Net;
using Android.Support.V7.App;
using Android.Widget;
using SelviRel.Activities;
using static SelviRel.Activities.MisDatos;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using System;
using System.Threading.Tasks;
using static Android.App.ActionBar;

namespace SelviRel.utils
{
    public class ClienteUtilsAndroid
    {
        /// <summary>
        /// Shared by all the methods; every use is preceded by assigning a new UsuarioService.
        /// </summary>
        static IUsuarioService _usuarioService;
        
        public static async Task<String> saldoCliente()
        {
            bool saldoNuevo = true;
           
           
            if (Constants.cliente != null && Constants.cliente.saldoAvanzado != null)
            {
                // Cached data with an advanced balance answers without a network call, and the
                // total's text gets a euro sign appended.
                return Constants.cliente.saldoAvanzado.saldo_total.ToString() + "€";
            }
            else if (saldoNuevo)
            {
                _usuarioService = new UsuarioService();
                // The fetched value overwrites Constants.cliente even when null; a null client or
                // a missing advanced balance gives the text Error.
                Constants.cliente = await _usuarioService.GetClientData();
                if (Constants.cliente != null && Constants.cliente.saldoAvanzado != null)
                {
                    return Constants.cliente.saldoAvanzado.saldo_total.ToString() + "€";
                }
                else
                {
                    return "Error";
                }
            }
            else
            {
                return "Error";
            }
        }

        /// <summary>
        /// Replaces Constants.cliente with whatever the service returns, including null.
        /// </summary>
        public static async Task actualizarCliente()
        {
             
            _usuarioService = new UsuarioService();
            Constants.cliente = await _usuarioService.GetClientData();
            
        }

        /// <summary>
        /// Shows the rating dialog only when saved rate info exists and CanRate allows it. "Later"
        /// reschedules through SetNextDatetime, while "never ask" and "rate" both call DisableRate.
        /// Every choice saves the info back so the next check sees it, and "rate" also opens the
        /// store page for the Lite package.
        /// </summary>
        public static void RateApp(Context context)
        {
            UserInfo userInfo = UserCredentials.GetRateInfo(context);
            if (userInfo != null && userInfo.CanRate())
            {

                Android.Support.V7.App.AlertDialog.Builder alert = new Android.Support.V7.App.AlertDialog.Builder(context);
                alert.SetTitle("Valora Miloto");
                alert.SetMessage("¡Sólo te llevará menos de un minuto!");

                alert.SetNegativeButton("Puntuar más tarde", (senderAlert, args) =>
                {
                    userInfo.SetNextDatetime();
                    UserCredentials.SaveRateInfo(userInfo, context);
                });
                alert.SetNeutralButton("No volver a preguntar", (senderAlert, args) =>
                {
                    userInfo.DisableRate();
                    UserCredentials.SaveRateInfo(userInfo, context);
                });
                alert.SetPositiveButton("Puntuar Miloto", (senderAlert, args) =>
                {


                    userInfo.DisableRate();
                    UserCredentials.SaveRateInfo(userInfo, context);

                    //Miloto Lite
                    Intent i = new Intent(Intent.ActionView, Android.Net.Uri.Parse("market://details?id=" + LiteVersion.GetLitePackageName()));
                    context.StartActivity(i);
                });


                Dialog dialog = alert.Create();
                dialog.Show();
            }
        }

        //Desplegar popup para fijar fecha de nacimiento al usuario
        public static void SetBornDate(Activity context)
        {
            // Captured by the date callback, which fills it with the Spanish-format date before
            // sending.
            var _fecha = "";
            _usuarioService = new UsuarioService();
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(context);
            alert.SetTitle("Aviso");
            alert.SetMessage("Para jugar debes introducir tu fecha de nacimiento.");
            // The positive button opens a date picker. The chosen date is sent as the fifth
            // argument of ModificarDatosPersonales with every other field empty, and only an OK
            // reply refreshes the client data.
            alert.SetPositiveButton("Introducir fecha", (senderAlert, args) =>
            {
              
                DatePickerFragment frag = DatePickerFragment.NewInstance(async delegate (DateTime time)
                {
                    _fecha = CalendarioUtils.ObtenerFechaStringEspanya(time);

                    String resultado = await _usuarioService.ModificarDatosPersonales("", "", "", "", _fecha, "", "", "", "", "", "", "", "");

                    // Any reply other than the exact text OK shows the incorrect-date toast and
                    // leaves Constants.cliente as it was.
                    if (resultado == "OK")
                    {
                        Toast.MakeText(context, "Fecha actualizada", ToastLength.Short).Show();
                        Constants.cliente = await _usuarioService.GetClientData();
                    }
                    else
                    {
                        Toast.MakeText(context, "Fecha incorrecta", ToastLength.Short).Show();
                    }
                });
                frag.Show(context.FragmentManager, DatePickerFragment.TAG);
            });
            alert.SetNegativeButton("Aceptar", (senderAlert, args) =>
            {

                //No hacer nada
            });

            Dialog dialog = alert.Create();
            dialog.Show();
        }
    }

}
