/*
 * Hosts up to eight lottery boards as pages of a ViewPager and keeps each board's picked numbers
 * as string lists. InitBoard must run first: it finds the views, fills the lists from
 * comma-separated Intent extras, reads the Gordo key, then calls the SetupViewPager and GetPrice
 * hooks. Subclasses supply those hooks plus doCasilla and click_casilla_clave, and must assign the
 * fragment fields. The clear, random and tap handlers act on the list and fragment matching the
 * pager's current page. Every path that changes a board through ClickCasilla ends in a GetPrice
 * call, so the shown price follows each change.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Support.V4.View;
using Android.Widget;
using SelviRel.utils;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Android.Support.V4.App;
using Android.OS;
using Android.Content.Res;

namespace SelviRel.Activities
{
    [Activity(Label = "BaseTableroActivity", Theme = "@style/AppTheme")]
    public class BaseTableroActivity : BaseActivity
    {
        /// <summary>
        /// Each list holds the picked numbers of one board as strings. The Stars lists exist only
        /// for Euromillones and cover just five boards.
        /// </summary>
        protected List<string> _tablero1List, _tablero2List, _tablero3List, _tablero4List, _tablero5List, _tablero6List, _tablero7List, _tablero8List,
            _tablero1ListStars, _tablero2ListStars, _tablero3ListStars, _tablero4ListStars, _tablero5ListStars;

        /// <summary>
        /// Shows the amount; nothing in this class writes it, so it is left to the GetPrice
        /// overrides.
        /// </summary>
        protected TextView _importe;
        protected TextView _apuesta;
        protected ViewPager _mViewPager;
        protected ImageView ApuestaIMG;

        /// <summary>
        /// Price fields are only declared here; subclasses compute and use them in their GetPrice
        /// overrides.
        /// </summary>
        protected double PrecioTotal;
        protected double precio1, precio2, precio3, precio4, precio5, precio6, precio7, precio8;

        protected bool multiple;

        /// <summary>
        /// One fragment per page, indexed the same way as the lists; this class never assigns them,
        /// so they must be set (for example in SetupViewPager) before any clear, random or tap
        /// handler runs.
        /// </summary>
        protected BaseCasillasFragment _tablero1Fragment, _tablero2Fragment, _tablero3Fragment, _tablero4Fragment, _tablero5Fragment, _tablero6Fragment, _tablero7Fragment, _tablero8Fragment;

        protected TipoJuego _tipoJuego;
        /// <summary>
        /// Index of the chosen Gordo key button, or -1 when no key is chosen; it is set only for
        /// Gordo.
        /// </summary>
        protected int _clave;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        /// <summary>
        /// Must be called after the layout holding importe, container, apuesta and ZonaApuesta is
        /// set, since it looks those views up here and later steps use them.
        /// </summary>
        public void InitBoard(TipoJuego tipoJuego)
        {
            _tipoJuego = tipoJuego;
            _importe = FindViewById<TextView>(Resource.Id.importe);
            _mViewPager = FindViewById<ViewPager>(Resource.Id.container);
            _apuesta = FindViewById<TextView>(Resource.Id.apuesta);
            ApuestaIMG = FindViewById<ImageView>(Resource.Id.ZonaApuesta);

            // All eight lists start empty, so the handlers below never see a null list even when
            // fewer boards arrive through the Intent.
            _tablero1List = new List<string>();
            _tablero2List = new List<string>();
            _tablero3List = new List<string>();
            _tablero4List = new List<string>();
            _tablero5List = new List<string>();
            _tablero6List = new List<string>();
            _tablero7List = new List<string>();
            _tablero8List = new List<string>();

            // A missing extra becomes the sentinel "Error"; an extra whose text really is "Error"
            // is treated as missing too.
            string tablero1 = Intent.GetStringExtra("tablero1") ?? "Error";
            string tablero2 = Intent.GetStringExtra("tablero2") ?? "Error";
            string tablero3 = Intent.GetStringExtra("tablero3") ?? "Error";
            string tablero4 = Intent.GetStringExtra("tablero4") ?? "Error";
            string tablero5 = Intent.GetStringExtra("tablero5") ?? "Error";
            string tablero6 = Intent.GetStringExtra("tablero6") ?? "Error";
            string tablero7 = Intent.GetStringExtra("tablero7") ?? "Error";
            string tablero8 = Intent.GetStringExtra("tablero8") ?? "Error";

            if (_tipoJuego == TipoJuego.Euromillones)
            {
                // Star lists start empty and are replaced below only for boards whose extra is
                // present.
                _tablero1ListStars = new List<string>();
                _tablero2ListStars = new List<string>();
                _tablero3ListStars = new List<string>();
                _tablero4ListStars = new List<string>();
                _tablero5ListStars = new List<string>();

                string tablero1star = Intent.GetStringExtra("tablero1star") ?? "Error";
                string tablero2star = Intent.GetStringExtra("tablero2star") ?? "Error";
                string tablero3star = Intent.GetStringExtra("tablero3star") ?? "Error";
                string tablero4star = Intent.GetStringExtra("tablero4star") ?? "Error";
                string tablero5star = Intent.GetStringExtra("tablero5star") ?? "Error";

                var estrella = new List<string>
                {
                    tablero1star,tablero2star,tablero3star,tablero4star,tablero5star
                };

                // Present star extras are packed to the front, so the first present one always
                // lands in board 1's list whatever its key.
                var estrellasPresentes = new List<string>();

                for (int i = 0; i < estrella.Count; i++)
                {
                    if (estrella[i] != "Error")
                    {
                        estrellasPresentes.Add(estrella[i]);
                    }
                }

                // Each present star string is split on commas, e.g. "2,9" becomes ["2","9"].
                for (int i = 0; i < estrellasPresentes.Count; i++)
                {
                    switch (i)
                    {
                        case 0:
                            _tablero1ListStars = new List<string>(estrellasPresentes[i].Split(','));
                            break;
                        case 1:
                            _tablero2ListStars = new List<string>(estrellasPresentes[i].Split(','));
                            break;
                        case 2:
                            _tablero3ListStars = new List<string>(estrellasPresentes[i].Split(','));
                            break;
                        case 3:
                            _tablero4ListStars = new List<string>(estrellasPresentes[i].Split(','));
                            break;
                        case 4:
                            _tablero5ListStars = new List<string>(estrellasPresentes[i].Split(','));
                            break;
                    }
                }
            }


            var positions = new List<string>
            {
                 tablero1,tablero2,tablero3,tablero4,tablero5,tablero6,tablero7,tablero8
            };

            // Missing boards are skipped rather than left as gaps: if only tablero2 = "3,7,12" is
            // present, it becomes _tablero1List = ["3","7","12"].
            var tablerosPresentes = new List<string>();

            for (int i = 0; i < positions.Count; i++)
            {
                if (positions[i] != "Error")
                {
                    tablerosPresentes.Add(positions[i]);
                }
            }

            // Positions beyond the eighth are ignored by the switch; an empty extra still yields a
            // one-element list holding "".
            for (int i = 0; i < tablerosPresentes.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        _tablero1List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                    case 1:
                        _tablero2List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                    case 2:
                        _tablero3List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                    case 3:
                        _tablero4List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                    case 4:
                        _tablero5List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                    case 5:
                        _tablero6List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                    case 6:
                        _tablero7List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                    case 7:
                        _tablero8List = new List<string>(tablerosPresentes[i].Split(','));
                        break;
                }
            }

            if (_tipoJuego == TipoJuego.Gordo)
            {
                // Defaults to -1 so an absent "clave" extra means no key; int.Parse throws if the
                // extra is present but not an integer.
                _clave = -1;
                string clave = Intent.GetStringExtra("clave") ?? "Error";

                if (clave != "Error")
                {
                    _clave = int.Parse(clave);
                }
            }

            // The pager is set up only after every list is filled, so its pages can read the
            // loaded boards; GetPrice then prices that loaded state.
            SetupViewPager(_mViewPager);

            GetPrice();

            _apuesta.Text = "Apuesta 1";

        }

        /// <summary>
        /// Hook for subclasses to build the pages; empty here.
        /// </summary>
        public virtual void SetupViewPager(ViewPager viewPager)
        {
        }

        /// <summary>
        /// Hook for subclasses to recompute and show the price; empty here, so the base class never
        /// changes the amount.
        /// </summary>
        public virtual void GetPrice()
        {
        }

        /// <summary>
        /// Clears the board of the visible page; page indices 0–7 map to boards 1–8 and other
        /// indices do nothing, followed by a price refresh.
        /// </summary>
        public void ClickBorrar()
        {
            switch (_mViewPager.CurrentItem)
            {
                case 0:
                    DoBorrar(_tablero1List, _tablero1Fragment);
                    break;
                case 1:
                    DoBorrar(_tablero2List, _tablero2Fragment);
                    break;
                case 2:
                    DoBorrar(_tablero3List, _tablero3Fragment);
                    break;
                case 3:
                    DoBorrar(_tablero4List, _tablero4Fragment);
                    break;
                case 4:
                    DoBorrar(_tablero5List, _tablero5Fragment);
                    break;
                case 5:
                    DoBorrar(_tablero6List, _tablero6Fragment);
                    break;
                case 6:
                    DoBorrar(_tablero7List, _tablero7Fragment);
                    break;
                case 7:
                    DoBorrar(_tablero8List, _tablero8Fragment);
                    break;
            }

            GetPrice();
        }

        /// <summary>
        /// Fills the visible page's board with random numbers by calling DoRandom with the matching
        /// list and fragment.
        /// </summary>
        public void ClickRandom()
        {
            switch (_mViewPager.CurrentItem)
            {
                case 0:
                    DoRandom(_tablero1List, _tablero1Fragment);
                    break;
                case 1:
                    DoRandom(_tablero2List, _tablero2Fragment);
                    break;
                case 2:
                    DoRandom(_tablero3List, _tablero3Fragment);
                    break;
                case 3:
                    DoRandom(_tablero4List, _tablero4Fragment);
                    break;
                case 4:
                    DoRandom(_tablero5List, _tablero5Fragment);
                    break;
                case 5:
                    DoRandom(_tablero6List, _tablero6Fragment);
                    break;
                case 6:
                    DoRandom(_tablero7List, _tablero7Fragment);
                    break;
                case 7:
                    DoRandom(_tablero8List, _tablero8Fragment);
                    break;
            }
        }

        /// <summary>
        /// Removes a board's picks by sending each stored number's button through ClickCasilla, so
        /// the subclass's doCasilla sees the change.
        /// </summary>
        public void DoBorrar(List<string> lista, BaseCasillasFragment fragment)
        {
            for (int i = 0; i < lista.Count; i++)
            {
                // Numbers are 1-based and buttons 0-based: stored "7" selects element 6 of
                // botonesNumeros.
                ClickCasilla(fragment.botonesNumeros.ElementAt(int.Parse(lista[i]) - 1));
                fragment.ClearBoard();
                lista.Clear();
            }

            // The Gordo key number lives only on the first page, so it is reset only there.
            if (_tipoJuego == TipoJuego.Gordo)
                if (_mViewPager.CurrentItem == 0)
                    if (_clave != -1)
                    {
                        // Unlike the numbers, the stored key is used as the button index directly,
                        // with no minus one.
                        click_casilla_clave(fragment.botonesClave.ElementAt(_clave));
                        _clave = -1;
                    }
        }

        public virtual void click_casilla_clave(View v)
        {
        }

        /// <summary>
        /// Clears the board, then taps one button per random number so every pick goes through
        /// ClickCasilla and doCasilla as a user tap would.
        /// </summary>
        public void DoRandom(List<string> lista, BaseCasillasFragment fragment)
        {
            List<int> randomNumbers = new List<int>();

            int limit = 0;

            // Only Primitiva, Bonoloto and Gordo get numbers; for any other game the list stays
            // empty, so the board is cleared and nothing is picked.
            if (_tipoJuego == TipoJuego.Primitiva || _tipoJuego == TipoJuego.Bonoloto)
            {
                randomNumbers = TableroUtils.BonolotoPrimitivaAleatorio(6);
            }
            else if (_tipoJuego == TipoJuego.Gordo)
            {
                // For Gordo the list's last entry is treated as the key. The code reads index 5,
                // so it needs at least six entries.
                randomNumbers = TableroUtils.ElGordoAleatorio(5);
            }

            // Clearing comes before the new taps so the old picks are removed first.
            DoBorrar(lista, fragment);
            limit = randomNumbers.Count;

            // For Gordo the last entry is the key, so it is left out of the number taps.
            if (_tipoJuego == TipoJuego.Gordo)
                limit--;

            for (int i = 0; i < limit; i++)
            {
                ClickCasilla(fragment.botonesNumeros.ElementAt(randomNumbers[i] - 1));
            }

            if (_tipoJuego == TipoJuego.Gordo)
            {
                // On page 0 an existing key is cleared first, then the new random key is tapped
                // and stored in _clave; on other pages the random key is not used.
                if (_clave != -1)
                    if (_mViewPager.CurrentItem == 0)
                    {
                        click_casilla_clave(_tablero1Fragment.botonesClave.ElementAt(_clave));
                        _clave = -1;
                    }
                if (_mViewPager.CurrentItem == 0)
                {
                    click_casilla_clave(_tablero1Fragment.botonesClave.ElementAt(randomNumbers[5]));
                    _clave = randomNumbers[5];
                }
            }
        }

        /// <summary>
        /// Routes a tap to doCasilla with the visible page's list and its 1-based board number,
        /// then refreshes the price.
        /// </summary>
        public virtual void ClickCasilla(View v)
        {
            // A view that is not a Button reaches doCasilla as null.
            Button btn = v as Button;
            switch (_mViewPager.CurrentItem)
            {
                case 0:
                    doCasilla(_tablero1List, btn, 1);
                    break;
                case 1:
                    doCasilla(_tablero2List, btn, 2);
                    break;
                case 2:
                    doCasilla(_tablero3List, btn, 3);
                    break;
                case 3:
                    doCasilla(_tablero4List, btn, 4);
                    break;
                case 4:
                    doCasilla(_tablero5List, btn, 5);
                    break;
                case 5:
                    doCasilla(_tablero6List, btn, 6);
                    break;
                case 6:
                    doCasilla(_tablero7List, btn, 7);
                    break;
                case 7:
                    doCasilla(_tablero8List, btn, 8);
                    break;
            }

            GetPrice();
        }

        /// <summary>
        /// Hook where subclasses apply a tap to the board list; empty here.
        /// </summary>
        public virtual void doCasilla(List<string> lista, Button btn, int pos)
        {
        }
    }
}
