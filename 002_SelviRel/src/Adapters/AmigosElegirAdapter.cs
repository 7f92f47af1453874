/*
 * Binds a list of Amigos to rows that show the name, a short initials badge and a switch. Each
 * switch change is written back into that friend's Invitado flag. The adapter keeps the caller's
 * list, so the on-screen choices are held in those same Amigos objects.
 */
using Android.App;
using Android.Graphics.Drawables;
using Android.Views;
using Android.Widget;
using RalsaRex.Models;
using System;
using System.Collections.Generic;

namespace SelviRel.Adapters
{
    public class AmigosElegirAdapter : BaseAdapter<Amigos>
    {

        private List<Amigos> items;
        private Activity context;

        public EventHandler StockChangeHandler { get; set; }

        public AmigosElegirAdapter(Activity context, List<Amigos> items)
        {
            this.context = context;
            this.items = items;
        }

        public override Int64 GetItemId(int position)
        {
            return position;
        }

        public override Amigos this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Amigos item = items[position];
            View view = convertView;

            // A row is inflated on every call and convertView is not used, so each switch gets
            // exactly one CheckedChange handler: the one added below.
            view =
                   context.LayoutInflater.Inflate(Resource.Layout.elegir_amigo_item, null);
            view.FindViewById<TextView>(Resource.Id.itemTextViewElegirAmigoNombreAmigo).Text = item.Nombre;
            Switch marcado = view.FindViewById<Switch>(Resource.Id.itemSwitchInvitado);

            string[] nombreApellido = item.Nombre.Split(' ');
            string nombreOfImagen = "";
            try
            {
                // Initials: "Ana Ruiz" gives "AR", a single word "Ana" gives "An", and "A" or an
                // empty name gives "*". With a double space the second part is empty, so "Ana
                // Ruiz" falls to the single-word case and gives "An".
                if (nombreApellido.Length > 1 && nombreApellido[1]!="")
                {
                    nombreOfImagen = nombreApellido[0][0] + nombreApellido[1][0].ToString();
                }
                else if(nombreApellido[0].Length>1)
                {
                    nombreOfImagen = nombreApellido[0][0].ToString() + nombreApellido[0][1].ToString();
                }
                else
                {
                    nombreOfImagen = "*";
                }
            }
            catch(Exception)
            {
                nombreOfImagen = "*";
            }

            // The initial state is set before the handler is attached, so loading it does not
            // write back into the item.
            marcado.Checked = item.Invitado;

            
            view.FindViewById<TextView>(Resource.Id.textViewPlaceholder).Text = nombreOfImagen;


            marcado.CheckedChange += (sender, e) => {
                item.Invitado = marcado.Checked;
            };

            return view;
        }
    }
}
