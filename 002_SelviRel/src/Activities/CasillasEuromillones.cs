/*
 * Builds the Euromillones number-and-star grid fragment. NewInstance puts the section number in
 * Arguments and the preselected numbers and stars in fields. OnCreateView inflates the layout
 * once, asks the base class for the buttons, then highlights those selections.
 */
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Widget;
using RalsaRex.Enums;
using System.Collections.Generic;
using System.Linq;


namespace SelviRel.Activities
{
    public class CasillasEuromillones : BaseCasillasFragment
    {

        /// <summary>
        /// The two lists are kept as fields, not in the Bundle, so only the section number travels
        /// through Arguments.
        /// </summary>
        public static CasillasEuromillones NewInstance(int sectionNumber, List<string> lista, List<string> lista_star)
        {
            CasillasEuromillones fragment = new CasillasEuromillones();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            fragment.listado_ini = lista;
            fragment.listado_star = lista_star;
            return fragment;
        }


        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

        }

        /// <summary>
        /// Returns every star button to the unselected look: star drawable with red text.
        /// </summary>
        public override void ClearBoardStars()
        {
            foreach (Button btn in botonesStar)
            {
                btn.SetBackgroundResource(Resource.Drawable.star);
                btn.SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));

            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // The view is inflated and marked only on the first call; later calls return the
            // cached view and leave its selections as they are.
            if (_rootView == null)
            {
                _rootView = inflater.Inflate(Resource.Layout.casillas_euromillones, container, false);
                InitButtons(TipoJuego.Euromillones);
                for (int i = 0; i < listado_ini.Count; i++)
                {

                    // Entries are 1-based number strings, so "7" highlights the button at index 6;
                    // a value outside the button range throws.
                    botonesNumeros.ElementAt(int.Parse(listado_ini[i]) - 1).SetBackgroundResource(Resource.Drawable.botoncasillasselec);
                    botonesNumeros.ElementAt(int.Parse(listado_ini[i]) - 1).SetTextColor(Android.Graphics.Color.White);

                }
                for (int i = 0; i < listado_star.Count; i++)
                {

                    botonesStar.ElementAt(int.Parse(listado_star[i]) - 1).SetBackgroundResource(Resource.Drawable.starblue);
                    botonesStar.ElementAt(int.Parse(listado_star[i]) - 1).SetTextColor(Android.Graphics.Color.White);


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
