/*
 * Builds one row per draw result: the game name, the winning combination, a values line, the
 * formatted date and an icon. Some game ids rewrite the combination or values line from
 * valores_auxiliares. A switch on the same id then picks the icon. Rows for ids not listed keep
 * the layout defaults for the rewritten text and the image.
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
using System.Linq;

namespace SelviRel.Adapters
{
    public class ResultsScreenAdapter : BaseAdapter<Resultados>
    {
        /// <summary>
        /// Kept as given, so the caller's list and the adapter share the same contents.
        /// </summary>
        private List<Resultados> items;
        private Activity context;

        public ResultsScreenAdapter(Activity context, List<Resultados> items)
            : base()
        {
            this.context = context;
            this.items = items;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        // Indexer is also required.
        public override Resultados this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Resultados item = items[position];
            View view = convertView;

            // A new row is inflated on every call; convertView is not reused.
            view = context.LayoutInflater.Inflate(Resource.Layout.ResultadosRow, null);

            // The draw name comes from JuegoUtils and is shown in upper case.
            view.FindViewById<TextView>(Resource.Id.textViewSorteoResult).Text = JuegoUtils.ObtenerNombreSorteo(item.juego_id).ToUpper();
            view.FindViewById<TextView>(Resource.Id.textViewNumeroPremiado).Text = item.combinacion;
            // This is the default values text; the branches below may replace it for ids 4, 6, 7
            // and 8.
            view.FindViewById<TextView>(Resource.Id.textViewPremio).Text = item.Valores;
            view.FindViewById<TextView>(Resource.Id.ResultadosSorteoTextView).Text = item.fechaFormato;

            // Game 4 rebuilds the values line on two lines. With reintegro 5 and complementario
            // 23, the first line reads "R: 5 C: 23", and the Joker follows on the second line.
            if (item.juego_id == 4)
            {
                view.FindViewById<TextView>(Resource.Id.textViewPremio).Text = "R: " + item.valores_auxiliares.reintegro + " C: " + item.valores_auxiliares.complementario + "\nJoker: " + item.valores_auxiliares.joker;
            }
            else if (item.juego_id == 6 || item.juego_id == 7 || item.juego_id == 8)
            {
                // Ids 6, 7 and 8 show the first and second prize numbers in place of the
                // combination.
                view.FindViewById<TextView>(Resource.Id.textViewNumeroPremiado).Text = "1º " + item.valores_auxiliares.premio1_loteria + "  2º " + item.valores_auxiliares.premio2_loteria;
                // Only non-empty refunds are joined. Values "3", "" and "7" give "R: 3,7".
                view.FindViewById<TextView>(Resource.Id.textViewPremio).Text = "R: " + string.Join(',', item.valores_auxiliares.Reintegros.Values.Where(v => !string.IsNullOrEmpty(v)).ToArray());
            }else if (item.juego_id == 11)
            {
                // Game 11 keeps its default values text but shrinks it to 13 dip.
                view.FindViewById<TextView>(Resource.Id.textViewPremio).SetTextSize(Android.Util.ComplexUnitType.Dip, 13);
            }

            // Picks the icon by id. Ids 6, 7 and 8 share one drawable, and any other id keeps the
            // image from the layout.
            switch (item.juego_id)
            {
                case 1:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.bonoloto35px);
                        break;
                    }
                case 3:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.eurodreams);
                        break;
                    }
                case 4:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.euromillon35px);
                        break;
                    }
                case 5:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.elgordoprimitiva35);
                        break;
                    }
                case 6:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.cupondia);
                        break;
                    }
                case 7:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.cupondia);
                        break;
                    }
                case 8:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.cupondia);
                        break;
                    }
                case 11:
                    {
                        view.FindViewById<ImageView>(Resource.Id.ascendingImageView).SetImageResource(Resource.Drawable.LogoQuiniela35px);
                        break;
                    }
            }

            return view;
        }
    }
}
