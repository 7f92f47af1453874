/*
 * Persists four lists (games, movements, results and plays) as JSON strings under separate keys in
 * the default shared preferences. Each save stores a JSON string from the caller and returns
 * whether the commit succeeded. Each get reads the string back and turns it into models through
 * the JSON helpers, returning null if anything throws. The has methods are a get followed by a
 * null check, so each one pays for a full deserialization.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Android.Content;
using Android.Preferences;
using RalsaRex.Models;
using RalsaRex.Utils;
using CalnoNex.BDLocal;
using CalnoNex.Models;

namespace SelviRel.utils
{
    public class BD
    {

        //Persistencia de listado de juegos
        public static bool saveJuegosList(string newJuegosList, Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            if (preferences != null)
            {
                // The removal commits on its own, so the key is absent before the new value is
                // committed; Commit returns false if the write fails.
                removeJuegosList(context);
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString("BD_JUEGOS_LIST", newJuegosList);

                return editor.Commit();
            }

            // False only when no preferences object was obtained.
            return false;

        }

        public static Boolean hasJuegosListSaved(Context context)
        {
            // Builds the whole list just to test it; null comes from a missing value or any
            // exception in getJuegosList.
            return (getJuegosList(context) != null);
        }

        public static List<Juegos> getJuegosList(Context context)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            string retrievedSorteoList_JSON = null;
            try
            {
                // A missing key hands null to the deserializer, so the result depends on how that
                // helper treats null; any exception here becomes a null return.
                retrievedSorteoList_JSON = preferences.GetString("BD_JUEGOS_LIST", null);
                return JSON.DeserializeSorteosJSON(retrievedSorteoList_JSON);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return null;
            }
        }

        /// <summary>
        /// Used by saveJuegosList before each write; its commit result is not returned.
        /// </summary>
        public static void removeJuegosList(Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.Remove("BD_JUEGOS_LIST");
            editor.Commit();
        }

        //Persistencia de listado de movimientos
        public static bool saveMovimientosList(string newMovimientosList, Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            if (preferences != null)
            {
                // There is no remove step here: PutString on the same key replaces the stored
                // string once committed.
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString("BD_MOVIMIENTOS_LIST", newMovimientosList);

                return editor.Commit();
            }

            return false;

        }

        public static Boolean hasMovimientosListSaved(Context context)
        {
            // True only if the stored string deserializes without throwing and yields a non-null
            // list.
            return (getMovimientosList(context) != null);
        }

        public static List<Movimientos> getMovimientosList(Context context)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            string retrievedMovimientosList_JSON = null;
            try
            {
                retrievedMovimientosList_JSON = preferences.GetString("BD_MOVIMIENTOS_LIST", null);
                // Any exception from reading or deserializing is logged and returned as null
                // rather than thrown.
                return JSON.DeserializeMovimientosSON(retrievedMovimientosList_JSON);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return null;
            }
        }


        //Persistencia de listado de resultados
        public static bool saveResultadosList(string newResultadosList, Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            if (preferences != null)
            {
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString("BD_RESULTADOS_LIST", newResultadosList);

                // Overwrites any earlier results list stored under the same key.
                return editor.Commit();
            }

            return false;

        }

        public static Boolean hasResultadosListSaved(Context context)
        {
            return (getResultadosList(context) != null);
        }

        public static List<Resultados> getResultadosList(Context context)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            string retrievedResultadosList_JSON = null;
            try
            {
                retrievedResultadosList_JSON = preferences.GetString("BD_RESULTADOS_LIST", null);
                // Follows the same null-on-exception rule as the other getters.
                return JSON.DeserializeResultadosSON(retrievedResultadosList_JSON);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return null;
            }
        }

        //Persistencia de listado de jugadas
        public static bool saveJugadasList(string newJugadasList, Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            if (preferences != null)
            {
                // Clears the old plays list with its own commit before the new one is written.
                removeJugadasList(context);
                ISharedPreferencesEditor editor = preferences.Edit();
                editor.PutString("BD_JUGADAS_LIST", newJugadasList);
                
                return editor.Commit();
            }

            return false;

        }

        public static Boolean hasJugadasListSaved(Context context)
        {
            // True only when getJugadasList gets a non-null list back.
            return (getJugadasList(context) != null);
        }

        public static void removeJugadasList(Context context)
        {
            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);
            ISharedPreferencesEditor editor = preferences.Edit();
            editor.Remove("BD_JUGADAS_LIST");
            editor.Commit();
        }

        public static List<IJugada> getJugadasList(Context context)
        {

            ISharedPreferences preferences = PreferenceManager.GetDefaultSharedPreferences(context);

            string retrievedJugadasList_JSON = null;
            try
            {
                retrievedJugadasList_JSON = preferences.GetString("BD_JUGADAS_LIST", null);
                // Plays come back typed as IJugada, so the JSON helper decides which concrete
                // types are created.
                return JSON.DeserializeJugadasSON(retrievedJugadasList_JSON);

            }
            catch (System.Exception ex)
            {
                System.Console.WriteLine(ex.ToString());
                return null;
            }
        }

    }
}
