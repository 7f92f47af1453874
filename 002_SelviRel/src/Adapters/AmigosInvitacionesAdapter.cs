/*
 * Feeds a list widget with invitation rows for a shared bet. The constructor turns the number of
 * active invitations into one percentage label, and every row shows that label. GetView inflates a
 * row per position and fills in the name, a two-letter badge, a status line and an icon, choosing
 * each from Aceptada and from whether the guest is the logged-in client.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using SelviRel.Activities;
using RalsaRex.Models;
using System;
using System.Collections.Generic;

namespace SelviRel.Adapters {
    public class AmigosInvitacionesAdapter : BaseAdapter<Compartir> {
        List<Compartir> items;
        Android.App.Activity context;
        /// <summary>
        /// Computed once in the constructor, so every row shows the same share.
        /// </summary>
        public string porcentaje;

        public EventHandler StockChangeHandler { get; set; }

        public AmigosInvitacionesAdapter(Android.App.Activity context, List<Compartir> items, int invitacionesActivas) : base() {
            this.context = context;
            this.items = items;

            // Zero is special-cased so the share never divides by zero. Otherwise 100 is split
            // evenly with at most two decimals: 3 invitations give 100.0 / 3 = 33.333… and "·
            // 33.33%", and 4 give "· 25%". The current culture picks the decimal separator.
            if (invitacionesActivas == 0) {
                porcentaje = "· 100%";
            } else {
                porcentaje = "· " + String.Format("{0:0.##}", 100.0 / invitacionesActivas) + "%";
            }
        }

        public override long GetItemId(int position) {
            return position;
        }

        public override Compartir this[int position] {
            get { return items[position]; }
        }

        public override int Count {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent) {
            var item = items[position];
            var view = convertView;


            view = context.LayoutInflater.Inflate(Resource.Layout.item_invitados, null);

            view.FindViewById<TextView>(Resource.Id.txtNombre).Text = item.NombreInvitado;

            // Initials are the first letters of the first two words, so "Ana López" gives "AL". A
            // single word gives its first two letters, so "Ana" gives "An". A one-letter or empty
            // name gives "*". A double space leaves words[1] empty, so "Ana  López" also gives
            // "An".
            string[] words = item.NombreInvitado.Split(' ');
            string letras = "";
            try {
                if (words.Length > 1 && words[1] != "") {
                    letras = words[0][0].ToString() + words[1][0].ToString();
                } else {
                    if (words[0].Length > 1) {
                        letras = words[0][0].ToString() + words[0][1].ToString();
                    } else {
                        letras = "*";
                    }
                }
            } catch (Exception e){

                letras = "*";
            }


            // The logged-in client's own row always gets this text, whatever Aceptada holds; the
            // percentage and icon below still follow Aceptada.
            if (item.InvitadoId.ToString() == RalsaRex.Constants.user.cliente_id) {
                view.FindViewById<TextView>(Resource.Id.txtDescripcion).Text = "Siempre participas :)";
            } else {
                if (item.Aceptada == 0) {
                    view.FindViewById<TextView>(Resource.Id.txtDescripcion).Text = "Pendiente de aceptar";
                    view.FindViewById<TextView>(Resource.Id.txtNombreCorto).SetBackgroundResource(Resource.Drawable.imagen_redonda_obscura);
                } else if (item.Aceptada == 1) {
                    view.FindViewById<TextView>(Resource.Id.txtDescripcion).Text = "Compartiendo la jugada y los premios";
                }
            }

            view.FindViewById<TextView>(Resource.Id.txtNombreCorto).Text = letras;
            view.FindViewById<TextView>(Resource.Id.txtPorcentaje).Text = porcentaje;

            if (item.Aceptada == 0) {
                view.FindViewById<TextView>(Resource.Id.txtPorcentaje).Visibility = ViewStates.Invisible;
            }


            if (item.Aceptada == 1) {
                view.FindViewById<ImageView>(Resource.Id.btnBorarInvitado).SetImageResource(Resource.Drawable.outline_person_add_black_36);

            } else {
                view.FindViewById<ImageView>(Resource.Id.btnBorarInvitado).SetImageResource(Resource.Drawable.baseline_close_black_18);
            }
            return view;
        }


    }
}
