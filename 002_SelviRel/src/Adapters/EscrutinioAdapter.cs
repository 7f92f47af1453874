/*
 * Fills prize table rows with an amount and a category label chosen by game id and row position.
 * Each branch asks EscrutinioUtils for the label of its game type at this position. Some branches
 * put an ordinal in front of the label and some show it alone. For refund rows, a branch can
 * replace the amount with a fixed price. For ids other than the five handled, only the amount is
 * filled in.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RalsaRex.Enums;
using RalsaRex.Models;
using RalsaRex.Utils;
using System.Collections.Generic;

namespace SelviRel.Adapters
{
    /// <summary>
    /// Prize table adapter. Category labels come from the position and the game id, so items must
    /// be in category order. The game id is the server's: 1 Bonoloto, 3 Euromillones, 4 Primitiva,
    /// 5 El Gordo, 11 Quiniela.
    /// </summary>
    public class EscrutinioAdapter : BaseAdapter<Premio>
    {
        #region Atributos
        /// <summary>
        /// The list is kept as given, not copied, so changes made by the caller show up on the next
        /// redraw.
        /// </summary>
        private List<Premio> items;
        private Activity context;
        /// <summary>
        /// Selects the branch in GetView, and with it both the TipoJuego passed to EscrutinioUtils
        /// and the fixed refund amount.
        /// </summary>
        private int juegoID;
        #endregion

        #region Constructor
        public EscrutinioAdapter(Activity context, List<Premio> items, int juegoID)
        {
            this.context = context;
            this.items = items;
            this.juegoID = juegoID;
        }
        #endregion 

        #region Getters y setters
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Premio this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }
        #endregion 

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Premio item = items[position];
            View view = convertView;

            // A new row is inflated on every call; convertView is ignored.
            view = context.LayoutInflater.Inflate(Resource.Layout.CursoRow, null);

            view.FindViewById<TextView>(Resource.Id.textViewEscrutinioPremio).Text = item.ImporteString;

            // Position 0 gives "1ª " plus its label. A label containing "Reintegro" is shown
            // without an ordinal.
            if (juegoID == 1)
            {
                string prize = EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.BonolotoPrimitiva, position);
                view.FindViewById<TextView>(Resource.Id.textViewAciertos).Text = prize.Contains("Reintegro") ? EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.BonolotoPrimitiva, position) : (position + 1).ToString() + "ª " + EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.BonolotoPrimitiva, position);

                // When the prize carries a nonzero Reintegro, the amount text is overwritten with
                // the fixed refund value for this game.
                if (item.Reintegro != 0)
                {
                    view.FindViewById<TextView>(Resource.Id.textViewEscrutinioPremio).Text = "0,50€";
                }
            }
            else if (juegoID == 3)
            {
                // Euromillones always gets an ordinal and has no refund override.
                view.FindViewById<TextView>(Resource.Id.textViewAciertos).Text = (position + 1).ToString() + "ª " + EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Euromillones, position);
            }
            else if (juegoID == 4)
            {
                // Here the ordinal is the position itself, not position + 1, so the row at index 1
                // reads "1ª ". Labels containing "Especial" or "Reintegro" are shown without an
                // ordinal.
                string prize = EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Primitiva, position);
                view.FindViewById<TextView>(Resource.Id.textViewAciertos).Text = prize.Contains("Especial") || prize.Contains("Reintegro") ? EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Primitiva, position) : position.ToString() + "ª " + EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Primitiva, position);

                if (item.Reintegro != 0)
                {
                    view.FindViewById<TextView>(Resource.Id.textViewEscrutinioPremio).Text = "1,00€";
                }
            }
            else if (juegoID == 5)
            {
                // Numbered the same way as Bonoloto, but the refund override is "1,50€".
                string prize = EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Gordo, position);
                view.FindViewById<TextView>(Resource.Id.textViewAciertos).Text = prize.Contains("Reintegro") ? EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Gordo, position) : (position + 1).ToString() + "ª " + EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Gordo, position);

                if (item.Reintegro != 0)
                {
                    view.FindViewById<TextView>(Resource.Id.textViewEscrutinioPremio).Text = "1,50€";
                }
            }
            else if (juegoID == 11)
            {
                // Quiniela labels are always shown without an ordinal.
                string prize = EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Quiniela, position);
                view.FindViewById<TextView>(Resource.Id.textViewAciertos).Text = EscrutinioUtils.ObtenerCategoriaNueva(TipoJuego.Quiniela, position);

                if (item.Reintegro != 0)
                {
                    view.FindViewById<TextView>(Resource.Id.textViewEscrutinioPremio).Text = "1,50€";
                }
            }

            return view;
        }
    }
}
