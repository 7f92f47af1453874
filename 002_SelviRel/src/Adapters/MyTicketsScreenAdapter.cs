/*
 * Fills each row of a "my tickets" list from a mixed list of plays that all implement IJugada:
 * plain tickets (Boletos), scanned tickets (JugadaEscaneada) and group participations
 * (JugadaPenya). GetView checks the exact runtime type of the item and sends it to one of three
 * builders. Each builder inflates the same row layout, then sets text, colours, icons and click
 * handlers for that kind of play. Sharing, subscribing and cancelling are not done here. Clicks
 * are passed back through four public EventHandler<Boletos> properties that the owning screen
 * sets. Repeating a play is handled here by opening RepetirFragment, or a download prompt in the
 * Lite build.
 */
using Android.Views;
using System.Collections.Generic;
using Android.Widget;
using Android.App;
using RalsaRex.Models;
using RalsaRex;
using RalsaRex.Enums;
using RalsaRex.Utils;
using System;
using Android.Graphics;
using SelviRel.Activities;
using Android.Views.InputMethods;
using SelviRel.utils;
using CalnoNex.Models;

namespace SelviRel.Adapters
{

    /// <summary>
    /// Adapter for a ListView-style control. It holds no state besides the caller's list, the host
    /// activity and the four callbacks, so each row is rebuilt only from its item.
    /// </summary>
    public class MyTicketsScreenAdapter : BaseAdapter<IJugada>
    {
        /// <summary>
        /// The caller's list itself, assigned by reference. Count and the indexer read it live, so
        /// changes the caller makes are seen the next time the list asks for rows.
        /// </summary>
        readonly List<IJugada> items;
        /// <summary>
        /// Used to inflate rows, to give Glide its lifecycle owner and to reach the FragmentManager
        /// and the Lite download prompt.
        /// </summary>
        readonly Activity context;

        /// <summary>
        /// Raised when the share controls of a ticket with PuedeCompartir are tapped. It is invoked
        /// without a null check, so the owner must set it before such a row can be clicked.
        /// </summary>
        public EventHandler<Boletos> CompartirHandler { get; set; }
        /// <summary>
        /// Raised when the subscribe controls are tapped on a ticket that may subscribe and has no
        /// active subscription. It is invoked without a null check.
        /// </summary>
        public EventHandler<Boletos> AbonarseHandler { get; set; }
        /// <summary>
        /// Raised from the share text or share row when the ticket's TxtCompartir is exactly
        /// "ABANDONAR".
        /// </summary>
        public EventHandler<Boletos> CompartirAbandonarHandler { get; set; }
        /// <summary>
        /// Raised from the subscribe controls when the ticket has an active subscription owned by
        /// the logged-in client. In that case the controls read "CANCELAR".
        /// </summary>
        public EventHandler<Boletos> AbonarseAbandonarHandler { get; set; }

        public MyTicketsScreenAdapter(Activity context, List<IJugada> items)
        {
            this.context = context;
            this.items = items;
        }

        /// <summary>
        /// The row position is used as the id, so an id names a slot and not a particular play. Ids
        /// shift whenever the list is reordered.
        /// </summary>
        public override long GetItemId(int position)
        {
            return position;
        }

        public override IJugada this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        /// <summary>
        /// The check uses exact types with GetType(), not "is". A subclass of Boletos or
        /// JugadaEscaneada would not match its branch and would fall through to the JugadaPenya
        /// cast.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = null;

            // The convertView passed on to each builder is always replaced by a freshly inflated
            // row. Because of this, handlers added with += never stack on a recycled view.
            if (items[position].GetType() == typeof(Boletos))
            {
                Boletos item = (Boletos)items[position];
                view = convertView; 
                view = GenerateBoleto(view, item);

                return view;
            }
            else if (items[position].GetType() == typeof(JugadaEscaneada))
            {
                JugadaEscaneada jugadaEscaneada = (JugadaEscaneada)items[position];
                view = convertView;
                view = GenerateBoletoEscaneado(view, jugadaEscaneada.boleto, jugadaEscaneada);

                return view;
            }
            else
            {
                // Any item that is not exactly Boletos or JugadaEscaneada must be a JugadaPenya,
                // otherwise this cast throws InvalidCastException.
                JugadaPenya jugadaPenya = (JugadaPenya)items[position];

                view = convertView;

                view = GenerateJugadaPenya(view, jugadaPenya);

                return view;
            }
        }

        /// <summary>
        /// Builds a row for a scanned ticket from its inner Boletos. Share and subscribe are always
        /// shown greyed out with no handlers. The in-play state comes from the draw date, not from
        /// a flag.
        /// </summary>
        private View GenerateBoletoEscaneado(View view, Boletos item, JugadaEscaneada escaneada)
        {
            // Inflated with a null parent, so the row is always new and the incoming view is
            // discarded.
            view = context.LayoutInflater.Inflate(Resource.Layout.custom_mytickets_list_item, null);
            view.FindViewById<TextView>(Resource.Id.NameSorteo).Text = JuegoUtils.ObtenerNombreSorteo(item.JuegoId, false).ToUpper();
            view.FindViewById<TextView>(Resource.Id.TxtNumbers).Text = item.CombinacionGanadora;
            // The header date uses the whole FechaSorteo string. The in-play check below uses only
            // the part before the first space.
            view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).Text = "SORTEO " + CalendarioUtils.ObtenerFechaCompleta(CalendarioUtils.ObtenerFechaDatetime(item.FechaSorteo));
            
            // All three badges start hidden. Only the prize star can be turned back on, and only
            // once the draw date has passed.
            view.FindViewById<ImageView>(Resource.Id.ImgEstrella).Visibility = ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.ImgPorAbonar).Visibility = ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.ImgCompartido).Visibility = ViewStates.Gone;

            view.FindViewById<TextView>(Resource.Id.TxtCompartirSorteo).SetTextColor(Color.Gray);
            view.FindViewById<ImageView>(Resource.Id.ImageCompartir).SetImageResource(Resource.Drawable.new_alpha_s_icon);

            view.FindViewById<TextView>(Resource.Id.TxtAbonarse).SetTextColor(Color.Gray);
            view.FindViewById<ImageView>(Resource.Id.ImageAbonarse).SetImageResource(Resource.Drawable.a_icon);

            view.FindViewById<TextView>(Resource.Id.TextRepetir).SetTextColor(Color.Rgb(155, 155, 155));
            view.FindViewById<ImageView>(Resource.Id.ImageRepetir).SetImageResource(Resource.Drawable.repeat_noeditable_icon);

            // Only the date part is kept, so the comparison against DateTime.Today is made day by
            // day. A draw dated today reads "¡En juego!" until midnight, and one dated yesterday
            // reads "Sorteada".
            var fecha = CalendarioUtils.ObtenerFechaDatetime(item.FechaSorteo.Split(' ')[0]);

            if (fecha >= DateTime.Today)
            {
                view.FindViewById<TextView>(Resource.Id.NameSorteo).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TxtNumbers).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).Text = "¡En juego!";
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).SetTextColor(ColorUtilsAndroid.GetColorGreen());
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.NameSorteo).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TxtNumbers).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).Text = "Sorteada";
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).SetTextColor(Color.Rgb(193, 11, 14));
                // The prize star is shown only for past draws. A future draw keeps the hidden
                // state set above even if Premiado is true.
                if (item.Premiado)
                {
                    view.FindViewById<ImageView>(Resource.Id.ImgEstrella).Visibility = ViewStates.Visible;
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.ImgEstrella).Visibility = ViewStates.Gone;
                }
            }

            // For game ids 6, 7, 8 and 11, repeat keeps the grey text and non-editable icon set
            // above and gets no click handler. Every other id gets black text, the active icon and
            // three click targets.
            if (item.JuegoId == 6 || item.JuegoId == 7 || item.JuegoId == 8 || item.JuegoId == 11)
            {
                view.FindViewById<TextView>(Resource.Id.TextRepetir).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<ImageView>(Resource.Id.ImageRepetir).SetImageResource(Resource.Drawable.repeat_noeditable_icon);
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.TextRepetir).SetTextColor(Color.Black);
                view.FindViewById<ImageView>(Resource.Id.ImageRepetir).SetImageResource(Resource.Drawable.repeat_icon);
                // The text, the icon and their enclosing row each get the same action, so a tap
                // anywhere on the repeat area behaves the same way.
                view.FindViewById<TextView>(Resource.Id.TextRepetir).Click += delegate
                {
                    // In the Lite build, repeating shows the download prompt instead of opening
                    // RepetirFragment with this ticket.
                    if (Constants.VersionApp == TipoVersion.Lite)
                    {
                        LiteVersion.MostrarDescargaLite(context, "Para poder repetir una jugada");
                    }
                    else
                    {
                        new RepetirFragment(item).Show(context.FragmentManager, "");
                    }
                };
                view.FindViewById<ImageView>(Resource.Id.ImageRepetir).Click += delegate
                {
                    if (Constants.VersionApp == TipoVersion.Lite)
                    {
                        LiteVersion.MostrarDescargaLite(context, "Para poder repetir una jugada");
                    }
                    else
                    {
                        new RepetirFragment(item).Show(context.FragmentManager, "");
                    }
                };

                view.FindViewById<LinearLayout>(Resource.Id.LinearRepetir).Click += delegate
                {
                    if (Constants.VersionApp == TipoVersion.Lite)
                    {
                        LiteVersion.MostrarDescargaLite(context, "Para poder repetir una jugada");
                    }
                    else
                    {
                        new RepetirFragment(item).Show(context.FragmentManager, "");
                    }
                };
            }

            // Ids not listed here leave ImageSorteo with whatever image the layout defines.
            // LottoActivo, LottoActivoInternacional and GuacharoActivo share one icon.
            switch (item.JuegoId)
            {
                case (int)RalsaRex.Enums.TipoSorteo.Triple:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.triple_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.Animalito:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.animalitos_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.Granjita:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_granjita_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.Loto3:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_animalito_lotto_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.LottoActivo:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_lotto_activo_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.LottoActivoInternacional:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_lotto_activo_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.GuacharoActivo:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_lotto_activo_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.PuntoRojo:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_punto_rojo_icon);
                    break;

            }

            return view;
        }

        /// <summary>
        /// Builds a row for a group participation. The title is fixed and the number line shows the
        /// product name. Share, subscribe and repeat are always greyed out with no handlers, and no
        /// badge is ever shown.
        /// </summary>
        private View GenerateJugadaPenya(View view, JugadaPenya item)
        {
            view = context.LayoutInflater.Inflate(Resource.Layout.custom_mytickets_list_item, null);
            view.FindViewById<TextView>(Resource.Id.NameSorteo).Text = "PARTICIPACIÓN";
            // The group, its product and the product name must all be set, because each one is
            // read without a null check.
            view.FindViewById<TextView>(Resource.Id.TxtNumbers).Text = item.grupo.producto.nombre;
            view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).Text = "SORTEO " + CalendarioUtils.ObtenerFechaCompleta(CalendarioUtils.ObtenerFechaDatetime(item.grupo.fecha_hora_sorteo.Split(' ')[0]));

            view.FindViewById<ImageView>(Resource.Id.ImgEstrella).Visibility = ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.ImgCompartido).Visibility = ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.ImgPorAbonar).Visibility = ViewStates.Gone;

            view.FindViewById<TextView>(Resource.Id.TxtCompartirSorteo).SetTextColor(Color.Gray);
            view.FindViewById<ImageView>(Resource.Id.ImageCompartir).SetImageResource(Resource.Drawable.new_alpha_s_icon);

            view.FindViewById<TextView>(Resource.Id.TxtAbonarse).SetTextColor(Color.Gray);
            view.FindViewById<ImageView>(Resource.Id.ImageAbonarse).SetImageResource(Resource.Drawable.a_icon);

            view.FindViewById<TextView>(Resource.Id.TextRepetir).SetTextColor(Color.Rgb(155, 155, 155));
            view.FindViewById<ImageView>(Resource.Id.ImageRepetir).SetImageResource(Resource.Drawable.repeat_noeditable_icon);

            // Only the date part before the first space is parsed. The time that follows it is
            // dropped.
            var fecha = CalendarioUtils.ObtenerFechaDatetime(item.grupo.fecha_hora_sorteo.Split(' ')[0]);
            // Play is cut off at 22:00 on the draw day. For example, a group drawn today shows
            // "¡En juego!" at 21:59, and from 22:00:01 onward it shows "Sorteada".
            fecha += new TimeSpan(22, 00, 00);

            // Compared with DateTime.Now rather than Today, because the cut-off above carries an
            // hour.
            if (fecha >= DateTime.Now)
            {
                view.FindViewById<TextView>(Resource.Id.NameSorteo).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TxtNumbers).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).Text = "¡En juego!";
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).SetTextColor(ColorUtilsAndroid.GetColorGreen());
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.NameSorteo).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TxtNumbers).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).Text = "Sorteada";
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).SetTextColor(Color.Rgb(193, 11, 14));
            }

            ImageView imageView = view.FindViewById<ImageView>(Resource.Id.ImageSorteo);

            // ficheros must be non-null. An empty list falls back to the bundled image, and
            // otherwise only the first file is used.
            if (item.grupo.producto.ficheros.Count != 0)
            {
                // Every occurrence of "android/" is removed from the host URL. Then the file's
                // path and name are appended directly, with no separator added, so path must end
                // in one.
                string URLimage = ApiUtils.GetHostURL().Replace("android/", "") + item.grupo.producto.ficheros[0].path + item.grupo.producto.ficheros[0].nombre;

                // Glide loads the image asynchronously into this row's ImageView, cropped to a
                // circle, and ties the request to the activity's lifecycle.
                Com.Bumptech.Glide.Glide.With(this.context).Load(URLimage).Apply(Com.Bumptech.Glide.Request.RequestOptions.CircleCropTransform()).Into(imageView);
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.newmonedeluxe);
            }

            return view;
        }

        /// <summary>
        /// Builds a row for a plain ticket. Unlike the other builders, the in-play state comes from
        /// ApuestaPasada and not from a date, and the share and subscribe controls are wired to the
        /// owner's callbacks.
        /// </summary>
        private View GenerateBoleto(View view, Boletos item)
        {
            // Layout defaults apply to any control not set below, such as the subscribe look when
            // subscribing isn't allowed.
            view = context.LayoutInflater.Inflate(Resource.Layout.custom_mytickets_list_item, null);
            view.FindViewById<TextView>(Resource.Id.NameSorteo).Text = JuegoUtils.ObtenerNombreSorteo(item.JuegoId, false).ToUpper();
            view.FindViewById<TextView>(Resource.Id.TxtNumbers).Text = item.CombinacionGanadora;
            view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).Text = "SORTEO " + CalendarioUtils.ObtenerFechaCompleta(CalendarioUtils.ObtenerFechaDatetime(item.FechaSorteo));

            // Here the prize star follows Premiado whether or not the draw is past.
            if (item.Premiado)
            {
                view.FindViewById<ImageView>(Resource.Id.ImgEstrella).Visibility = ViewStates.Visible;
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.ImgEstrella).Visibility = ViewStates.Gone;
            }
            // The shared badge is shown when the ticket was shared in either form, with or without
            // a prize.
            if(item.CompartidoConPremio || item.CompartidoSinPremio)
            {
                view.FindViewById<ImageView>(Resource.Id.ImgCompartido).Visibility = ViewStates.Visible;
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.ImgCompartido).Visibility = ViewStates.Gone;
            }

            // Share gets a filled icon and three click targets that raise CompartirHandler. When
            // PuedeCompartir is false, the share controls keep their layout look and get no
            // handler here.
            if (item.PuedeCompartir)
            {
                view.FindViewById<ImageView>(Resource.Id.ImageCompartir).SetImageResource(Resource.Drawable.new_alpha_s_filled_icon);
                view.FindViewById<ImageView>(Resource.Id.ImageCompartir).Click += delegate
                {
                    this.CompartirHandler(this, item);
                };

                view.FindViewById<TextView>(Resource.Id.TxtCompartirSorteo).Click += delegate
                {
                    this.CompartirHandler(this, item);
                };

                view.FindViewById<LinearLayout>(Resource.Id.LinearCompartir).Click += delegate
                {
                    this.CompartirHandler(this, item);
                };
            }

            // Subscribing is offered only when allowed and when there is no subscription, or only
            // a cancelled one, meaning CanceladoEl is set.
            if (item.PuedeAbonarse)
            {
                // The inner Abono != null check is always true when reached, because the left side
                // already handled null. In effect the condition reads "no subscription, or a
                // cancelled one".
                if(item.Abono == null || (item.Abono != null && item.Abono.CanceladoEl != null))
                {
                    view.FindViewById<TextView>(Resource.Id.TxtAbonarse).SetTextColor(Color.Black);
                    view.FindViewById<ImageView>(Resource.Id.ImageAbonarse).SetImageResource(Resource.Drawable.a_box_icon);
                    view.FindViewById<ImageView>(Resource.Id.ImageAbonarse).Click += delegate
                    {
                        this.AbonarseHandler(this, item);
                    };

                    view.FindViewById<TextView>(Resource.Id.TxtAbonarse).Click += delegate
                    {
                        this.AbonarseHandler(this, item);
                    };

                    view.FindViewById<LinearLayout>(Resource.Id.LinearAbonarse).Click += delegate
                    {
                        this.AbonarseHandler(this, item);
                    };
                }
            }

            // An active subscription is one with CanceladoEl == null. This branch can never
            // overlap with the subscribe-enabling block above, so those controls get either
            // subscribe or cancel handlers, never both.
            if (item.Abono != null && item.Abono.CanceladoEl == null)
            {
                var userIdAbono = item.Abono.ClienteId;
                // Ownership is decided by comparing the ClienteId string with the logged-in user's
                // cliente_id. Only the owner sees "CANCELAR" and the pending-subscription badge.
                if (userIdAbono.ToString() == Constants.user.cliente_id)
                {
                    view.FindViewById<ImageView>(Resource.Id.ImageAbonarse).SetImageResource(Resource.Drawable.delete_rounded_icon);
                    view.FindViewById<TextView>(Resource.Id.TxtAbonarse).Text = "CANCELAR";
                    view.FindViewById<ImageView>(Resource.Id.ImgPorAbonar).Visibility = ViewStates.Visible;
                    view.FindViewById<ImageView>(Resource.Id.ImageAbonarse).Click += delegate
                    {
                        this.AbonarseAbandonarHandler(this, item);
                    };

                    view.FindViewById<TextView>(Resource.Id.TxtAbonarse).Click += delegate
                    {
                        this.AbonarseAbandonarHandler(this, item);
                    };

                    view.FindViewById<LinearLayout>(Resource.Id.LinearAbonarse).Click += delegate
                    {
                        this.AbonarseAbandonarHandler(this, item);
                    };
                }
                else
                {
                    view.FindViewById<ImageView>(Resource.Id.ImgPorAbonar).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                view.FindViewById<ImageView>(Resource.Id.ImgPorAbonar).Visibility = ViewStates.Gone;
            }

            // This only changes the look of the share controls. Click handlers come from
            // PuedeCompartir or from the "ABANDONAR" text below.
            if (item.CompartidaActiva)
            {
                view.FindViewById<TextView>(Resource.Id.TxtCompartirSorteo).SetTextColor(Color.Black);
                view.FindViewById<ImageView>(Resource.Id.ImageCompartir).SetImageResource(Resource.Drawable.new_alpha_s_filled_icon);
            }

            // The share label always comes from the ticket, which replaces the layout's text.
            view.FindViewById<TextView>(Resource.Id.TxtCompartirSorteo).Text = item.TxtCompartir;

            // An exact, case-sensitive match is needed. Only the text and the row raise
            // CompartirAbandonarHandler, and the share icon does not.
            if (item.TxtCompartir == "ABANDONAR")
            {
                view.FindViewById<TextView>(Resource.Id.TxtCompartirSorteo).Click += delegate
                {
                    this.CompartirAbandonarHandler(this, item);
                };

                view.FindViewById<LinearLayout>(Resource.Id.LinearCompartir).Click += delegate
                {
                    this.CompartirAbandonarHandler(this, item);
                };
            }

            // ApuestaPasada false means "¡En juego!" in black with green status. True means grey
            // text and red "Sorteada".
            if (!item.ApuestaPasada)
            {
                view.FindViewById<TextView>(Resource.Id.NameSorteo).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TxtNumbers).SetTextColor(Color.Black);
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).Text = "¡En juego!";
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).SetTextColor(ColorUtilsAndroid.GetColorGreen());
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.NameSorteo).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TxtFechaSorteo).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TxtNumbers).SetTextColor(Color.Rgb(155, 155, 155));
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).Text = "Sorteada";
                view.FindViewById<TextView>(Resource.Id.TextAprobadoPendiente).SetTextColor(Color.Rgb(193, 11, 14));
            }

            // Same icon mapping as for scanned tickets. Unlisted ids keep the layout's default
            // image.
            switch (item.JuegoId)
            {
                case (int)RalsaRex.Enums.TipoSorteo.Triple:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.triple_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.Animalito:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.animalitos_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.Granjita:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_granjita_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.Loto3:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_animalito_lotto_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.LottoActivo:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_lotto_activo_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.LottoActivoInternacional:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_lotto_activo_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.GuacharoActivo:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_lotto_activo_icon);
                    break;
                case (int)RalsaRex.Enums.TipoSorteo.PuntoRojo:
                    view.FindViewById<ImageView>(Resource.Id.ImageSorteo).SetImageResource(Resource.Drawable.new_punto_rojo_icon);
                    break;

            }

            // As with scanned tickets, game ids 6, 7, 8 and 11 cannot be repeated. Here a ticket
            // flagged EsEscanedo is also blocked from repeating.
            if (item.JuegoId == 6 || item.JuegoId == 7 || item.JuegoId == 8 || item.JuegoId == 11 || item.EsEscanedo)
            {
                view.FindViewById<TextView>(Resource.Id.TextRepetir).SetTextColor(Color.Rgb(155, 155,155));
                view.FindViewById<ImageView>(Resource.Id.ImageRepetir).SetImageResource(Resource.Drawable.repeat_noeditable_icon);
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.TextRepetir).SetTextColor(Color.Black);
                view.FindViewById<ImageView>(Resource.Id.ImageRepetir).SetImageResource(Resource.Drawable.repeat_icon);
                // Three targets share one action. The Lite build shows the download prompt, and
                // the full build opens RepetirFragment for this ticket.
                view.FindViewById<TextView>(Resource.Id.TextRepetir).Click += delegate
                {
                    if (Constants.VersionApp == TipoVersion.Lite)
                    {
                        LiteVersion.MostrarDescargaLite(context, "Para poder repetir una jugada");
                    }
                    else
                    {
                        new RepetirFragment(item).Show(context.FragmentManager, "");
                    }

                };
                view.FindViewById<ImageView>(Resource.Id.ImageRepetir).Click += delegate
                {
                    if (Constants.VersionApp == TipoVersion.Lite)
                    {
                        LiteVersion.MostrarDescargaLite(context, "Para poder repetir una jugada");
                    }
                    else
                    {
                        new RepetirFragment(item).Show(context.FragmentManager, "");
                    }
                };

                view.FindViewById<LinearLayout>(Resource.Id.LinearRepetir).Click += delegate
                {
                    if (Constants.VersionApp == TipoVersion.Lite)
                    {
                        LiteVersion.MostrarDescargaLite(context, "Para poder repetir una jugada");
                    }
                    else
                    {
                        new RepetirFragment(item).Show(context.FragmentManager, "");
                    }
                };
            }

            return view;
        }
    }
    /// <summary>
    /// Carries one Boletos in an EventArgs. The value is set once in the constructor and exposed
    /// read-only through BusinessObject.
    /// </summary>
    public class BoletosEventArgs : System.EventArgs
    {
        private readonly Boletos _businessObject;
        public BoletosEventArgs(Boletos businessObject)
        {
            _businessObject = businessObject;
        }
        public Boletos BusinessObject
        {
            get
            {
                return _businessObject;
            }
        }
    }
}
