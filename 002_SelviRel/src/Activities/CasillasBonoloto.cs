/*
 * Builds the Bonoloto number grid fragment. NewInstance puts the section number in the arguments
 * Bundle and keeps the preselected numbers in listado_ini. OnCreateView inflates the layout once,
 * has the base class set up the Bonoloto buttons, then restyles the button of each preselected
 * number.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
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
    public class CasillasBonoloto : BaseCasillasFragment
    {
        public static CasillasBonoloto NewInstance(int sectionNumber, List<string> lista)
        {
            CasillasBonoloto fragment = new CasillasBonoloto();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;

            fragment.listado_ini = lista;

            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (_rootView == null)
            {
                GASConnect.GetGASInstance().Track_App_Page("Casillas Bonoloto");
                _rootView = inflater.Inflate(Resource.Layout.fragment_casillas_bonoloto, container, false);

                base.InitButtons(TipoJuego.Bonoloto);

                // Each entry is a 1-based number string, so "7" restyles the botonesNumeros
                // element at index 6. A non-numeric entry makes Int32.Parse throw, and a number
                // beyond the button count makes ElementAt throw.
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
