/*
 * Raises or lowers a ticket's bet count within fixed limits, but only for automatic tickets. For
 * manual tickets, both methods show a toast and return the count unchanged.
 */
using Android.App;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Android.Content;
using AuditApp.Android;
using RalsaRex;
using Android.Content.PM;
using SelviRel.Activities;
using Android.OS;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Util;
using Android.Support.V4.App;
using Android.Content.Res;

namespace SelviRel.utils
{
    public class ApuestasUtils
    {
        public static int subir_numero_apuestas(Activity a, bool automatico, int numeroApuestas, int max_apuestas)
        {
            if (automatico)
            {
                // The count stops at max_apuestas: with 5 bets and a maximum of 5 it stays 5,
                // while 4 becomes 5.
                if (numeroApuestas < max_apuestas)
                {
                    numeroApuestas++;
                }

            }
            else
            {
                Toast.MakeText(a, "Sólo puedes modificar el número de apuestas si el boleto es automático", ToastLength.Long).Show();
            }
            return numeroApuestas;
        }


        public static int bajar_numero_apuestas(Activity a, bool automatico, int numeroApuestas)
        {

            if (automatico)
            {
                // The count never drops below 1: 2 becomes 1, and 1 stays 1.
                if (numeroApuestas > 1)
                {
                    numeroApuestas--;
                }
            }
            else
            {
                Toast.MakeText(a, "Sólo puedes modificar el número de apuestas si el boleto es automático", ToastLength.Long).Show();
            }
            return numeroApuestas;
        }
    }

}
