/*
 * Builds the Primitiva number grid fragment the same way as the Bonoloto one. NewInstance stores
 * the section number and the preselected numbers. OnCreateView inflates the view once, sets up the
 * Primitiva buttons through the base class and restyles the preselected ones.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviRel.Activities
{
    public class CasillasPrimitiva : BaseCasillasFragment
    {
        public EventHandler FechaHandler { get; set; }

        public static CasillasPrimitiva NewInstance(int sectionNumber, List<string> lista)
        {
            CasillasPrimitiva fragment = new CasillasPrimitiva();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;

            // Every section other than 1 sets _joker to -1, so only section 1 keeps whatever
            // _joker value the base class starts with.
            if(sectionNumber != 1)
            {
                fragment._joker = -1;
            }

            fragment.listado_ini = lista;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The inflated view is cached in _rootView, so later calls return it as is without
            // reapplying the highlights.
            if (_rootView == null)
            {
                _rootView = inflater.Inflate(Resource.Layout.fragment_casillas_primitiva, container, false);

                base.InitButtons(TipoJuego.Primitiva);

                for (int i = 0; i < listado_ini.Count; i++)
                {
                    botonesNumeros.ElementAt(Int32.Parse(listado_ini[i]) - 1).SetBackgroundResource(Resource.Drawable.random_button);
                    botonesNumeros.ElementAt(Int32.Parse(listado_ini[i]) - 1).SetTextColor(Android.Graphics.Color.White);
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
