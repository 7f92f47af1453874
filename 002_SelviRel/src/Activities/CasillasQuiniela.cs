/*
 * Shows a Quiniela grid fragment. newInstance stores the section number, both in the arguments
 * Bundle and in pos, together with the Juegos data. OnCreateView inflates the layout once, looks
 * up the buttons through initButtons and fills the match labels from quiniela.Partidos. The 42
 * number buttons form 14 rows of three and the 8 pleno buttons form two rows of four.
 * clearTablero, resetFila and resetFilaPleno set those rows back to the random_button_2 background
 * with RGB(201, 23, 42) text. All three reset methods index the lists that initButtons builds, so
 * they only work after OnCreateView has run.
 */
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Utils;
using Java.Interop;
using Org.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;

namespace SelviRel.Activities
{
    public class CasillasQuiniela : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Inflated once and then reused; OnCreateView and initButtons both read through it.
        /// </summary>
        private View rootView;
        private const string ARG_SECTION_NUMBER = "section_number";
        /// <summary>
        /// Copied from sectionNumber; only section 1 keeps calendar_layout visible.
        /// </summary>
        public int pos;
        /// <summary>
        /// Supplies the match names; it is held only in this field and not in the arguments Bundle.
        /// </summary>
        Juegos quiniela;

        /// <summary>
        /// btnN ends up at botonesNumeros[N - 1], and rows are consecutive triples: btn1 to btn3
        /// are row 0 and btn40 to btn42 are row 13.
        /// </summary>
        public Button btn1;
        public Button btn2;
        public Button btn3;
        public Button btn4;
        public Button btn5;
        public Button btn6;
        public Button btn7;
        public Button btn8;
        public Button btn9;
        public Button btn10;
        public Button btn11;
        public Button btn12;
        public Button btn13;
        public Button btn14;
        public Button btn15;
        public Button btn16;
        public Button btn17;
        public Button btn18;
        public Button btn19;
        public Button btn20;
        public Button btn21;
        public Button btn22;
        public Button btn23;
        public Button btn24;
        public Button btn25;
        public Button btn26;
        public Button btn27;
        public Button btn28;
        public Button btn29;
        public Button btn30;
        public Button btn31;
        public Button btn32;
        public Button btn33;
        public Button btn34;
        public Button btn35;
        public Button btn36;
        public Button btn37;
        public Button btn38;
        public Button btn39;
        public Button btn40;
        public Button btn41;
        public Button btn42;

        /// <summary>
        /// These are declared in a different order from botonesPleno. The list order 0, 1, 2, M is
        /// what resetFilaPleno relies on, so btnPleno1_M is index 3 and btnPleno2_0 is index 4.
        /// </summary>
        public Button btnPleno1_0;
        public Button btnPleno1_2;
        public Button btnPleno1_1;
        public Button btnPleno1_M;

        public Button btnPleno2_0;
        public Button btnPleno2_1;
        public Button btnPleno2_2;
        public Button btnPleno2_M;

        /// <summary>
        /// Both lists are created by initButtons and stay null until then.
        /// </summary>
        public List<Button> botonesNumeros;
        public List<Button> botonesPleno;

        public EventHandler FechaHandler { get; set; }

        /// <summary>
        /// Both values are assigned to fields directly; only the section number also goes into the
        /// arguments Bundle.
        /// </summary>
        public static CasillasQuiniela newInstance(int sectionNumber, Juegos quiniela)
        {
            CasillasQuiniela fragment = new CasillasQuiniela();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            fragment.pos = sectionNumber;
            fragment.quiniela = quiniela;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Must run after rootView is inflated, since each lookup goes through it. A button id
        /// missing from the layout leaves a null entry in the lists, because FindViewById returns
        /// null when nothing matches.
        /// </summary>
        public void initButtons()
        {
            btn1 = rootView.FindViewById<Button>(Resource.Id.btn1);
            btn2 = rootView.FindViewById<Button>(Resource.Id.btn2);
            btn3 = rootView.FindViewById<Button>(Resource.Id.btn3);
            btn4 = rootView.FindViewById<Button>(Resource.Id.btn4);
            btn5 = rootView.FindViewById<Button>(Resource.Id.btn5);
            btn6 = rootView.FindViewById<Button>(Resource.Id.btn6);
            btn7 = rootView.FindViewById<Button>(Resource.Id.btn7);
            btn8 = rootView.FindViewById<Button>(Resource.Id.btn8);
            btn9 = rootView.FindViewById<Button>(Resource.Id.btn9);
            btn10 = rootView.FindViewById<Button>(Resource.Id.btn10);
            btn11 = rootView.FindViewById<Button>(Resource.Id.btn11);
            btn12 = rootView.FindViewById<Button>(Resource.Id.btn12);
            btn13 = rootView.FindViewById<Button>(Resource.Id.btn13);
            btn14 = rootView.FindViewById<Button>(Resource.Id.btn14);
            btn15 = rootView.FindViewById<Button>(Resource.Id.btn15);
            btn16 = rootView.FindViewById<Button>(Resource.Id.btn16);
            btn17 = rootView.FindViewById<Button>(Resource.Id.btn17);
            btn18 = rootView.FindViewById<Button>(Resource.Id.btn18);
            btn19 = rootView.FindViewById<Button>(Resource.Id.btn19);
            btn20 = rootView.FindViewById<Button>(Resource.Id.btn20);
            btn21 = rootView.FindViewById<Button>(Resource.Id.btn21);
            btn22 = rootView.FindViewById<Button>(Resource.Id.btn22);
            btn23 = rootView.FindViewById<Button>(Resource.Id.btn23);
            btn24 = rootView.FindViewById<Button>(Resource.Id.btn24);
            btn25 = rootView.FindViewById<Button>(Resource.Id.btn25);
            btn26 = rootView.FindViewById<Button>(Resource.Id.btn26);
            btn27 = rootView.FindViewById<Button>(Resource.Id.btn27);
            btn28 = rootView.FindViewById<Button>(Resource.Id.btn28);
            btn29 = rootView.FindViewById<Button>(Resource.Id.btn29);
            btn30 = rootView.FindViewById<Button>(Resource.Id.btn30);
            btn31 = rootView.FindViewById<Button>(Resource.Id.btn31);
            btn32 = rootView.FindViewById<Button>(Resource.Id.btn32);
            btn33 = rootView.FindViewById<Button>(Resource.Id.btn33);
            btn34 = rootView.FindViewById<Button>(Resource.Id.btn34);
            btn35 = rootView.FindViewById<Button>(Resource.Id.btn35);
            btn36 = rootView.FindViewById<Button>(Resource.Id.btn36);
            btn37 = rootView.FindViewById<Button>(Resource.Id.btn37);
            btn38 = rootView.FindViewById<Button>(Resource.Id.btn38);
            btn39 = rootView.FindViewById<Button>(Resource.Id.btn39);
            btn40 = rootView.FindViewById<Button>(Resource.Id.btn40);
            btn41 = rootView.FindViewById<Button>(Resource.Id.btn41);
            btn42 = rootView.FindViewById<Button>(Resource.Id.btn42);

            btnPleno1_0 = rootView.FindViewById<Button>(Resource.Id.btn_pleno1_0);
            btnPleno1_1 = rootView.FindViewById<Button>(Resource.Id.btn_pleno1_1);
            btnPleno1_2 = rootView.FindViewById<Button>(Resource.Id.btn_pleno1_2);
            btnPleno1_M = rootView.FindViewById<Button>(Resource.Id.btn_pleno1_m);

            btnPleno2_0 = rootView.FindViewById<Button>(Resource.Id.btn_pleno2_0);
            btnPleno2_1 = rootView.FindViewById<Button>(Resource.Id.btn_pleno2_1);
            btnPleno2_2 = rootView.FindViewById<Button>(Resource.Id.btn_pleno2_2);
            btnPleno2_M = rootView.FindViewById<Button>(Resource.Id.btn_pleno2_m);

            // The array order fixes each button's index, which the reset methods turn into row
            // positions.
            botonesNumeros = new List<Button>(new Button[] { btn1, btn2, btn3, btn4, btn5, btn6, btn7, btn8, btn9, btn10, btn11, btn12, btn13, btn14, btn15, btn16, btn17, btn18, btn19, btn20, btn21, btn22, btn23, btn24, btn25, btn26, btn27, btn28, btn29, btn30, btn31, btn32, btn33, btn34, btn35, btn36, btn37, btn38, btn39, btn40, btn41, btn42 });
            botonesPleno = new List<Button>(new Button[] { btnPleno1_0, btnPleno1_1, btnPleno1_2, btnPleno1_M, btnPleno2_0, btnPleno2_1, btnPleno2_2, btnPleno2_M });

        }

        /// <summary>
        /// Resets all 42 number buttons but leaves the pleno buttons untouched; resetFilaPleno
        /// handles those.
        /// </summary>
        public void clearTablero()
        {
            for (int i = 0; i < botonesNumeros.Count; i++)
            {
                botonesNumeros[i].SetBackgroundResource(Resource.Drawable.random_button_2);
                botonesNumeros[i].SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));
            }
        }

        /// <summary>
        /// fila is a 0-based row from 0 to 13, and the row covers indices fila*3 to fila*3+2. For
        /// example, fila 2 resets indices 6 to 8, which are btn7 to btn9. A fila outside that range
        /// makes the list indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public void resetFila(int fila)
        {
            int inicio = fila * 3;
            int fin = inicio + 3;
            for (int i = inicio; i < fin; i++)
            {
                botonesNumeros[i].SetBackgroundResource(Resource.Drawable.random_button_2);
                botonesNumeros[i].SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));
            }
        }

        /// <summary>
        /// fila is 0 or 1. fila 1 gives indices 4 to 7, which are btnPleno2_0, btnPleno2_1,
        /// btnPleno2_2 and btnPleno2_M. Any other fila throws ArgumentOutOfRangeException.
        /// </summary>
        public void resetFilaPleno(int fila)
        {
            int inicio = fila * 4;
            int fin = inicio + 4;
            for (int i = inicio; i < fin; i++)
            {
                botonesPleno[i].SetBackgroundResource(Resource.Drawable.random_button_2);
                botonesPleno[i].SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The first call builds and fills the view. Any later call returns the cached one, so
            // the labels are not refreshed even if quiniela is replaced.
            if (rootView == null)
            {
                // attachToRoot is false, so the container only supplies layout parameters and the
                // fragment manager adds the view itself.
                rootView = inflater.Inflate(Resource.Layout.fragment_casillas_quiniela, container, false);

                initButtons();

                // Partidos needs at least 15 entries of two strings each. Entries 0 to 13 give the
                // numbered match labels, so entry 0 holding "A" and "B" shows "1. A - B". Fewer
                // entries make the indexer throw.
                rootView.FindViewById<TextView>(Resource.Id.pronostico_1).Text = "1. " + quiniela.Partidos[0][0] + " - " + quiniela.Partidos[0][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_2).Text = "2. " + quiniela.Partidos[1][0] + " - " + quiniela.Partidos[1][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_3).Text = "3. " + quiniela.Partidos[2][0] + " - " + quiniela.Partidos[2][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_4).Text = "4. " + quiniela.Partidos[3][0] + " - " + quiniela.Partidos[3][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_5).Text = "5. " + quiniela.Partidos[4][0] + " - " + quiniela.Partidos[4][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_6).Text = "6. " + quiniela.Partidos[5][0] + " - " + quiniela.Partidos[5][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_7).Text = "7. " + quiniela.Partidos[6][0] + " - " + quiniela.Partidos[6][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_8).Text = "8. " + quiniela.Partidos[7][0] + " - " + quiniela.Partidos[7][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_9).Text = "9. " + quiniela.Partidos[8][0] + " - " + quiniela.Partidos[8][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_10).Text = "10. " + quiniela.Partidos[9][0] + " - " + quiniela.Partidos[9][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_11).Text = "11. " + quiniela.Partidos[10][0] + " - " + quiniela.Partidos[10][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_12).Text = "12. " + quiniela.Partidos[11][0] + " - " + quiniela.Partidos[11][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_13).Text = "13. " + quiniela.Partidos[12][0] + " - " + quiniela.Partidos[12][1];
                rootView.FindViewById<TextView>(Resource.Id.pronostico_14).Text = "14. " + quiniela.Partidos[13][0] + " - " + quiniela.Partidos[13][1];
                // Entry 14 is not shown as a numbered match; its two strings go to the two pleno
                // labels separately.
                rootView.FindViewById<TextView>(Resource.Id.pleno_1).Text = quiniela.Partidos[14][0];
                rootView.FindViewById<TextView>(Resource.Id.pleno_2).Text = quiniela.Partidos[14][1];
                // Any section other than 1 hides the calendar block with Gone, so it also takes no
                // layout space.
                if (this.pos != 1)
                {
                    rootView.FindViewById<LinearLayout>(Resource.Id.calendar_layout).Visibility = ViewStates.Gone;
                }
                return rootView;
            }
            else
            {
                return rootView;
            }
        }
    }
}
