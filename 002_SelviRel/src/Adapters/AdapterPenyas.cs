/*
 * Binds public group offers (PenyaPublica) into list rows where the user picks how many shares of
 * one group to buy. GetView inflates a fresh row on each call, fills in the logo, texts, price and
 * an HTML description, and wires the taps. Title, pot, share and price taps toggle the row's date
 * panel, while the plus and minus buttons change a share count. That count lives in the single
 * field currentJugadas, shared by all rows. The item's selected flag marks which group the count
 * belongs to, and each change is pushed to the owning activity through Actualizar.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Java.Lang;
using Com.Bumptech.Glide.Load.Engine;
using Com.Bumptech.Glide.Request;
using Com.Bumptech.Glide.Signature;
using CalnoNex.Models;
using SelviRel.Activities;
using SelviRel.Activities.Games;
using SelviRel.utils;
using RalsaRex.Utils;

namespace SelviRel.Adapters
{
    public class AdapterPenyas : BaseAdapter<PenyaPublica>
    {

        List<PenyaPublica> _items;
        Activity _context;
        ListView _listView;
        RelativeLayout _linearCard;
        bool selecionado = false;
        JugarConPenyaActivity _activity;
        /// <summary>
        /// Share count for whichever item has selected set; it is reset to 0 by OcultarView and
        /// when plus or minus is tapped on a different group.
        /// </summary>
        public int currentJugadas = 0;
        public List<PenyaPublica> Items
        {
            get
            {
                return _items;
            }
            set
            {
                _items = value;
            }
        }
        public Activity Context
        {
            get
            {
                return _context;
            }
            set
            {
                _context = value;
            }
        }
        public override int Count
        {
            get
            {
                return this.Items.Count;
            }
        }
        public AdapterPenyas()
        {

        }
        public AdapterPenyas(
            List<PenyaPublica> items,
            Activity context,
        ListView list,
        JugarConPenyaActivity activity)
        {
            _items = items;
            _context = context;
            _listView = list;
            _activity = activity;
        }
        public override PenyaPublica this[int position]
        {
            get
            {
                return this.Items[position];
            }
        }
        public override long GetItemId(int position)
        {
            return position;
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            PenyaPublica item = Items[position];
            View view = convertView;
            selecionado = false;
            // convertView is not reused: every call inflates a new row, so the handlers attached
            // below always belong to a fresh view.
            view = Context.LayoutInflater.Inflate(Resource.Layout.list_item_JugarConPenyaGeneral, null);

            ImageView imgLogo = view.FindViewById<ImageView>(Resource.Id.imgLogo);

            TextView txtMoneyPot = view.FindViewById<TextView>(Resource.Id.textMoneyPot);

            if (item.producto.ficheros != null && item.producto.ficheros.Count != 0)
            {
                // Only a file titled "icono" is used as the logo; when files exist but none has
                // that title, the image and pot text keep their layout defaults.
                Fichero imgLogoFichero = item.producto.ficheros.Find(f => f.titulo == "icono");
                if (imgLogoFichero != null)
                {
                    // The image address is the API host with its "android/" segment removed,
                    // followed by the file's path and name.
                    var image_path = ApiUtils.GetHostURL().Replace("android/", "") + imgLogoFichero.path + imgLogoFichero.nombre;
                    // Disk and memory caching are skipped and the signature is the current
                    // millisecond, so each bind fetches the icon again rather than reusing a
                    // cached copy.
                    Com.Bumptech.Glide.Glide.With(_context)
                                            .Load(image_path)
                                            .Apply(RequestOptions.CircleCropTransform()).Apply(RequestOptions.DiskCacheStrategyOf(DiskCacheStrategy.None))
                                       .Apply(RequestOptions.SkipMemoryCacheOf(true)).Apply(RequestOptions
                        .SignatureOf(new ObjectKey(System.DateTime.Now.Millisecond)))
                                            .Into(imgLogo);
                    txtMoneyPot.Text = item.producto.app_postnombre != null ? item.producto.app_postnombre : "Fallo";
                }
            }
            else
            {
                imgLogo.SetImageResource(Resource.Drawable.no_image);
                txtMoneyPot.Text = "Jornada....";

            }

            // Shares still for sale: 10 issued and 7 sold gives 3, and the same difference caps
            // the plus button below.
            int cantidad_restante = item.num_participaciones - item.num_participaciones_vendidas;

            TextView textDatetime = view.FindViewById<TextView>(Resource.Id.textDatetime);
            textDatetime.Text = item.producto.app_prenombre;

            TextView textTitle = view.FindViewById<TextView>(Resource.Id.textTitle);
            textTitle.Text = item.producto.nombre;

            TextView textBoletosLeft = view.FindViewById<TextView>(Resource.Id.textBoletosLeft);

            var btnAmount = view.FindViewById<Button>(Resource.Id.btnAmount);


            TextView textFinishDate = view.FindViewById<TextView>(Resource.Id.textFinishDate);
            var layoutFechaLimite = view.FindViewById<RelativeLayout>(Resource.Id.textFinishDateContent);
            var btnIncrement = (ImageView)view.FindViewById(Resource.Id.incrementPlusBtn);
            var btnDecrement = (ImageView)view.FindViewById(Resource.Id.incrementMinusBtn);
            var numJugadas = (TextView)view.FindViewById(Resource.Id.textJugadas);

            layoutFechaLimite.Visibility = ViewStates.Gone;

            TextView warningText = (TextView)view.FindViewById(Resource.Id.warningtxt);


            var imgShare = view.FindViewById<ImageView>(Resource.Id.imgShare);

            var txtDescripcion = view.FindViewById<WebView>(Resource.Id.textDescripcion);

            // Sold-out rows hide plus and minus, so the count cannot be changed from them.
            if (cantidad_restante == 0)
            {
                textBoletosLeft.Text = "QUEDAN " + cantidad_restante;
                btnAmount.Text = "AGOTADAS";

                btnIncrement.Visibility = ViewStates.Gone;
                btnDecrement.Visibility = ViewStates.Gone;
                warningText.Text = "¡UPS! NO QUEDAN PARTIPACIONES DISPONIBLES A LA VENTA";

            }
            else
            {
                textBoletosLeft.Text = "QUEDAN " + cantidad_restante;
                btnAmount.Text = item.precio_participacion + "€";
            }


            textFinishDate.Text = CalendarioUtils.ObtenerFechaDatetimeHora(item.fecha_hora_limite_sorteo);

            // Tapping the date toggles this row's date panel, then highlights this row and resets
            // the other visible rows.
            textFinishDate.Click += delegate
            {
                if (layoutFechaLimite.Visibility == ViewStates.Visible)
                {
                    layoutFechaLimite.Visibility = ViewStates.Gone;
                }
                else
                {
                    layoutFechaLimite.Visibility = ViewStates.Visible;
                }

                UpdateNotSelectedRow(view);
            };

            var webViewContent = item.producto.app_descripcion == null ? "<p>Informacion no disponible</p>" : item.producto.app_descripcion;

            txtDescripcion.Settings.JavaScriptEnabled = true;
            txtDescripcion.SetWebViewClient(new HelloWebViewClient());
            // A null description falls back to a fixed HTML paragraph; the content is loaded as
            // inline HTML with scripts enabled.
            txtDescripcion.LoadData(webViewContent, "text/html; charset=utf-8", null);


            int maxParticipaciones = item.num_participaciones - item.num_participaciones_vendidas;
            // Shows the shared count whatever item this row holds, not a per-item value.
            numJugadas.Text = currentJugadas + "";

            txtMoneyPot.Click += delegate
            {
                OcultarView(view, layoutFechaLimite);
            };

            textTitle.Click += delegate
            {
                OcultarView(view, layoutFechaLimite);
            };

            imgShare.Click += delegate
            {
                OcultarView(view, layoutFechaLimite);
            };

            btnAmount.Click += delegate
            {
                OcultarView(view, layoutFechaLimite);

            };

            btnIncrement.Click += delegate
            {
                // maxParticipaciones and item are captured per row, so each row's plus button
                // checks its own cap.
                IncrementarJugadas(view, maxParticipaciones, numJugadas, item);
            };

            btnDecrement.Click += delegate
            {

                DecrementarJugadas(view, numJugadas, item);
            };

            return view;
        }
        private void DecrementarJugadas(View view, TextView numJugadas, PenyaPublica item)
        {
            // The count belongs to the selected group: another group's taps start again from 0.
            if (!item.selected)
                currentJugadas = 0;
            // At 0 the count stays as it is and the activity is not told; only the row highlight
            // below runs.
            if (currentJugadas > 0)
            {
                currentJugadas--;
                numJugadas.Text = currentJugadas + "";
                // The activity receives the item and the new count after each step; UpdateList
                // then marks this item as the selected one.
                _activity.Actualizar(item, currentJugadas);
                UpdateList(item);
            }
            UpdateNotSelectedRow(view);
        }

        private void IncrementarJugadas(View view, int maxParticipaciones, TextView numJugadas, PenyaPublica item)
        {
            // The count belongs to the selected group: another group's taps start again from 0.
            if (!item.selected)
                currentJugadas = 0;
            // With 3 left, taps take the count to 1, 2 and 3, and further taps leave it at 3.
            if (currentJugadas < maxParticipaciones)
            {
                currentJugadas++;
                numJugadas.Text = currentJugadas + "";
                _activity.Actualizar(item, currentJugadas);
                UpdateList(item);
            }

            UpdateNotSelectedRow(view);            
        }

        /// <summary>
        /// Matching is by id, so items with this id get selected true and all others false; that is
        /// what makes the next tap on another group start from 0.
        /// </summary>
        private void UpdateList(PenyaPublica item)
        {
            for (int i = 0; i < _items.Count; i++)
            {
                if (_items[i].id == item.id)
                {
                    _items[i].selected = true;
                }
                else
                {
                    _items[i].selected = false;
                }
            }
        }

        private void OcultarView(View view, RelativeLayout layoutFechaLimite)
        {
            // Any of these taps drops the shared count, while the items' selected flags are left
            // as they were.
            currentJugadas = 0;
            // If the panel is open, close it and give this row the plain look; if it is closed,
            // open it, highlight this row pink and reset the rest.
            if (layoutFechaLimite.Visibility == ViewStates.Visible)
            {
                layoutFechaLimite.Visibility = ViewStates.Gone;
                UpdateSelectedRow(view);
            }
            else
            {
                layoutFechaLimite.Visibility = ViewStates.Visible;
                UpdateNotSelectedRow(view);
            }
        }

        /// <summary>
        /// Resets only the given row: panel hidden, count text "0" and the purple price background.
        /// </summary>
        private void UpdateSelectedRow(View v)
        {

            var layoutFechaLimite = (RelativeLayout)v.FindViewById(Resource.Id.textFinishDateContent);
            layoutFechaLimite.Visibility = ViewStates.Gone;
            var numJugadas = (TextView)v.FindViewById(Resource.Id.textJugadas);
            numJugadas.Text = "0";
            var btnAmount = (Button)v.FindViewById(Resource.Id.btnAmount);
            btnAmount.SetBackgroundResource(Resource.Drawable.roundedpurple);

        }

        private void UpdateNotSelectedRow(View view)
        {
            // ChildCount covers only the rows currently on screen; rows scrolled away are rebuilt
            // later by GetView.
            for (int i = 0; i < _listView.ChildCount; i++)
            {
                var v = _listView.GetChildAt(i);
                // Every other visible row is closed, shows 0 and turns purple; the tapped row only
                // turns pink and keeps its panel and count text.
                if (!v.Equals(view))
                {
                    var layoutFechaLimite = (RelativeLayout)v.FindViewById(Resource.Id.textFinishDateContent);
                    layoutFechaLimite.Visibility = ViewStates.Gone;
                    var numJugadas = (TextView)v.FindViewById(Resource.Id.textJugadas);
                    numJugadas.Text = "0";
                    var btnAmount = (Button)v.FindViewById(Resource.Id.btnAmount);
                    btnAmount.SetBackgroundResource(Resource.Drawable.roundedpurple);
                }
                else
                {
                    var btnAmount = (Button)v.FindViewById(Resource.Id.btnAmount);
                    btnAmount.SetBackgroundResource(Resource.Drawable.roundedpink);
                }
            }
        }
    }
}
