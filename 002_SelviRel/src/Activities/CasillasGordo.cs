/*
 * Builds one El Gordo bet board as a fragment and restores its earlier picks when the view is
 * first built. NewInstance puts only the section number in the argument bundle and keeps the
 * picked numbers and key in fields, so they are read only when OnCreateView runs. OnCreateView
 * inflates the layout, lets the base class create the buttons, then paints each saved pick as
 * selected.
 */
using Android.OS;
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Views;

namespace SelviRel.Activities
{
    public class CasillasGordo : BaseCasillasFragment
    {
        public EventHandler FechaHandler { get; set; }

        /// <summary>
        /// Each call also reports a page view, so building the five boards of a ticket reports it
        /// five times.
        /// </summary>
        public static CasillasGordo NewInstance(int sectionNumber, List<string> lista, int clave)
        {
            CasillasGordo fragment = new CasillasGordo();
            Bundle siblingsBundle = new Bundle();
            siblingsBundle.PutInt(ARG_SECTION_NUMBER,
                                  sectionNumber);
            fragment.Arguments = siblingsBundle;
            GASConnect.GetGASInstance()
            .Track_App_Page("Casillas Gordo");

            if (sectionNumber == 1)
            {
                fragment._primer_tablero = true;
            }
            else
            {
                fragment._primer_tablero = false;
            }

            fragment.listado_ini = lista;
            fragment._claveIni = clave;

            return fragment;
        }

        /// <summary>
        /// Key picked on the board, -1 when none; used directly as an index into the key buttons.
        /// </summary>
        private int _claveIni;

        public override View
        OnCreateView(LayoutInflater inflater, ViewGroup container,
                     Bundle savedInstanceState)
        {
            // The view is cached, so the restore below runs only the first time a view is
            // requested.
            if (_rootView == null)
            {
                _rootView = inflater.Inflate(Resource.Layout.tab_gordo_card_view,
                                             container,
                                             false);

                InitButtons(RalsaRex.Enums.TipoJuego.Gordo);

                for (var i = 0; i < listado_ini.Count; i++)
                {
                    // Picks are number strings counted from 1, so "7" marks the button at index 6;
                    // a non-numeric entry makes int.Parse throw.
                    botonesNumeros.ElementAt(int.Parse(listado_ini[i]) - 1).SetBackgroundResource(Resource.Drawable.stroke_bg_selected);
                    botonesNumeros.ElementAt(int.Parse(listado_ini[i]) - 1).SetTextColor(Android.Graphics.Color.White);
                }

                if (_claveIni != -1)
                {
                    botonesClave.ElementAt(_claveIni).SetBackgroundResource(Resource.Drawable.stroke_bg_selected);
                    botonesClave.ElementAt(_claveIni).SetTextColor(Android.Graphics.Color.White);
                }

                return _rootView;
            }
            else
            {
                return _rootView;
            }
        }
    }
}
