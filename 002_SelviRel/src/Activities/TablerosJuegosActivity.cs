/*
 * Two lottery board screens, a bare dialog fragment and an app-update screen. Each board activity
 * shows eight bet pages in a ViewPager. Each page's fragment gets the same string list the
 * activity later prices and submits, so numbers picked on a page are visible to the activity. Taps
 * on number buttons reach doCasilla, which changes a list and then calls GetPrice. GetPrice
 * recomputes the prices and the multiple flag that doCasilla reads on the next tap, so every edit
 * must end with GetPrice. The update activity downloads a package into memory, writes it to the
 * download folder and asks the system to open it, with a progress dialog fed by the WebClient
 * event.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using CalnoNex.Utils;
using RalsaRex.Enums;
using RalsaRex.Services;
using RalsaRex.Utils;
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading.Tasks;

namespace SelviRel.Activities
{
    /// <summary>
    /// Board activity for TipoJuego.Primitiva. The eight lists, fragments, precio fields,
    /// PrecioTotal and multiple all come from BaseTableroActivity, and this class only adds the
    /// per-game rules for picking, pricing and submitting.
    /// </summary>
    [Activity(Label = "TableroPrimitiva", Theme = "@style/AppTheme")]
    public class TableroPrimitiva : BaseTableroActivity
    {
        /// <summary>
        /// The layout is set before anything else, and the handler below dereferences _mViewPager,
        /// _apuesta and ApuestaIMG. InitBoard must therefore have left _mViewPager non-null by the
        /// time it is subscribed.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.activityTableroPrimitiva);

            initToolBar();

            InitBoard(TipoJuego.Primitiva);

            // The label shows the page as a 1-based bet number, so page 0 reads "Apuesta 1". The
            // switch picks the matching button image for pages 0 to 7; any other index still
            // updates the text but leaves the image as it was.
            this._mViewPager.PageSelected += (a, b) =>
            {
                _apuesta.Text = "Apuesta " + (this._mViewPager.CurrentItem + 1);
                switch (this._mViewPager.CurrentItem)
                {
                    case 0:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta1);
                        break;
                    case 1:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta2);
                        break;
                    case 2:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta3);
                        break;
                    case 3:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta4);
                        break;
                    case 4:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta5);
                        break;
                    case 5:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta6);
                        break;
                    case 6:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta7);
                        break;
                    case 7:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta8);
                        break;
                    default:
                        break;
                }
            };
        }

        /// <summary>
        /// Fragments are built only while their field is null, so a repeated call reuses the
        /// existing fragments and their lists instead of discarding the picks. Each fragment gets
        /// its 1-based board number and the very list object that GetPrice and click_jugar read
        /// later.
        /// </summary>
        public override void SetupViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            #region Fragments Instances

            if (_tablero1Fragment == null)
            {
                _tablero1Fragment = CasillasPrimitiva.NewInstance(1, _tablero1List);
            }
            if (_tablero2Fragment == null)
            {
                _tablero2Fragment = CasillasPrimitiva.NewInstance(2, _tablero2List);
            }
            if (_tablero3Fragment == null)
            {
                _tablero3Fragment = CasillasPrimitiva.NewInstance(3, _tablero3List);
            }
            if (_tablero4Fragment == null)
            {
                _tablero4Fragment = CasillasPrimitiva.NewInstance(4, _tablero4List);
            }
            if (_tablero5Fragment == null)
            {
                _tablero5Fragment = CasillasPrimitiva.NewInstance(5, _tablero5List);
            }
            if (_tablero6Fragment == null)
            {
                _tablero6Fragment = CasillasPrimitiva.NewInstance(6, _tablero6List);
            }
            if (_tablero7Fragment == null)
            {
                _tablero7Fragment = CasillasPrimitiva.NewInstance(7, _tablero7List);
            }
            if (_tablero8Fragment == null)
            {
                _tablero8Fragment = CasillasPrimitiva.NewInstance(8, _tablero8List);
            }
            // A fresh adapter is built on each call. The order of addFragment fixes the page
            // order, so page index n is board n+1, which the PageSelected handler and the
            // CurrentItem argument in doCasilla both rely on.
            MainActivity.SectionsPagerAdapter adapter = new MainActivity.SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(_tablero1Fragment, "Apuesta 1");
            adapter.addFragment(_tablero2Fragment, "Apuesta 2");
            adapter.addFragment(_tablero3Fragment, "Apuesta 3");
            adapter.addFragment(_tablero4Fragment, "Apuesta 4");
            adapter.addFragment(_tablero5Fragment, "Apuesta 5");
            adapter.addFragment(_tablero6Fragment, "Apuesta 6");
            adapter.addFragment(_tablero7Fragment, "Apuesta 7");
            adapter.addFragment(_tablero8Fragment, "Apuesta 8");

            #endregion Fragments Instances

            #region seting

            //SetupViewPager
            viewPager.Adapter = adapter;

            #endregion seting
        }

        /// <summary>
        /// The Export attribute publishes the method to Java under this name, so the layout can
        /// bind a button's click to it. Nothing is submitted unless the last GetPrice left
        /// PrecioTotal above zero; otherwise only a toast is shown.
        /// </summary>
        [Java.Interop.Export("click_jugar")]
        public void click_jugar(View v)
        {
            if (this.PrecioTotal > 0)
            {
                Intent resultData = new Intent();

                Bundle bundle = new Bundle();
                // Board 1 is packed in three cases. When boards 2 to 8 sum to zero, it is included
                // with 5 numbers or with 6 or more. With exactly 6 numbers it is included whatever
                // the other boards cost. For example, 7 numbers on board 1 with board 2 priced
                // means no "jugada1" key is written.
                if ((precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8) == 0L && _tablero1List.Count == 5)
                {
                    bundle.PutString("jugada1", string.Join(",", _tablero1List));
                }
                else if ((precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8) >= 0L && _tablero1List.Count == 6)
                {
                    bundle.PutString("jugada1", string.Join(",", _tablero1List));
                }
                else if ((precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8) == 0L && (_tablero1List.Count) >= 6)
                {
                    bundle.PutString("jugada1", string.Join(",", _tablero1List));
                }
                // Boards 2 to 8 are sent only with exactly 6 numbers, as one comma-joined string
                // in pick order, e.g. "3,17,22,31,40,45". Lists of any other size are left out of
                // the bundle.
                if (_tablero2List.Count == 6)
                {
                    bundle.PutString("jugada2", string.Join(",", _tablero2List));
                }
                if (_tablero3List.Count == 6)
                {
                    bundle.PutString("jugada3", string.Join(",", _tablero3List));
                }
                if (_tablero4List.Count == 6)
                {
                    bundle.PutString("jugada4", string.Join(",", _tablero4List));
                }
                if (_tablero5List.Count == 6)
                {
                    bundle.PutString("jugada5", string.Join(",", _tablero5List));
                }
                if (_tablero6List.Count == 6)
                {
                    bundle.PutString("jugada6", string.Join(",", _tablero6List));
                }
                if (_tablero7List.Count == 6)
                {
                    bundle.PutString("jugada7", string.Join(",", _tablero7List));
                }
                if (_tablero8List.Count == 6)
                {
                    bundle.PutString("jugada8", string.Join(",", _tablero8List));
                }
                resultData.PutExtras(bundle);
                // The result is set before Finish, so the calling activity gets the bundle with
                // Result.Ok when this screen closes.
                SetResult(Result.Ok, resultData);
                Finish();
            }
            else
            {
                Android.Widget.Toast.MakeText(this, "No se ha completado ninguna apuesta", Android.Widget.ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Random filling is done entirely by ClickRandom in the base class.
        /// </summary>
        [Java.Interop.Export("click_aleatorio")]
        public void click_aleatorio(View v)
        {
            ClickRandom();
        }

        /// <summary>
        /// Clearing is done entirely by ClickBorrar in the base class.
        /// </summary>
        [Java.Interop.Export("click_borrar")]
        public void click_borrar(View v)
        {
            ClickBorrar();
        }

        /// <summary>
        /// Number-button taps go to the base ClickCasilla; doCasilla below is this game's override
        /// of the base class hook that receives a list, a button and a pos.
        /// </summary>
        [Java.Interop.Export("click_casilla")]
        public void click_casilla(View v)
        {
            base.ClickCasilla(v);
        }

        /// <summary>
        /// Toggles the button's text in lista. Removing a number is always allowed. Adding a number
        /// passes up to three checks: the multiple flag, the seventh-number rule for pos 1, and
        /// TableroUtils.PuedeAnyadirCasilla. Because of the Contains test, the same number is never
        /// stored twice in one list.
        /// </summary>
        public override void doCasilla(List<string> lista, Android.Widget.Button btn, int pos)
        {
            #region APUESTAS

            // Deselecting restores the normal background and the text colour RGB(201, 23, 42).
            if (lista.Contains(btn.Text))
            {
                lista.Remove(btn.Text);
                btn.SetBackgroundResource(Resource.Drawable.boton_casilla_normal);
                btn.SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));
            }
            else
            {
                // The multiple flag comes from the previous GetPrice. While it is set, adding to
                // any pos other than 1 is refused; GetPrice still runs before returning so the
                // price display stays current.
                if (multiple == true && pos != 1)
                {
                    Android.Widget.Toast.MakeText(this, "Sólo se permite una apuesta múltiple por boleto", Android.Widget.ToastLength.Short).Show();
                    GetPrice();
                    return;
                }
                else if (pos == 1 && lista.Count == 6)
                {
                    if (precio2 > 0 || precio3 > 0 || precio4 > 0 || precio5 > 0 || precio6 > 0 || precio7 > 0 || precio8 > 0)
                    {
                        Android.Widget.Toast.MakeText(this, "No puedes jugar una múltiple si has completado más apuestas en el boleto", Android.Widget.ToastLength.Long).Show();
                        GetPrice();
                        return;
                    }
                }
                // The limit check is given the list's count before the add and the pager's current
                // page, not pos.
                if (TableroUtils.PuedeAnyadirCasilla(TipoJuego.Primitiva, lista.Count, _mViewPager.CurrentItem))
                {
                    lista.Add(btn.Text);
                    btn.SetBackgroundResource(Resource.Drawable.boton_casilla_pulsada);
                    btn.SetTextColor(Android.Graphics.Color.White);
                }
                else
                {
                    Android.Widget.Toast.MakeText(this, "Ya has seleccionado todas las casillas ;)", Android.Widget.ToastLength.Short).Show();
                }
            }

            #endregion APUESTAS
            // Reached after both adding and removing, so the total and the multiple flag always
            // match the lists after a change.
            GetPrice();
        }

        /// <summary>
        /// Boards 2 to 8 are priced first from their list sizes. Their sum decides how board 1 is
        /// priced: the extra true argument is passed only when that sum is zero. Board 1's price is
        /// then added, the total is shown with a euro sign, and multiple is derived from board 1's
        /// price alone.
        /// </summary>
        public override void GetPrice()
        {
            precio1 = 0;
            precio2 = 0;
            precio3 = 0;
            precio4 = 0;
            precio5 = 0;
            precio6 = 0;
            precio7 = 0;
            precio8 = 0;
            precio2 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero2List.Count);
            precio3 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero3List.Count);
            precio4 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero4List.Count);
            precio5 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero5List.Count);
            precio6 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero6List.Count);
            precio7 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero7List.Count);
            precio8 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero8List.Count);

            // PrecioTotal must hold only the boards 2 to 8 sum at this point, because the branch
            // below reads it before board 1 is added.
            PrecioTotal = (precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8);

            if (PrecioTotal > 0)
            {
                precio1 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero1List.Count);
            }
            else
            {
                precio1 = PreciosUtil.ObtenerPrecioPrimitiva(_tablero1List.Count, true);
            }

            PrecioTotal += precio1;

            _importe.Text = PrecioTotal.ToString() + "€";

            // For this game, multiple is set when board 1 costs more than 1. doCasilla reads it on
            // the next tap to block picks on other boards.
            if (precio1 > 1)
            {
                multiple = true;
            }
            else
            {
                multiple = false;
            }
        }
    }

    //---APUESTAS BONOLOTO---
    [Activity(Label = "TableroBonoloto", Theme = "@style/AppTheme")]
    public class TableroBonoloto : BaseTableroActivity
    {
        /// <summary>
        /// Same set-up as TableroPrimitiva, using the Bonoloto layout and game type, plus a
        /// page-view tracking call.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.activityTableroBonoloto);

            initToolBar();

            InitBoard(TipoJuego.Bonoloto);

            // Records a view of this board screen through the GASConnect singleton each time the
            // activity is created.
            GASConnect.GetGASInstance().Track_App_Page("Tablero Bonoloto");

            // Same mapping as the other board: 1-based label, and one button image for each of
            // pages 0 to 7.
            this._mViewPager.PageSelected += (a, b) =>
            {
                _apuesta.Text = "Apuesta " + (this._mViewPager.CurrentItem + 1);
                switch (this._mViewPager.CurrentItem)
                {
                    case 0:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta1);
                        break;
                    case 1:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta2);
                        break;
                    case 2:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta3);
                        break;
                    case 3:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta4);
                        break;
                    case 4:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta5);
                        break;
                    case 5:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta6);
                        break;
                    case 6:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta7);
                        break;
                    case 7:
                        ApuestaIMG.SetImageResource(Resource.Drawable.boton_apuesta8);
                        break;
                    default:
                        break;
                }
            };
        }

        /// <summary>
        /// Same lazy creation and page order as TableroPrimitiva, but with CasillasBonoloto
        /// fragments. Existing fragments and their shared lists survive repeated calls.
        /// </summary>
        public override void SetupViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            #region Fragments Instances

            if (_tablero1Fragment == null)
            {
                _tablero1Fragment = CasillasBonoloto.NewInstance(1, _tablero1List);
            }
            if (_tablero2Fragment == null)
            {
                _tablero2Fragment = CasillasBonoloto.NewInstance(2, _tablero2List);
            }
            if (_tablero3Fragment == null)
            {
                _tablero3Fragment = CasillasBonoloto.NewInstance(3, _tablero3List);
            }
            if (_tablero4Fragment == null)
            {
                _tablero4Fragment = CasillasBonoloto.NewInstance(4, _tablero4List);
            }
            if (_tablero5Fragment == null)
            {
                _tablero5Fragment = CasillasBonoloto.NewInstance(5, _tablero5List);
            }
            if (_tablero6Fragment == null)
            {
                _tablero6Fragment = CasillasBonoloto.NewInstance(6, _tablero6List);
            }
            if (_tablero7Fragment == null)
            {
                _tablero7Fragment = CasillasBonoloto.NewInstance(7, _tablero7List);
            }
            if (_tablero8Fragment == null)
            {
                _tablero8Fragment = CasillasBonoloto.NewInstance(8, _tablero8List);
            }
            MainActivity.SectionsPagerAdapter adapter = new MainActivity.SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(_tablero1Fragment, "Apuesta 1");
            adapter.addFragment(_tablero2Fragment, "Apuesta 2");
            adapter.addFragment(_tablero3Fragment, "Apuesta 3");
            adapter.addFragment(_tablero4Fragment, "Apuesta 4");
            adapter.addFragment(_tablero5Fragment, "Apuesta 5");
            adapter.addFragment(_tablero6Fragment, "Apuesta 6");
            adapter.addFragment(_tablero7Fragment, "Apuesta 7");
            adapter.addFragment(_tablero8Fragment, "Apuesta 8");

            #endregion Fragments Instances

            #region seting

            //SetupViewPager
            viewPager.Adapter = adapter;

            #endregion seting
        }

        /// <summary>
        /// Same packing rules as TableroPrimitiva.click_jugar. Board 1 depends on the other boards'
        /// sum and its own size, boards 2 to 8 need exactly 6 numbers, and a zero PrecioTotal only
        /// shows a toast.
        /// </summary>
        [Java.Interop.Export("click_jugar")]
        public void click_jugar(View v)
        {
            if (this.PrecioTotal > 0)
            {
                Intent resultData = new Intent();

                Bundle bundle = new Bundle();
                // With boards 2 to 8 at zero, board 1 is sent with 5 or more numbers; with exactly
                // 6 it is sent regardless of the other boards.
                if ((precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8) == 0L && _tablero1List.Count == 5)
                {
                    bundle.PutString("jugada1", string.Join(",", _tablero1List));
                }
                else if ((precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8) >= 0L && _tablero1List.Count == 6)
                {
                    bundle.PutString("jugada1", string.Join(",", _tablero1List));
                }
                else if ((precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8) == 0L && (_tablero1List.Count) >= 6)
                {
                    bundle.PutString("jugada1", string.Join(",", _tablero1List));
                }
                if (_tablero2List.Count == 6)
                {
                    bundle.PutString("jugada2", string.Join(",", _tablero2List));
                }
                if (_tablero3List.Count == 6)
                {
                    bundle.PutString("jugada3", string.Join(",", _tablero3List));
                }
                if (_tablero4List.Count == 6)
                {
                    bundle.PutString("jugada4", string.Join(",", _tablero4List));
                }
                if (_tablero5List.Count == 6)
                {
                    bundle.PutString("jugada5", string.Join(",", _tablero5List));
                }
                if (_tablero6List.Count == 6)
                {
                    bundle.PutString("jugada6", string.Join(",", _tablero6List));
                }
                if (_tablero7List.Count == 6)
                {
                    bundle.PutString("jugada7", string.Join(",", _tablero7List));
                }
                if (_tablero8List.Count == 6)
                {
                    bundle.PutString("jugada8", string.Join(",", _tablero8List));
                }
                resultData.PutExtras(bundle);
                SetResult(Result.Ok, resultData);
                Finish();
            }
            else
            {
                Android.Widget.Toast.MakeText(this, "No se ha completado ninguna apuesta", Android.Widget.ToastLength.Long).Show();
            }
        }

        [Java.Interop.Export("click_aleatorio")]
        public void click_aleatorio(View v)
        {
            ClickRandom();
        }

        [Java.Interop.Export("click_borrar")]
        public void click_borrar(View v)
        {
            ClickBorrar();
        }

        [Java.Interop.Export("click_casilla")]
        public void click_casilla(View v)
        {
            base.ClickCasilla(v);
        }

        /// <summary>
        /// Same toggle and refusal rules as the Primitiva version; only the game type passed to
        /// PuedeAnyadirCasilla differs.
        /// </summary>
        public override void doCasilla(List<string> lista, Android.Widget.Button btn, int pos)
        {
            #region APUESTAS

            if (lista.Contains(btn.Text))
            {
                lista.Remove(btn.Text);
                btn.SetBackgroundResource(Resource.Drawable.boton_casilla_normal);
                btn.SetTextColor(Android.Graphics.Color.Rgb(201, 23, 42));
            }
            else
            {
                // Refuses picks outside pos 1 while board 1 was priced as a multiple by the last
                // GetPrice.
                if (multiple == true && pos != 1)
                {
                    Android.Widget.Toast.MakeText(this, "Sólo se permite una apuesta múltiple por boleto", Android.Widget.ToastLength.Short).Show();
                    GetPrice();
                    return;
                }
                else if (pos == 1 && lista.Count == 6)
                {
                    if (precio2 > 0 || precio3 > 0 || precio4 > 0 || precio5 > 0 || precio6 > 0 || precio7 > 0 || precio8 > 0)
                    {
                        Android.Widget.Toast.MakeText(this, "No puedes jugar una múltiple si has completado más apuestas en el boleto", Android.Widget.ToastLength.Long).Show();
                        GetPrice();
                        return;
                    }
                }
                if (TableroUtils.PuedeAnyadirCasilla(TipoJuego.Bonoloto, lista.Count, _mViewPager.CurrentItem))
                {
                    lista.Add(btn.Text);
                    btn.SetBackgroundResource(Resource.Drawable.boton_casilla_pulsada);
                    btn.SetTextColor(Android.Graphics.Color.White);
                }
                else
                {
                    Android.Widget.Toast.MakeText(this, "Ya has seleccionado todas las casillas ;)", Android.Widget.ToastLength.Short).Show();
                }
            }

            #endregion APUESTAS
            // Runs after every accepted change so the total and the multiple flag follow the
            // lists.
            GetPrice();
        }

        /// <summary>
        /// Same pricing order as TableroPrimitiva.GetPrice, using ObtenerPrecioBonoloto. Board 1 is
        /// priced after boards 2 to 8, with the true argument only when their sum is zero.
        /// </summary>
        public override void GetPrice()
        {
            precio1 = 0;
            precio2 = 0;
            precio3 = 0;
            precio4 = 0;
            precio5 = 0;
            precio6 = 0;
            precio7 = 0;
            precio8 = 0;
            precio2 = PreciosUtil.ObtenerPrecioBonoloto(_tablero2List.Count);
            precio3 = PreciosUtil.ObtenerPrecioBonoloto(_tablero3List.Count);
            precio4 = PreciosUtil.ObtenerPrecioBonoloto(_tablero4List.Count);
            precio5 = PreciosUtil.ObtenerPrecioBonoloto(_tablero5List.Count);
            precio6 = PreciosUtil.ObtenerPrecioBonoloto(_tablero6List.Count);
            precio7 = PreciosUtil.ObtenerPrecioBonoloto(_tablero7List.Count);
            precio8 = PreciosUtil.ObtenerPrecioBonoloto(_tablero8List.Count);

            PrecioTotal = (precio2 + precio3 + precio4 + precio5 + precio6 + precio7 + precio8);

            if (PrecioTotal > 0)
            {
                precio1 = PreciosUtil.ObtenerPrecioBonoloto(_tablero1List.Count);
            }
            else
            {
                precio1 = PreciosUtil.ObtenerPrecioBonoloto(_tablero1List.Count, true);
            }

            PrecioTotal += precio1;

            _importe.Text = PrecioTotal.ToString() + "€";

            // The multiple cut-off for this game is 0.5 rather than the 1 used by
            // TableroPrimitiva.
            if (precio1 > 0.5)
            {
                multiple = true;
            }
            else
            {
                multiple = false;
            }
        }
    }

    //---APUESTAS EMBAJADORES---
    public class EmbajadorFragment : Android.App.DialogFragment
    {
        /// <summary>
        /// Holds the inflated layout from OnCreateView.
        /// </summary>
        private Android.Views.View view;

        public EmbajadorFragment()
        {
        }

        /// <summary>
        /// Returns the base dialog unchanged; all content comes from the view inflated in
        /// OnCreateView.
        /// </summary>
        public override Android.App.Dialog OnCreateDialog(Bundle savedInstanceState)
        {
            return base.OnCreateDialog(savedInstanceState);
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// attachToRoot is false because the fragment machinery adds the returned view to the
        /// container itself.
        /// </summary>
        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Bundle savedInstanceState)
        {
            view = inflater.Inflate(Resource.Layout.activityEmbajador, container, false);

            return view;
        }
    }

    //---Actualizacion Lite---
    [Activity(Theme = "@style/AppTheme", Label = "UpdateLiteActivity")]
    public class UpdateLiteActivity : BaseActivity
    {
        /// <summary>
        /// Static, so it is shared by every instance of this activity, and each OnCreate replaces
        /// it with a new ActualizacionService.
        /// </summary>
        private static IActualizacionService _service;
        /// <summary>
        /// Created for each download and shared with WebClient_DownloadProgressChanged, which
        /// writes its progress.
        /// </summary>
        private Android.App.ProgressDialog dialog;
        /// <summary>
        /// Assigned at the start of each download and joined with a dot to form the local file
        /// name.
        /// </summary>
        private string nombreFichero, extensionFichero;
        private Android.Webkit.WebView webView;

        /// <summary>
        /// The WebView gets a plain WebViewClient, so links open inside the view instead of an
        /// external browser. JavaScript and DOM storage are switched on before the page is loaded.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activityUpdateLite);

            initToolBar();

            _service = new ActualizacionService();

            webView = FindViewById<Android.Webkit.WebView>(Resource.Id.webView);
            webView.SetWebViewClient(new Android.Webkit.WebViewClient());
            webView.Settings.JavaScriptEnabled = true;
            webView.Settings.DomStorageEnabled = true;
            webView.Settings.AllowFileAccessFromFileURLs = true;
            webView.LoadUrl("https://www.youtube.com/embed/fetPhiCkMv0");
            webView.Settings.AllowUniversalAccessFromFileURLs = true;
        }

        /// <summary>
        /// Runs as async void because it is an exported click handler. The whole file is downloaded
        /// into memory, then written to the download folder, then opened with an install-view
        /// intent. Each failure stage shows an error title for 1.5 s, hides the dialog, shows a
        /// toast and returns.
        /// </summary>
        [Java.Interop.Export("descargar_update")]
        public async void descargar_update(Android.Views.View v)
        {
            nombreFichero = "loteriacalnonex";
            extensionFichero = "apk";

            WebClient webClient = new WebClient();

            // The file name is appended with no separator, so the string from ApiUtils.GetHostURL
            // must end with a slash for the file to resolve under it.
            var uri = new Uri(ApiUtils.GetHostURL() + "loteriacalnonex.apk");

            byte[] bytes = null;

            // Subscribed before the download starts, so the first progress events already reach
            // the dialog.
            webClient.DownloadProgressChanged += WebClient_DownloadProgressChanged;

            //Estas lineas solo son necesarias si tienes una barra de progreso!
            dialog = new Android.App.ProgressDialog(this);
            // A horizontal style shows a 0 to 100 bar, matching the ProgressPercentage values the
            // event handler writes.
            dialog.SetProgressStyle(Android.App.ProgressDialogStyle.Horizontal);
            dialog.SetTitle("Descargando...");
            // Not cancelable by back press or outside touch, so the dialog stays up until the code
            // hides it.
            dialog.SetCancelable(false);
            dialog.SetCanceledOnTouchOutside(false);
            //Con esta linea le decimos que aparezca!!
            dialog.Show();

            try
            {
                //descarga los bytes de forma INDEPENDIENTE.
                bytes = await webClient.DownloadDataTaskAsync(uri);
            }
            catch (System.Threading.Tasks.TaskCanceledException)
            {
                //The user clicked "Cancel"
                dialog.SetTitle("Error en la descarga");
                // The delay keeps the error title on screen for 1.5 seconds before the dialog
                // disappears.
                await Task.Delay(1500);
                dialog.Hide();
                Android.Widget.Toast.MakeText(this, "Error en la descarga", Android.Widget.ToastLength.Long).Show();
                return;
            }
            catch (Exception)
            {
                dialog.SetTitle("Error en la descarga");
                await Task.Delay(1500);
                dialog.Hide();
                // The bar is reset so a later attempt starts from zero.
                dialog.Progress = 0;
                Android.Widget.Toast.MakeText(this, "Error en la descarga", Android.Widget.ToastLength.Long).Show();
                return;
            }
            try
            {
                //La carpeta de descargas. Tienes más opciones en el visual studio cuando escribes Android.OS.Environment
                string myDownloadFolder = Android.OS.Environment.ExternalStorageDirectory + "/Download";

                //Mejor con Path.Combine ya que windows usa "\" y ubuntu o mac "/"
                string localFilename = nombreFichero + "." + extensionFichero;

                //Path.Combine va perfecto y te crea la ruta completa!
                string localPath = System.IO.Path.Combine(myDownloadFolder, localFilename);
                //Progress Dialog
                dialog.SetTitle("Descarga completada!");

                // FileMode.Create overwrites any earlier file with the same name, so repeated
                // downloads replace the previous package.
                System.IO.FileStream fs = new System.IO.FileStream(localPath, System.IO.FileMode.Create);

                // The whole in-memory buffer is written in one call; bytes is non-null here
                // because every download failure returned above.
                await fs.WriteAsync(bytes, 0, bytes.Length);

                fs.Close();

                dialog.Progress = 0;

                Intent i = new Intent(Intent.ActionView);

                // SetFlags replaces the flag set rather than adding to it, so the NewTask call
                // below leaves only NewTask in effect.
                i.SetFlags(ActivityFlags.ClearTop);

                // A file URI with the package-archive MIME type lets the system pick the app that
                // handles package installs.
                i.SetDataAndType(Android.Net.Uri.FromFile(new Java.IO.File(localPath)), "application/vnd.android.package-archive");

                // NewTask is required because the intent is started from the application context,
                // not from an activity.
                i.SetFlags(ActivityFlags.NewTask);

                Android.App.Application.Context.StartActivity(i);
            }
            catch (Exception ex)
            {
                // The full exception goes to the console, while the user only sees the permission
                // message below.
                System.Console.WriteLine("Excepción: " + ex.ToString());
                dialog.SetTitle("Error en la descarga");
                await Task.Delay(1500);
                dialog.Hide();
                dialog.Progress = 0;
                Android.Widget.Toast.MakeText(this, "No existen permisos para guardar la aplicación", Android.Widget.ToastLength.Long).Show();
                return;
            }
        }

        /// <summary>
        /// Copies the percentage to the dialog's bar and hides the dialog when it reaches 100,
        /// before the file is written.
        /// </summary>
        private void WebClient_DownloadProgressChanged(object sender, System.Net.DownloadProgressChangedEventArgs e)
        {
            dialog.Progress = e.ProgressPercentage;
            if (e.ProgressPercentage == 100)
            {
                dialog.Hide();
            }
        }
    }
}
