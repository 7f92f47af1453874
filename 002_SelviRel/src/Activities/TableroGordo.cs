/*
 * Runs the El Gordo ticket screen: five pager pages of numbers plus one key, held in _clave and
 * shared by all boards. Number taps are handed to the base class's ClickCasilla, doCasilla here
 * toggles a number on a board, and key taps toggle _clave directly; each change ends in GetPrice,
 * which prices every board from its number count and the shared key and sets the multiple flag.
 * Play packs the complete boards and the key into the result intent and closes the screen.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.View;
using Android.Widget;
using SelviRel.utils;
using RalsaRex.Enums;
using RalsaRex.Utils;
using Java.Interop;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviRel.Activities
{
    [Activity(Label = "TableroGordo", Theme = "@style/AppTheme")]
    public class TableroGordo : BaseTableroActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_tablero_gordo);
            initToolBar();
            InitBoard(TipoJuego.Gordo);
            GASConnect.GetGASInstance().Track_App_Page("Tablero Gordo");

            // Same header sync as the Euromillones screen: index 0 to 4 shows "Apuesta 1" to
            // "Apuesta 5" and the matching image.
            _mViewPager.PageSelected += (a,
                                            b) =>
                                        {
                                            _apuesta.Text = "Apuesta "
                                                            + (_mViewPager.CurrentItem + 1);
                                            switch (_mViewPager.CurrentItem)
                                            {
                                                case 0:
                                                    ApuestaIMG.SetImageResource(Resource.Drawable.numero1);
                                                    break;
                                                case 1:
                                                    ApuestaIMG.SetImageResource(Resource.Drawable.numero2);
                                                    break;
                                                case 2:
                                                    ApuestaIMG.SetImageResource(Resource.Drawable.numero3);
                                                    break;
                                                case 3:
                                                    ApuestaIMG.SetImageResource(Resource.Drawable.numero4);
                                                    break;
                                                case 4:
                                                    ApuestaIMG.SetImageResource(Resource.Drawable.numero5);
                                                    break;
                                            }
                                        };
        }

        /// <summary>
        /// Every board fragment gets the same _clave, so each page highlights the same key;
        /// fragments are created only while null and added in order so index N is board N+1.
        /// </summary>
        public override void SetupViewPager(ViewPager viewPager)
        {
            if (_tablero1Fragment == null)
                _tablero1Fragment = CasillasGordo.NewInstance(1,
                                                              _tablero1List,
                                                              _clave);
            if (_tablero2Fragment == null)
                _tablero2Fragment = CasillasGordo.NewInstance(2,
                                                              _tablero2List,
                                                              _clave);
            if (_tablero3Fragment == null)
                _tablero3Fragment = CasillasGordo.NewInstance(3,
                                                              _tablero3List,
                                                              _clave);
            if (_tablero4Fragment == null)
                _tablero4Fragment = CasillasGordo.NewInstance(4,
                                                              _tablero4List,
                                                              _clave);
            if (_tablero5Fragment == null)
                _tablero5Fragment = CasillasGordo.NewInstance(5,
                                                              _tablero5List,
                                                              _clave);

            var adapter = new MainActivity.SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(_tablero1Fragment,
                                "Apuesta 1");
            adapter.addFragment(_tablero2Fragment,
                                "Apuesta 2");
            adapter.addFragment(_tablero3Fragment,
                                "Apuesta 3");
            adapter.addFragment(_tablero4Fragment,
                                "Apuesta 4");
            adapter.addFragment(_tablero5Fragment,
                                "Apuesta 5");
            viewPager.Adapter = adapter;
        }

        [Export("click_jugar")]
        public void click_jugar(Android.Views.View v)
        {
            // Nothing is sent unless some board has a price.
            if (PrecioTotal > 0)
            {
                var intent = new Intent();

                var bundle = new Bundle();

                // Board 1 is sent with 5 or more numbers when no other board has a price, which is
                // how a multiple bet is passed on; otherwise it is sent only when it has exactly 5
                // numbers and the other prices do not sum below zero.
                if (precio2 + precio3 + precio4 + precio5 == 0 && _tablero1List.Count >= 5)
                {
                    bundle.PutString("jugada1",
                                     string.Join(",",
                                                 _tablero1List));
                }
                else
                if (precio2 + precio3 + precio4 + precio5 >= 0 && _tablero1List.Count == 5)
                {
                    bundle.PutString("jugada1",
                                     string.Join(",",
                                                 _tablero1List));
                }

                // Boards 2 to 5 are sent by count, not price: only those with exactly 5 numbers,
                // e.g. ["4","9","15","33","50"] becomes "4,9,15,33,50".
                if (_tablero2List.Count == 5)
                {
                    bundle.PutString("jugada2",
                                     string.Join(",",
                                                 _tablero2List));
                }

                if (_tablero3List.Count == 5)
                {
                    bundle.PutString("jugada3",
                                     string.Join(",",
                                                 _tablero3List));
                }

                if (_tablero4List.Count == 5)
                {
                    bundle.PutString("jugada4",
                                     string.Join(",",
                                                 _tablero4List));
                }

                if (_tablero5List.Count == 5)
                {
                    bundle.PutString("jugada5",
                                     string.Join(",",
                                                 _tablero5List));
                }
                // The key is always sent as text, "-1" when none is picked.
                bundle.PutString("clave",
                                 _clave.ToString());

                intent.PutExtras(bundle);

                SetResult(Result.Ok,
                          intent);
                Finish();
            }
            else
            {
                Toast.MakeText(this,
                               "No se ha completado ninguna apuesta",
                               ToastLength.Long).Show();
            }
        }

        [Export("click_aleatorio")]
        public void click_aleatorio(Android.Views.View v)
        {
            // Random fill and clearing are both done by the base class.
            ClickRandom();
        }

        [Export("click_borrar")]
        public void click_borrar(Android.Views.View v)
        {
            ClickBorrar();
        }

        /// <summary>
        /// Toggles the shared key. Tapping the button whose text equals the stored key frees it and
        /// sets _clave to -1. Any other key becomes the new one; on the first page the old key
        /// button is first tapped again through this method, which frees it when its text matches
        /// the stored value, so only one key shows as selected.
        /// </summary>
        [Export("click_casilla_clave")]
        public override void click_casilla_clave(Android.Views.View v)
        {
            Button btn = v as Button;

            if (_clave.ToString() == btn.Text)
            {
                btn.SetBackgroundResource(Resource.Drawable.stroke_bg);
                btn.SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));
                _clave = -1;
            }
            else
            {
                if (_clave != -1 && _mViewPager.CurrentItem == 0)
                {
                    // The stored key is used directly as an index, e.g. key 3 taps botonesClave at
                    // index 3; only board 1's fragment is repainted this way.
                    click_casilla_clave(_tablero1Fragment.botonesClave.ElementAt(_clave));
                }

                btn.SetBackgroundResource(Resource.Drawable.stroke_bg_selected);
                btn.SetTextColor(Android.Graphics.Color.White);
                // A non-numeric button text makes int.Parse throw.
                _clave = int.Parse(btn.Text);
            }

            // The key feeds every board's price, so all totals can change here.
            GetPrice();
        }

        [Export("click_casilla")]
        public void click_casilla(Android.Views.View v)
        {
            ClickCasilla(v);
        }

        /// <summary>
        /// Toggles one number with the same rules as the Euromillones boards: removals always pass,
        /// other boards refuse picks while board 1 is multiple, board 1 refuses a sixth number
        /// while another board is priced, and TableroUtils with the Gordo limits decides whether
        /// one more fits.
        /// </summary>
        public override void doCasilla(System.Collections.Generic.List<string> lista,Button btn,int pos)
        {
            if (lista.Contains(btn.Text))
            {
                lista.Remove(btn.Text);
                btn.SetBackgroundResource(Resource.Drawable.stroke_bg);
                btn.SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));
            }
            else
            {
                if (multiple && pos != 1)
                {
                    Toast.MakeText(this,
                                   "Sólo se permite una apuesta múltiple por boleto",
                                   ToastLength.Short).Show();
                    return;
                }

                // Example: board 1 holds 5 numbers and board 4 is priced; a sixth tap on board 1
                // shows the toast and changes nothing.
                if (pos == 1 && lista.Count == 5)
                {
                    if (precio2 > 0 || 
                        precio3>0 || 
                        precio4>0 || 
                        precio5>0
                       )
                    {
                        Toast.MakeText(this,
                                       "No puedes jugar una múltiple si has completado más apuestas en el boleto",
                                       ToastLength.Long).Show();
                        return;
                    }
                }

                // Gets the 0-based page index, while pos counts from 1.
                if (TableroUtils.PuedeAnyadirCasilla(TipoJuego.Gordo, lista.Count, _mViewPager.CurrentItem))
                {
                    lista.Add(btn.Text);
                    btn.SetBackgroundResource(Resource.Drawable.stroke_bg_selected);
                    btn.SetTextColor(Android.Graphics.Color.White);
                }
                else
                {
                    Toast.MakeText(this,
                                   "Ya has seleccionado todas las casillas ;)",
                                   ToastLength.Short).Show();
                }
            }

            // Runs only after a removal or a successful add; the early returns above skip it.
            GetPrice();
        }

        /// <summary>
        /// Prices each board from its number count and the shared key, so a board with no numbers
        /// is still priced from (0, _clave); the sum is shown and checked by click_jugar.
        /// </summary>
        public override void GetPrice()
        {
            precio1 = 0;
            precio2 = 0;
            precio3 = 0;
            precio4 = 0;
            precio5 = 0;

            precio1 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioElGordo(_tablero1List.Count,
                                                                       _clave);
            precio2 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioElGordo(_tablero2List.Count,
                                                                       _clave);
            precio3 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioElGordo(_tablero3List.Count,
                                                                       _clave);
            precio4 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioElGordo(_tablero4List.Count,
                                                                       _clave);
            precio5 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioElGordo(_tablero5List.Count,
                                                                       _clave);
            PrecioTotal = precio1 + precio2 + precio3 + precio4 + precio5;
            _importe.Text = PrecioTotal + "€";

            // Only the first board's price sets the multiple flag, with 1.5 as the limit here
            // instead of 2.5 for Euromillones.
            if (precio1 > 1.5)
            {
                multiple = true;
            }
            else
            {
                multiple = false;
            }
        }
    }
}
