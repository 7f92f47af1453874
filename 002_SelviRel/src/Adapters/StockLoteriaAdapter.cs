/*
 * Shows lottery stock as two kinds of row and supports searching it by number. Number rows have
 * add and remove buttons that update each item's Comprar count, the adapter's total, and the list
 * of chosen numbers, and each change is reported through StockChangeHandler. Rows marked
 * "administracion" show a selling point instead, with a phone icon that registers the call through
 * the service and then dials. The nested filter captures the unfiltered list the first time it
 * runs and matches numbers by suffix. A five-digit query goes to the service for stock or for
 * selling points, and PublishResults then swaps in the result and refreshes the list.
 */
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using RalsaRex.Utils;
using Plugin.CurrentActivity;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace SelviRel.Adapters
{
    public class StockLoteriaAdapter : BaseAdapter<LoteriaNacional>, IFilterable
    {
        #region
        /// <summary>
        /// Captured on the first filtering pass; it is the list restored for an empty query or null
        /// results.
        /// </summary>
        private List<LoteriaNacional> _originalItems;
        private List<LoteriaNacional> items;
        private Activity context;
        private Juegos sorteo;
        /// <summary>
        /// Holds one entry per tenth added, so a number appears as many times as it was added.
        /// Remove takes out a single occurrence.
        /// </summary>
        public List<string> numeros;
        /// <summary>
        /// The total number of tenths added across all rows. It always changes together with an
        /// item's Comprar.
        /// </summary>
        public int cantidad;
        private Bitmap imageBitmap = null;
        /// <summary>
        /// These two are static, so every new adapter replaces them for all instances, including
        /// filters that are already running.
        /// </summary>
        private static IUsuarioService _service;
        private static List<LoteriaNacional> auxLotoList;
        /// <summary>
        /// Set on every phone icon tap, before the permission check, whether or not the call goes
        /// ahead at once.
        /// </summary>
        public string LastPhoneClicked;
        /// <summary>
        /// Invoked directly, with no null check, on every add or remove, so it must be assigned
        /// before the user presses those buttons.
        /// </summary>
        public EventHandler StockChangeHandler { get; set; }
        #endregion

        public StockLoteriaAdapter(Activity context, List<LoteriaNacional> items, Juegos sorteo)
        {
            this.context = context;
            this.items = items;
            this.sorteo = sorteo;
            cantidad = 0;
            numeros = new List<string>();
            // The draw image is downloaded once, synchronously, on the constructing thread. The
            // single bitmap is then shared by every number row.
            if (!string.IsNullOrEmpty(sorteo.ImagenDecimo))
            {
                imageBitmap = GetImageBitmapFromUrl(sorteo.ImagenDecimo);
            }

            // The filter keeps a reference to this adapter and reads and replaces its lists.
            Filter = new LotoFilter(this, this.sorteo);
            _service = new UsuarioService();
            auxLotoList = new List<LoteriaNacional>();
        }

        /// <summary>
        /// WebClient.DownloadData blocks until the download finishes and throws on failure. An
        /// empty or null payload leaves the result null.
        /// </summary>
        private Bitmap GetImageBitmapFromUrl(string url)
        {
            Bitmap imageBitmap = null;

            using (var webClient = new WebClient())
            {
                var imageBytes = webClient.DownloadData(url);
                if (imageBytes != null && imageBytes.Length > 0)
                {
                    imageBitmap = BitmapFactory.DecodeByteArray(imageBytes, 0, imageBytes.Length);
                }
            }

            return imageBitmap;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        // Indexer is also required.
        public override LoteriaNacional this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            LoteriaNacional item = items[position];
            View view = convertView;

            view = context.LayoutInflater.Inflate(Resource.Layout.StockRow, null);

            // Rows built from the "administraciones" response carry this marker. In them, numero
            // holds "address - province", sorteo_numero holds the phone, and cantidad holds series
            // × 10.
            if (item.ImagenDecimo == "administracion")
            {
                view.FindViewById<TextView>(Resource.Id.StockTextView).Text = item.numero;
                view.FindViewById<TextView>(Resource.Id.StockTextView).TextSize = 12;
                view.FindViewById<TextView>(Resource.Id.StockTextView3).Text = "Tiene " + item.cantidad.ToString() + " décimos";
                view.FindViewById<ImageView>(Resource.Id.StockImageView).SetImageResource(Resource.Drawable.cajaregistradora);
                // The icon is given a fixed 100×110 pixel size.
                view.FindViewById<ImageView>(Resource.Id.StockImageView).LayoutParameters = new LinearLayout.LayoutParams(100, 110);
                view.FindViewById<LinearLayout>(Resource.Id.ContenedorCantidad).Visibility = ViewStates.Gone;
                view.FindViewById<ImageView>(Resource.Id.telefonoImageView).Visibility = ViewStates.Visible;
                // A new row is inflated each time, so each row carries exactly one click handler.
                view.FindViewById<ImageView>(Resource.Id.telefonoImageView).Click += delegate {
                    LastPhoneClicked = item.sorteo_numero;
                    if (ContextCompat.CheckSelfPermission(context, Manifest.Permission.CallPhone) == Permission.Granted)
                    {
                        MakePhoneCall(item.sorteo_numero);
                    }
                    else
                    {
                        ActivityCompat.RequestPermissions(context, new[] { Manifest.Permission.CallPhone }, Constants.PHONE_CALL_REQUEST_CODE);
                    }
                };
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.StockTextView).Text = item.numero;
                view.FindViewById<TextView>(Resource.Id.textViewNumeros).Text = item.Comprar.ToString();
                view.FindViewById<TextView>(Resource.Id.StockTextView3).Text = "Quedan " + item.cantidad.ToString();
                if (!string.IsNullOrEmpty(sorteo.ImagenDecimo))
                {
                    view.FindViewById<ImageView>(Resource.Id.StockImageView).SetImageBitmap(imageBitmap);
                }           

                (view.FindViewById<Button>(Resource.Id.btnAdd)).Click += (a, b) =>
                {
                    // Adding stops at the available stock: with cantidad 3 and Comprar 3, the tap
                    // is ignored.
                    if (item.Comprar < item.cantidad)
                    {
                        cantidad = cantidad + 1;
                        item.Comprar++;
                        view.FindViewById<TextView>(Resource.Id.textViewNumeros).Text = item.Comprar.ToString();
                        StockChangeHandler(this, null);
                        numeros.Add(item.numero);
                    }
                };

                (view.FindViewById<Button>(Resource.Id.btnDel)).Click += (a, b) =>
                {
                    // Comprar never goes below zero, so the total and the numbers list stay in
                    // step with the rows.
                    if (item.Comprar > 0)
                    {
                        cantidad = cantidad - 1;
                        item.Comprar--;
                        view.FindViewById<TextView>(Resource.Id.textViewNumeros).Text = item.Comprar.ToString();
                        StockChangeHandler(this, null);
                        numeros.Remove(item.numero);
                    }
                };
            }

            return view;
        }

        /// <summary>
        /// The phone number is registered with the service first, and the dial intent is sent only
        /// after that await finishes.
        /// </summary>
        private async void MakePhoneCall(string number)
        {
            string url = await _service.RegisterCall(number);
            // The number is escaped before it goes into the tel: URI.
            var intent = new Intent(Intent.ActionCall, Android.Net.Uri.Parse("tel:" + System.Uri.EscapeDataString(number)));
            // NewTask is required because the activity is started from the application context
            // rather than from an Activity.
            intent.AddFlags(ActivityFlags.NewTask);
            Application.Context.StartActivity(intent);
        }

        public Filter Filter { get; private set; }

        private class LotoFilter : Filter
        {
            public LotoFilter(StockLoteriaAdapter adapter, Juegos sorteo)
            {
                _adapter = adapter;
                _sorteo = sorteo;
            }

            /// <summary>
            /// Android runs this off the UI thread. The result crosses to PublishResults as Java
            /// objects, which are converted back to LoteriaNacional there.
            /// </summary>
            protected override Filter.FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var returnObj = new Filter.FilterResults();
                var resultData = new List<LoteriaNacional>();

                // The first pass stores the current items as the unfiltered baseline. Later passes
                // filter from that baseline, not from the filtered list.
                if (_adapter._originalItems == null)
                    _adapter._originalItems = _adapter.items;

                // A null constraint returns results with no Values, so PublishResults falls back
                // to the original list.
                if (constraint == null) return returnObj;

                if (_adapter._originalItems != null && _adapter._originalItems.Any())
                {
                    if (!string.IsNullOrEmpty(constraint.ToString()))
                    {
                        resultData = SearchByNumber(constraint.ToString());
                    }
                    else
                    {
                        resultData.AddRange(_adapter._originalItems);
                    }
                }

                // Each item is wrapped with ToJavaObject so the list can travel inside
                // FilterResults.
                returnObj.Values = Java.Lang.Object.FromArray(resultData.Select(r => r.ToJavaObject()).ToArray());
                returnObj.Count = resultData.Count;

                // The constraint's Java peer is released here; PublishResults receives its own
                // reference.
                constraint.Dispose();

                return returnObj;
            }

            /// <summary>
            /// Grows a suffix from the right. For "123" it tries "3", then "23", then "123", and
            /// after the loop resultData holds the matches for the full text. auxLotoList keeps the
            /// matches of the last suffix that had any.
            /// </summary>
            private List<LoteriaNacional> SearchByNumber(string constraint)
            {
                bool encontrado = false;

                var resultData = new List<LoteriaNacional>();

                if (!string.IsNullOrEmpty(constraint))
                {
                    string strSearch = "";
                    for (int i = constraint.Length - 1; i >= 0; i--)
                    {
                        encontrado = false;

                        if (i >= 0)
                        {
                            strSearch = constraint[i].ToString() + strSearch;

                            resultData.Clear();
                            resultData.AddRange(_adapter._originalItems.Where(item => item.numero.EndsWith(strSearch)).ToArray());
                            if (resultData.Count > 0)
                            {
                                encontrado = true;
                                auxLotoList.Clear();
                                auxLotoList.AddRange(resultData);
                            }
                        }
                    }

                    // If the full text matched nothing, the last non-empty suffix match is shown
                    // instead. For example, "123" with no match falls back to the numbers ending
                    // in "23".
                    if (!encontrado && resultData.Count == 0)
                    {
                        resultData.AddRange(auxLotoList);
                        auxLotoList.Clear();
                    }

                    // A five-digit query discards the local matches and asks the service instead.
                    if (constraint.Length == 5)
                    {
                        resultData.Clear();

                        // .Result blocks this background filtering thread until GetStock finishes,
                        // including its posts that show and hide the progress bar on the UI
                        // thread.
                        var infoList = GetStock(constraint.PadLeft(5, '0'), _sorteo.fecha).Result;

                        if (infoList != null)
                        {
                            if (infoList.Contenido == "numeros")
                            {
                                foreach (var info in infoList.Resultado)
                                {
                                    resultData.Add(new LoteriaNacional(Convert.ToString(info.Id), info.Numero, info.SorteoNumero, (int)info.Cantidad));
                                }

                                // "stock_local_aleatorios" means the returned numbers are
                                // suggestions, so the user is told no exact match was found.
                                if (infoList.Tipo == "stock_local_aleatorios")
                                {
                                    Toast.MakeText(_adapter.context, "No se han encontrado resultados ni en nuestro stock ni en otras administraciones. Como alternativa te mostraremos algunos números que podrían interesarte.", ToastLength.Long).Show();
                                }
                            }
                            else if (infoList.Contenido == "administraciones")
                            {
                                // Selling-point rows get the "administracion" marker and a
                                // quantity of series × 10, so 2 series appear as 20 tenths.
                                foreach (var info in infoList.Resultado)
                                {
                                    resultData.Add(new LoteriaNacional(Convert.ToString(info.Id), info.Address + " - " + info.Province, Convert.ToString(info.Phone), (int)info.CountSeries * 10, "administracion"));
                                }
                            }
                        }
                    }
                }

                return resultData;
            }

            /// <summary>
            /// Uses the current activity, not the adapter's context, to find the ProgressBar
            /// layout. The bar is shown before the CheckStock request and hidden after it.
            /// </summary>
            private async Task<Stock> GetStock(string constraint, string date)
            {
                Activity currentContext = CrossCurrentActivity.Current.Activity;
                currentContext.RunOnUiThread(() =>
                {
                    RelativeLayout relativeLayout = currentContext.FindViewById<RelativeLayout>(Resource.Id.ProgressBar);
                    relativeLayout.Visibility = ViewStates.Visible;
                });

                var stock = await StockLoteriaAdapter._service.CheckStock(constraint, date);

                currentContext.RunOnUiThread(() =>
                {
                    RelativeLayout relativeLayout = currentContext.FindViewById<RelativeLayout>(Resource.Id.ProgressBar);
                    relativeLayout.Visibility = ViewStates.Gone;
                });

                return stock;

            }

            /// <summary>
            /// Runs on the UI thread. Non-null values replace the visible items, and null values
            /// restore the original list.
            /// </summary>
            protected override void PublishResults(Java.Lang.ICharSequence constraint, Filter.FilterResults results)
            {
                using (var values = results.Values)
                {
                    if (values != null)
                        _adapter.items = values.ToArray<Java.Lang.Object>()
                                              .Select(r => r.ToNetObject<LoteriaNacional>()).ToList();
                    else if (_adapter._originalItems != null)
                        _adapter.items = _adapter._originalItems;
                }

                // The list is refreshed after either branch. The constraint and the results are
                // then released.
                _adapter.NotifyDataSetChanged();
                constraint?.Dispose();
                results.Dispose();
            }

            private readonly StockLoteriaAdapter _adapter;
            private Juegos _sorteo;
        }
    }
}
