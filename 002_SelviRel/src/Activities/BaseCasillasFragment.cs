/*
 * Base fragment that binds a game board's number buttons from an already inflated root view into
 * fields and lists, plus key or star buttons for some game types. InitButtons reads _rootView and
 * _primer_tablero, so both must be set before it runs. It fills botonesNumeros, botonesClave and
 * botonesStar, which ClearBoard and subclasses then iterate. The board size depends on the game
 * type: 49 number buttons by default, 54 plus ten key buttons for Gordo, and 50 plus twelve star
 * buttons for Euromillones. ClearBoard restores the default look of the number buttons, and
 * ClearBoardStars is an empty hook.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Graphics;
using Android.Widget;
using Android.Views;
using RalsaRex.Enums;
using System.Collections.Generic;

namespace SelviRel.Activities
{
    /// <summary>
    /// Holds one Button field per possible cell so each is looked up once by resource id. Only the
    /// fields that match the current game type get assigned; the rest stay null.
    /// </summary>
    public class BaseCasillasFragment : Fragment
    {
        protected const string ARG_SECTION_NUMBER = "section_number";

        protected int _joker;
        /// <summary>
        /// Read by InitButtons: when false on a Gordo board, the key-number row is hidden, so it
        /// must be set before InitButtons is called.
        /// </summary>
        protected bool _primer_tablero;
        /// <summary>
        /// Every FindViewById lookup in InitButtons goes through this view, so it must be assigned
        /// before InitButtons or each lookup throws a NullReferenceException.
        /// </summary>
        protected View _rootView;
        protected TipoJuego _tipoJuego;
        protected List<string> listado_ini, listado_star;
        protected Button btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btn13, btn14, btn15, btn16,
            btn17, btn18, btn19, btn20, btn21, btn22, btn23, btn24, btn25, btn26, btn27, btn28, btn29, btn30, btn31, btn32, btn33,
            btn34, btn35, btn36, btn37, btn38, btn39, btn40, btn41, btn42, btn43, btn44, btn45, btn46, btn47, btn48, btn49, btn50,
            btn51, btn52, btn53, btn54, btnClave0, btnClave1, btnClave2, btnClave3, btnClave4, btnClave5, btnClave6, btnClave7,
            btnClave8, btnClave9, btnStar1, btnStar2, btnStar3, btnStar4, btnStar5, btnStar6, btnStar7, btnStar8, btnStar9,
            btnStar10, btnStar11, btnStar12;
        /// <summary>
        /// InitButtons builds botonesNumeros in ascending order, so index i holds btn(i+1).
        /// botonesClave[d] holds btnClave(d) and is set only for Gordo, and botonesStar is set only
        /// for Euromillones. Each keeps any earlier value, null at first, for other game types.
        /// </summary>
        public List<Button> botonesNumeros, botonesClave, botonesStar;

        /// <summary>
        /// Stores the game type, binds btn1 to btn49 for every game, then extends the board per
        /// game type. Each call allocates a new botonesNumeros list, so a second call does not
        /// duplicate entries, but botonesClave and botonesStar are replaced only in their own
        /// branch.
        /// </summary>
        public virtual void InitButtons(TipoJuego tipoJuego)
        {
            _tipoJuego = tipoJuego;

            btn1 = _rootView.FindViewById<Button>(Resource.Id.btn1);
            btn2 = _rootView.FindViewById<Button>(Resource.Id.btn2);
            btn3 = _rootView.FindViewById<Button>(Resource.Id.btn3);
            btn4 = _rootView.FindViewById<Button>(Resource.Id.btn4);
            btn5 = _rootView.FindViewById<Button>(Resource.Id.btn5);
            btn6 = _rootView.FindViewById<Button>(Resource.Id.btn6);
            btn7 = _rootView.FindViewById<Button>(Resource.Id.btn7);
            btn8 = _rootView.FindViewById<Button>(Resource.Id.btn8);
            btn9 = _rootView.FindViewById<Button>(Resource.Id.btn9);
            btn10 = _rootView.FindViewById<Button>(Resource.Id.btn10);
            btn11 = _rootView.FindViewById<Button>(Resource.Id.btn11);
            btn12 = _rootView.FindViewById<Button>(Resource.Id.btn12);
            btn13 = _rootView.FindViewById<Button>(Resource.Id.btn13);
            btn14 = _rootView.FindViewById<Button>(Resource.Id.btn14);
            btn15 = _rootView.FindViewById<Button>(Resource.Id.btn15);
            btn16 = _rootView.FindViewById<Button>(Resource.Id.btn16);
            btn17 = _rootView.FindViewById<Button>(Resource.Id.btn17);
            btn18 = _rootView.FindViewById<Button>(Resource.Id.btn18);
            btn19 = _rootView.FindViewById<Button>(Resource.Id.btn19);
            btn20 = _rootView.FindViewById<Button>(Resource.Id.btn20);
            btn21 = _rootView.FindViewById<Button>(Resource.Id.btn21);
            btn22 = _rootView.FindViewById<Button>(Resource.Id.btn22);
            btn23 = _rootView.FindViewById<Button>(Resource.Id.btn23);
            btn24 = _rootView.FindViewById<Button>(Resource.Id.btn24);
            btn25 = _rootView.FindViewById<Button>(Resource.Id.btn25);
            btn26 = _rootView.FindViewById<Button>(Resource.Id.btn26);
            btn27 = _rootView.FindViewById<Button>(Resource.Id.btn27);
            btn28 = _rootView.FindViewById<Button>(Resource.Id.btn28);
            btn29 = _rootView.FindViewById<Button>(Resource.Id.btn29);
            btn30 = _rootView.FindViewById<Button>(Resource.Id.btn30);
            btn31 = _rootView.FindViewById<Button>(Resource.Id.btn31);
            btn32 = _rootView.FindViewById<Button>(Resource.Id.btn32);
            btn33 = _rootView.FindViewById<Button>(Resource.Id.btn33);
            btn34 = _rootView.FindViewById<Button>(Resource.Id.btn34);
            btn35 = _rootView.FindViewById<Button>(Resource.Id.btn35);
            btn36 = _rootView.FindViewById<Button>(Resource.Id.btn36);
            btn37 = _rootView.FindViewById<Button>(Resource.Id.btn37);
            btn38 = _rootView.FindViewById<Button>(Resource.Id.btn38);
            btn39 = _rootView.FindViewById<Button>(Resource.Id.btn39);
            btn40 = _rootView.FindViewById<Button>(Resource.Id.btn40);
            btn41 = _rootView.FindViewById<Button>(Resource.Id.btn41);
            btn42 = _rootView.FindViewById<Button>(Resource.Id.btn42);
            btn43 = _rootView.FindViewById<Button>(Resource.Id.btn43);
            btn44 = _rootView.FindViewById<Button>(Resource.Id.btn44);
            btn45 = _rootView.FindViewById<Button>(Resource.Id.btn45);
            btn46 = _rootView.FindViewById<Button>(Resource.Id.btn46);
            btn47 = _rootView.FindViewById<Button>(Resource.Id.btn47);
            btn48 = _rootView.FindViewById<Button>(Resource.Id.btn48);
            btn49 = _rootView.FindViewById<Button>(Resource.Id.btn49);

            // The 49 buttons common to all game types; any type other than Gordo and Euromillones
            // stops here with 49 entries.
            botonesNumeros = new List<Button>() { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12,
            btn13, btn14, btn15, btn16, btn17, btn18, btn19, btn20, btn21, btn22, btn23, btn24, btn25, btn26, btn27, btn28,
            btn29, btn30, btn31, btn32, btn33, btn34, btn35, btn36, btn37, btn38, btn39, btn40, btn41, btn42, btn43, btn44,
            btn45, btn46, btn47, btn48, btn49 };

            if (_tipoJuego == TipoJuego.Gordo)
            {
                btn50 = _rootView.FindViewById<Button>(Resource.Id.btn50);
                btn51 = _rootView.FindViewById<Button>(Resource.Id.btn51);
                btn52 = _rootView.FindViewById<Button>(Resource.Id.btn52);
                btn53 = _rootView.FindViewById<Button>(Resource.Id.btn53);
                btn54 = _rootView.FindViewById<Button>(Resource.Id.btn54);

                btnClave0 = _rootView.FindViewById<Button>(Resource.Id.btnClave0);
                btnClave1 = _rootView.FindViewById<Button>(Resource.Id.btnClave1);
                btnClave2 = _rootView.FindViewById<Button>(Resource.Id.btnClave2);
                btnClave3 = _rootView.FindViewById<Button>(Resource.Id.btnClave3);
                btnClave4 = _rootView.FindViewById<Button>(Resource.Id.btnClave4);
                btnClave5 = _rootView.FindViewById<Button>(Resource.Id.btnClave5);
                btnClave6 = _rootView.FindViewById<Button>(Resource.Id.btnClave6);
                btnClave7 = _rootView.FindViewById<Button>(Resource.Id.btnClave7);
                btnClave8 = _rootView.FindViewById<Button>(Resource.Id.btnClave8);
                btnClave9 = _rootView.FindViewById<Button>(Resource.Id.btnClave9);

                // Appended after btn49 so the list stays in ascending order, giving 54 entries for
                // Gordo.
                botonesNumeros.Add(btn50);
                botonesNumeros.Add(btn51);
                botonesNumeros.Add(btn52);
                botonesNumeros.Add(btn53);
                botonesNumeros.Add(btn54);


                // Listed from digit 0 upward, so the list index equals the digit on the button's
                // id.
                botonesClave = new List<Button>() { btnClave0, btnClave1, btnClave2, btnClave3, btnClave4, btnClave5, btnClave6,
                btnClave7, btnClave8, btnClave9 };

                // Only the first board shows the key-number row. On other boards the row is set to
                // Gone, so it takes no layout space, though its buttons are still bound and
                // listed.
                if (!_primer_tablero)
                    _rootView.FindViewById<LinearLayout>(Resource.Id.numeroClaveLayout).Visibility = ViewStates.Gone;
            }
            else if (_tipoJuego == TipoJuego.Euromillones)
            {
                // Euromillones adds a single extra number, giving 50 number buttons, alongside
                // twelve star buttons.
                btn50 = _rootView.FindViewById<Button>(Resource.Id.btn50);

                btnStar1 = _rootView.FindViewById<Button>(Resource.Id.btnStar1);
                btnStar2 = _rootView.FindViewById<Button>(Resource.Id.btnStar2);
                btnStar3 = _rootView.FindViewById<Button>(Resource.Id.btnStar3);
                btnStar4 = _rootView.FindViewById<Button>(Resource.Id.btnStar4);
                btnStar5 = _rootView.FindViewById<Button>(Resource.Id.btnStar5);
                btnStar6 = _rootView.FindViewById<Button>(Resource.Id.btnStar6);
                btnStar7 = _rootView.FindViewById<Button>(Resource.Id.btnStar7);
                btnStar8 = _rootView.FindViewById<Button>(Resource.Id.btnStar8);
                btnStar9 = _rootView.FindViewById<Button>(Resource.Id.btnStar9);
                btnStar10 = _rootView.FindViewById<Button>(Resource.Id.btnStar10);
                btnStar11 = _rootView.FindViewById<Button>(Resource.Id.btnStar11);
                btnStar12 = _rootView.FindViewById<Button>(Resource.Id.btnStar12);

                botonesNumeros.Add(btn50);

                botonesStar = new List<Button>() { btnStar1, btnStar2, btnStar3, btnStar4, btnStar5, btnStar6, btnStar7, btnStar8, btnStar9, btnStar10, btnStar11, btnStar12 };
            }
        }

        /// <summary>
        /// Requires InitButtons to have run, otherwise botonesNumeros is null and this throws. Only
        /// number buttons are reset; key and star buttons keep their current look.
        /// </summary>
        public void ClearBoard()
        {
            int tam = botonesNumeros.Count;
            for (int i = 0; i < tam; i++)
            {
                botonesNumeros[i].SetBackgroundResource(Resource.Drawable.round_clickbutton);
                // Rgb(201, 23, 42) is the same colour as #C9172A, which GetColorByGame in
                // BasePrevioActivity2 returns for Gordo, yet it is applied here whatever the game
                // type.
                botonesNumeros[i].SetTextColor(Color.Rgb(201, 23, 42));
            }
        }

        /// <summary>
        /// Empty here, and ClearBoard does not touch star buttons, so any reset of them has to come
        /// from an override.
        /// </summary>
        public virtual void ClearBoardStars()
        {

        }
    }
}
