/*
 * Shows the outcome of each scanned ticket (JugadaEscaneada) as a message row in a RecyclerView,
 * and opens a detail screen for rows that have one. OnCreateViewHolder inflates a row and attaches
 * its click handlers once. OnBindViewHolder picks the text, visibility, size and colours from the
 * item's estado and prize. Colours alternate by position parity: even rows use dark text and arrow
 * on the light background, odd rows white on the dark one. Taps pass the item's boleto to
 * DetailButton_Click, which starts the detail activity for a result.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using CalnoNex.Models;
using SelviRel.Activities;
using SelviRel.Activities.Detail;
using System;
using System.Collections.Generic;

namespace SelviRel.Adapters
{
    public class ScannerMsgAdapter : RecyclerView.Adapter
    {
        private List<JugadaEscaneada> items;
        private Activity context;
        public ScannerMsgAdapter(Activity context, List<JugadaEscaneada> items)
        {
            this.context = context;
            this.items = items;
        }
        public override int ItemCount
        {
            get { return items.Count; }
        }
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            View itemView = LayoutInflater.From(parent.Context).
                        Inflate(Resource.Layout.mensajes_adapter, parent, false);



            ScannerMsgViewHolder vh = new ScannerMsgViewHolder(itemView);

            // Handlers read AdapterPosition at tap time instead of capturing a position, so they
            // follow the row; -1 means the holder has no position and the tap is ignored.
            vh.Background.Click += (sender, e) =>
            {
                if (vh.AdapterPosition != -1)
                {
                    DetailButton_Click(items[vh.AdapterPosition].boleto);
                }
            };

            vh.DetailButton.Click += (sender, e) =>
            {
                if (vh.AdapterPosition != -1)
                {
                    DetailButton_Click(items[vh.AdapterPosition].boleto);
                }
            };

            return vh;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
        {
            var item = items[position];

            // Sizes are given in dp and converted to pixels: 200 by 50 for plain rows and 200 by
            // 100 for prize rows, each with a 10 dp top margin.
            LinearLayout.LayoutParams normalMargins = new LinearLayout.LayoutParams(GetInPx(200), GetInPx(50));
            normalMargins.SetMargins(0, GetInPx(10), 0, 0);

            LinearLayout.LayoutParams bigMargins = new LinearLayout.LayoutParams(GetInPx(200), GetInPx(100));
            bigMargins.SetMargins(0, GetInPx(10), 0, 0);

            var vh = viewHolder as ScannerMsgViewHolder;
            // Marks the holder as not to be recycled, so the RecyclerView does not hand this row
            // to other positions.
            vh.IsRecyclable = false;

            // estado -1 is a QR read error, 1 a ticket not yet drawn, 2 and 3 a drawn ticket, and
            // 4 shows the item's own message; any other value hides the whole row.
            switch (item.estado)
            {
                case -1:
                    vh.Title.Visibility = ViewStates.Gone;
                    vh.Content.Text = "Error de QR. Prueba a escanear de nuevo";
                    vh.Content.SetTextColor(position % 2 == 0 ? Color.Black : Color.White);
                    vh.DetailButton.Visibility = ViewStates.Gone;
                    vh.Background.LayoutParameters = normalMargins;
                    vh.Background.SetBackgroundResource(GetAlternateBgColor(position, false));
                    break;
                case 1:
                    vh.Title.Visibility = ViewStates.Gone;
                    vh.Content.Text = "Boleto no sorteado";
                    vh.Content.SetTextColor(position % 2 == 0 ? Color.Black : Color.White);
                    vh.DetailButton.Visibility = ViewStates.Gone;
                    vh.Background.LayoutParameters = normalMargins;
                    vh.Background.SetBackgroundResource(GetAlternateBgColor(position, false));
                    break;
                case 2:
                case 3:
                    // A drawn ticket with premio 0 gets the plain size and no title. Any other
                    // premio shows the congratulation title, the amount in euros on a second line
                    // and the tall background. Both cases keep the detail arrow.
                    if (item.premio == 0)
                    {
                        vh.Title.Visibility = ViewStates.Gone;
                        vh.Content.Text = "Ohh! Sin premio";
                        vh.Content.SetTextColor(position % 2 == 0 ? Color.Black : Color.White);
                        vh.DetailButton.Visibility = ViewStates.Visible;
                        vh.DetailButton.SetBackgroundResource(position % 2 == 0 ? Resource.Drawable.right_arrow_black : Resource.Drawable.right_arrow);
                        vh.Background.LayoutParameters = normalMargins;
                        vh.Background.SetBackgroundResource(GetAlternateBgColor(position, false));
                    }
                    else
                    {
                        vh.Title.Visibility = ViewStates.Visible;
                        vh.Title.Text = "¡ENHORABUENA!";
                        vh.Title.SetTextColor(position % 2 == 0 ? Color.Black : Color.White);
                        vh.Content.Text = "Tu boleto tiene premio:" + System.Environment.NewLine + item.premio.ToString() + "€";
                        vh.Content.SetTextColor(position % 2 == 0 ? Color.Black : Color.White);
                        vh.DetailButton.Visibility = ViewStates.Visible;
                        vh.DetailButton.SetBackgroundResource(position % 2 == 0 ? Resource.Drawable.right_arrow_black : Resource.Drawable.right_arrow);
                        vh.Background.LayoutParameters = bigMargins;
                        vh.Background.SetBackgroundResource(GetAlternateBgColor(position, true));
                    }
                    break;
                case 4:
                    vh.Title.Visibility = ViewStates.Gone;
                    vh.Content.Text = item.mensaje;
                    vh.Content.SetTextColor(position % 2 == 0 ? Color.Black : Color.White);
                    vh.DetailButton.Visibility = ViewStates.Gone;
                    vh.Background.LayoutParameters = normalMargins;
                    vh.Background.SetBackgroundResource(GetAlternateBgColor(position, false));
                    break;
                default:
                    vh.LinearMain.Visibility = ViewStates.Gone;
                    break;
            }
        }


        /// <summary>
        /// Position 3 with isBig false is odd, so it gets the dark small background; position 4
        /// gets the light one.
        /// </summary>
        private int GetAlternateBgColor(int pos, bool isBig)
        {
            if (isBig)
                return (pos % 2 == 0 ? Resource.Drawable.fondo_boton_estado_grande_claro : Resource.Drawable.fondo_boton_estado_grande_oscuro);
            return (pos % 2 == 0 ? Resource.Drawable.fondo_boton_estado_claro : Resource.Drawable.fondo_boton_estado_oscuro);
        }

        private int GetInPx(int measure)
        {
            // On a screen with density 2, GetInPx(50) returns 100 pixels; the cast truncates any
            // fractional result.
            return (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, measure, context.Resources.DisplayMetrics);
        }

        private void DetailButton_Click(RalsaRex.Models.Boletos item)
        {
            Intent i = new Intent();
            bool encontrado = true;
            // Game ids 1, 3, 4, 5, 6, 7, 8 and 11 all open MultiDetail; any other id leaves
            // encontrado false and the tap does nothing.
            switch (item.JuegoId)
            {
                case 1:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                case 3:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                case 4:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                case 5:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                case 6:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                case 7:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                case 8:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                case 11:
                    i = new Intent(context, typeof(MultiDetail));
                    break;
                default:
                    encontrado = false;
                    break;
            }
            if (encontrado)
            {
                i.PutExtra("sorteoID", item.Id.ToString());
                // The ticket is sent as JSON along with its id and game id; request code 4 marks
                // this launch in the activity's result callback.
                i.PutExtra("jugada", RalsaRex.Utils.JSON.SerializeJSON(item));
                i.PutExtra("juegoID", item.JuegoId);
                context.StartActivityForResult(i, 4);
            }
        }
    }

    /// <summary>
    /// Holds the views of one message row, looked up once in the constructor so binding does not
    /// search the layout again.
    /// </summary>
    public class ScannerMsgViewHolder : RecyclerView.ViewHolder
    {
        public LinearLayout Background { get; private set; }
        public TextView Content { get; private set; }
        public TextView Title { get; private set; }
        public ImageButton DetailButton { get; private set; }
        public EventHandler ClickHandler { get; set; }
        public LinearLayout LinearMain { get; private set; }
        public ScannerMsgViewHolder(View itemView) : base(itemView)
        {
            Background = itemView.FindViewById<LinearLayout>(Resource.Id.linearContent);
            Content = itemView.FindViewById<TextView>(Resource.Id.textContent);
            Title = itemView.FindViewById<TextView>(Resource.Id.textTitle);
            DetailButton = itemView.FindViewById<ImageButton>(Resource.Id.imageButton);
            LinearMain = itemView.FindViewById<LinearLayout>(Resource.Id.linearMain);
        }
    }
}
