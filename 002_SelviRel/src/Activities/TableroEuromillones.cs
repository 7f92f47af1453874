/*
 * Runs the Euromillones ticket screen: five pager pages, each a board whose numbers and stars are
 * held in two string lists. Taps on a number or star are routed by the visible page to doCasilla
 * or doCasillaStar, which toggle the pick in that board's list, restyle the button and reprice.
 * GetPrice rebuilds the five prices, the total and the multiple flag that the next tap checks, so
 * every change to a list must be followed by it. Play packs the priced boards into the result
 * intent and closes the screen.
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
using System.Linq;

namespace SelviRel.Activities
{
    /// <summary>
    /// The board lists, fragments, prices and multiple flag used here are not declared in this
    /// class and come from BaseTableroActivity.
    /// </summary>
    [Activity(Label = "TableroEuromillones", Theme = "@style/AppTheme")]
    public class TableroEuromillones : BaseTableroActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_tablero_euromillones);
            initToolBar();
            InitBoard(TipoJuego.Euromillones);

            // Keeps the header in step with the visible page: index 0 shows "Apuesta 1" and the
            // numero1 image, up to index 4 with "Apuesta 5"; any other index changes only the
            // text.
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
        /// Creates each board fragment only while its field is still null, passing the board's own
        /// number and star lists so it shows the picks already held, then adds them in order so
        /// page index N is board N+1, as every switch below assumes.
        /// </summary>
        public override void SetupViewPager(ViewPager viewPager)
        {
            if (_tablero1Fragment == null)
                _tablero1Fragment = CasillasEuromillones.NewInstance(1,
                                                         _tablero1List,_tablero1ListStars);
            if (_tablero2Fragment == null)
                _tablero2Fragment = CasillasEuromillones.NewInstance(2,
                                                         _tablero2List,_tablero2ListStars);
            if (_tablero3Fragment == null)
                _tablero3Fragment = CasillasEuromillones.NewInstance(3,
                                                         _tablero3List,_tablero3ListStars);
            if (_tablero4Fragment == null)
                _tablero4Fragment = CasillasEuromillones.NewInstance(4,
                                                         _tablero4List,_tablero4ListStars);
            if (_tablero5Fragment == null)
                _tablero5Fragment = CasillasEuromillones.NewInstance(5,
                                                         _tablero5List,_tablero5ListStars);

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
            // Play only proceeds when at least one board has a price; otherwise a toast is shown
            // and the screen stays open.
            if (PrecioTotal > 0)
            {
                var intent = new Intent();

                var bundle = new Bundle();
                // Only boards with a price are sent, each as two comma-joined strings, e.g.
                // numbers ["3","17","22","30","41"] become "3,17,22,30,41" under jugada1 and the
                // stars go under jugada1star.
                if (precio1 > 0)
                {
                    bundle.PutString("jugada1",
                                     string.Join(",",
                                                 _tablero1List));
                    bundle.PutString("jugada1star",
string.Join(",",
            _tablero1ListStars));
                }

                if (precio2 > 0)
                {
                    bundle.PutString("jugada2",
                                     string.Join(",",
                                                 _tablero2List));
                    bundle.PutString("jugada2star",
                                     string.Join(",",
                                                 _tablero2ListStars));
                }

                if (precio3 > 0)
                {
                    bundle.PutString("jugada3",
                                     string.Join(",",
                                                 _tablero3List));
                    bundle.PutString("jugada3star",
                                     string.Join(",",
                                                 _tablero3ListStars));
                }

                if (precio4 > 0)
                    {
                    bundle.PutString("jugada4",
                                     string.Join(",",
                                                 _tablero4List));
                    bundle.PutString("jugada4star",
                                     string.Join(",",
                                                 _tablero4ListStars));
                    }

                    if (precio5 > 0)
                {
                    bundle.PutString("jugada5",
                                     string.Join(",",
                                                 _tablero5List));
                    bundle.PutString("jugada5star",
                                     string.Join(",",
                                                 _tablero5ListStars));
                    }

                intent.PutExtras(bundle);

                // The picks reach the caller only through this result intent; Finish closes the
                // screen right after.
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
            // Only the visible board is filled; page indexes outside 0 to 4 do nothing.
            switch (_mViewPager.CurrentItem)
            {
                case 0:
                    doAleatorio(_tablero1List,_tablero1ListStars,
                                _tablero1Fragment);
                    break;
                case 1:
                    doAleatorio(_tablero2List,_tablero2ListStars,
                                _tablero2Fragment);
                    break;
                case 2:
                    doAleatorio(_tablero3List,_tablero3ListStars,
                                _tablero3Fragment);
                    break;
                case 3:
                    doAleatorio(_tablero4List,_tablero4ListStars,
                                _tablero4Fragment);
                    break;
                case 4:
                    doAleatorio(_tablero5List,_tablero5ListStars,
                                _tablero5Fragment);
                    break;
            }
        }

        /// <summary>
        /// Fills a board with 5 random numbers and 2 random stars. The board is cleared first, then
        /// each value is applied by simulating a tap on its button, so the normal checks, styling
        /// and price update run for every pick.
        /// </summary>
        public void doAleatorio(System.Collections.Generic.List<string> lista,System.Collections.Generic.List<string> listaStars,
                                BaseCasillasFragment fragment)
        {
            // The returned values count from 1 and are turned into button indexes below.
            System.Collections.Generic.List<int> aleatorios = TableroUtils.EuromillonesAleatorio(5);
            System.Collections.Generic.List<int> aleatoriosStar = TableroUtils.EuromillonesEstrellasAleatorio(2);

            // Clearing first makes the random picks replace the current ones instead of adding to
            // them.
            doBorrar(lista,listaStars,fragment);

            for (var i = 0; i < 5; i++)
            {
                // Number 17 taps the button at index 16; the tap goes through click_casilla, which
                // picks the board from the visible page, so that page must still be the one whose
                // lists were passed in.
                click_casilla(fragment.botonesNumeros.ElementAt(aleatorios[i] - 1));
            }

            for (var i = 0; i < 2; i++)
            {
                // Same mapping for stars: star 2 taps the button at index 1 of the star row.
                click_casilla_star(fragment.botonesStar.ElementAt(aleatoriosStar[i] - 1));
            }
        }

        [Export("click_borrar")]
        public void click_borrar(Android.Views.View v)
        {
            switch (_mViewPager.CurrentItem)
            {
                case 0:
                    doBorrar(_tablero1List,_tablero1ListStars,
                             _tablero1Fragment);
                    break;
                case 1:
                    doBorrar(_tablero2List,_tablero2ListStars,
                             _tablero2Fragment);
                    break;
                case 2:
                    doBorrar(_tablero3List,_tablero3ListStars,
                             _tablero3Fragment);
                    break;
                case 3:
                    doBorrar(_tablero4List,_tablero4ListStars,
                             _tablero4Fragment);
                    break;
                case 4:
                    doBorrar(_tablero5List,_tablero5ListStars,
                             _tablero5Fragment);
                    break;
            }

            // Clearing changes the counts, so the price and multiple flag are rebuilt here;
            // doBorrar itself does not reprice.
            GetPrice();
        }

        /// <summary>
        /// Clears both the button styling on the fragment and the backing lists, so the view and
        /// the lists stay in step.
        /// </summary>
        public void doBorrar(System.Collections.Generic.List<string> lista, System.Collections.Generic.List<string> listaStars,
                             BaseCasillasFragment fragment)
        {
            fragment.ClearBoard();
            lista.Clear();

            fragment.ClearBoardStars();
            listaStars.Clear();
        }

        [Export("click_casilla_star")]
        public void click_casilla_star(Android.Views.View v)
        {
            Button btn = v as Button;
            // The page index picks the board's star list, and pos is passed counting from 1 so
            // doCasillaStar can tell the first board apart.
            switch (_mViewPager.CurrentItem)
            {
                case 0:
                    doCasillaStar(_tablero1ListStars,
                              btn, 1);
                    break;
                case 1:
                    doCasillaStar(_tablero2ListStars,
                              btn, 2);
                    break;
                case 2:
                    doCasillaStar(_tablero3ListStars,
                              btn, 3);
                    break;
                case 3:
                    doCasillaStar(_tablero4ListStars,
                              btn, 4);
                    break;
                case 4:
                    doCasillaStar(_tablero5ListStars,
                              btn, 5);
                    break;
            }

            // Runs even when doCasillaStar returns early without pricing, so the total is
            // refreshed after every tap.
            GetPrice();
        }

        [Export("click_casilla")]
        public void click_casilla(Android.Views.View v)
        {
            Button btn = v as Button;
            // Same routing as the star taps, but to the number lists.
            switch (_mViewPager.CurrentItem)
            {
                case 0:
                    doCasilla(_tablero1List,
                              btn, 1);
                    break;
                case 1:
                    doCasilla(_tablero2List,
                              btn, 2);
                    break;
                case 2:
                    doCasilla(_tablero3List,
                              btn, 3);
                    break;
                case 3:
                    doCasilla(_tablero4List,
                              btn, 4);
                    break;
                case 4:
                    doCasilla(_tablero5List,
                              btn, 5);
                    break;
            }

            GetPrice();
        }

        /// <summary>
        /// Toggles one number on a board. A picked number is removed and restyled as free. A new
        /// number is refused when the first board already holds a multiple and this is another
        /// board, or when the first board already has 5 numbers and another board has a price,
        /// since a sixth number would make board 1 multiple. Otherwise TableroUtils decides from
        /// the count and page index whether one more fits.
        /// </summary>
        public override void doCasilla(System.Collections.Generic.List<string> lista, Button btn, int pos)
        {
            // The list holds button texts, so membership is checked by the label shown.
            if (lista.Contains(btn.Text))
            {
                lista.Remove(btn.Text);
                btn.SetBackgroundResource(Resource.Drawable.stroke_bg);
                btn.SetTextColor(ColorUtilsAndroid.GetColorRedDark());
            }
            else
            {
                // While board 1 is multiple, other boards may still lose picks through the branch
                // above but cannot gain any.
                if (multiple && pos != 1)
                {
                    Toast.MakeText(this,
                                   "Sólo se permite una apuesta múltiple por boleto",
                                   ToastLength.Short).Show();
                    return;
                }

                // Example: board 1 has 5 numbers and board 3 is priced; tapping a sixth number on
                // board 1 shows the toast and leaves the list at 5.
                if (pos == 1 && lista.Count == 5)
                {
                    if (precio2 > 0 ||
                        precio3 > 0 ||
                        precio4 > 0 ||
                        precio5 > 0
                    )
                    {
                        Toast.MakeText(this,
                                       "No puedes jugar una múltiple si has completado más apuestas en el boleto",
                                       ToastLength.Long).Show();
                        return;
                    }
                }

                // Receives the 0-based page index, unlike pos, which counts from 1.
                if (TableroUtils.PuedeAnyadirCasilla(TipoJuego.Euromillones,
                                                     lista.Count,
                                                     _mViewPager.CurrentItem))
                {
                    lista.Add(btn.Text);
                    btn.SetBackgroundResource(Resource.Drawable.stroke_bg_selected_euromillones);
                    btn.SetTextColor(Android.Graphics.Color.White);
                }
                else
                {
                    Toast.MakeText(this,
                                   "Ya has seleccionado todas las casillas ;)",
                                   ToastLength.Short).Show();
                }
            }

            // Runs after a removal or a successful add; the early returns skip it and leave
            // repricing to click_casilla.
            GetPrice();
        }

        /// <summary>
        /// Star counterpart of doCasilla with the same rules, except that the first board turns
        /// multiple at a third star, when it already holds 2.
        /// </summary>
        public void doCasillaStar(System.Collections.Generic.List<string> lista, Button btn,int pos)
        {
            if (lista.Contains(btn.Text))
            {
                lista.Remove(btn.Text);
                btn.SetBackgroundResource(Resource.Drawable.stroke_bg_star);
                // A freed star gets the star background and its own red text instead of the number
                // styling.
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

                // Example: board 1 has 2 stars and board 2 is priced; a third star on board 1 is
                // refused.
                if (pos == 1 && lista.Count == 2)
                {
                    if (precio2 > 0 ||
                        precio3 > 0 ||
                        precio4 > 0 ||
                        precio5 > 0
                    )
                    {
                        Toast.MakeText(this,
                                       "No puedes jugar una múltiple si has completado más apuestas en el boleto",
                                       ToastLength.Long).Show();
                        return;
                    }
                }

                // Stars use the EuromillonesStars limits, not the Euromillones ones.
                if (TableroUtils.PuedeAnyadirCasilla(TipoJuego.EuromillonesStars,
                                                     lista.Count,
                                                     _mViewPager.CurrentItem))
                {
                    lista.Add(btn.Text);
                    btn.SetBackgroundResource(Resource.Drawable.stroke_bg_selected_star);
                    btn.SetTextColor(Android.Graphics.Color.White);
                }
                else
                {
                    Toast.MakeText(this,
                                   "Ya has seleccionado todas las casillas ;)",
                                   ToastLength.Short).Show();
                }
            }

            GetPrice();
        }

        /// <summary>
        /// Recomputes every board from its list sizes alone, so it can be called after any change
        /// and in any order.
        /// </summary>
        public override void GetPrice()
        {
            precio1 = 0;
            precio2 = 0;
            precio3 = 0;
            precio4 = 0;
            precio5 = 0;

            // Each price comes from one board's number and star counts, e.g. a board with 5
            // numbers and 2 stars is priced from (5, 2).
            precio1 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioEuromillones(_tablero1List.Count,
                                                                        _tablero1ListStars.Count);
            precio2 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioEuromillones(_tablero2List.Count,
                                                                            _tablero2ListStars.Count);
            precio3 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioEuromillones(_tablero3List.Count,
                                                                            _tablero3ListStars.Count);
            precio4 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioEuromillones(_tablero4List.Count,
                                                                            _tablero4ListStars.Count);
            precio5 = CalnoNex.Utils.PreciosUtil.ObtenerPrecioEuromillones(_tablero5List.Count,
                                                                            _tablero5ListStars.Count);
            // The total shown and the one checked by click_jugar are the same field, set here.
            PrecioTotal = precio1 + precio2 + precio3 + precio4 + precio5;
            _importe.Text = PrecioTotal + "€";

            // Only the first board's price sets the multiple flag; above 2.5 the other boards
            // refuse new picks.
            if (precio1 > 2.5)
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
