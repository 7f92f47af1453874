/*
 * Shows a row of date cells for a list of Juegos and records which dates are chosen, both in the
 * public fechas list and in each item's seleccionado flag. A chosen cell is drawn bold in the game
 * type's color: blue for Ruleta, dark red for Bonoloto and green otherwise. An unchosen cell
 * returns to a fixed color at normal weight. With primera_fecha, the first contador bound rows are
 * preselected, where contador comes from juego_id and the weekday of the first date; without it,
 * only the row matching fecha_elegida starts selected. Clicks toggle a date and then raise
 * FechaHandler.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using System.Linq;

using Android.Views;
using Android.Widget;
using Android.Support.Design.Chip;
using Android.Support.V4.Widget;
using RalsaRex.Models;
using Android.Support.V7.Widget.Helper;
using Android.App;
using Android.Graphics;
using Com.Syncfusion.Buttons;
using RalsaRex.Enums;

namespace SelviRel.Adapters
{
    public class CalendarAdapter : RecyclerView.Adapter
	{
		private List<Juegos> items;
		/// <summary>
		/// Chosen dates, held as the items' fecha strings. Every add is guarded by a Contains
		/// check, so a date is held at most once.
		/// </summary>
		public List<string> fechas;
		private Activity context;
        /// <summary>
        /// Every holder passed to OnBindViewHolder is appended, so a recycled holder can appear
        /// several times. Only the juego_id 7 click path reads it, to restyle all cells as
        /// unchosen.
        /// </summary>
        private List<RecyclerView.ViewHolder> holderList;
        private string fecha_elegida;
        private Boolean primera_fecha;
        private TipoJuego _tipoJuego;
        /// <summary>
        /// Number of rows still to be preselected in primera_fecha mode. It is set once at position
        /// 0 and lowered by one on each bind that enters the preselection block.
        /// </summary>
        int contador;
        /// <summary>
        /// Stops the weekday lookup from running again when position 0 is bound a second time, for
        /// example after scrolling back.
        /// </summary>
        private bool contadorAsignado;

		// Event handler for item clicks
		public EventHandler FechaHandler { get; set; }

		/// <summary>
		/// fecha_elegida only matters when primera_fecha is false; tipoJuego picks the highlight
		/// color.
		/// </summary>
		public CalendarAdapter(Activity context, List<Juegos> items,string fecha_elegida, Boolean primera_fecha, TipoJuego tipoJuego)
		{
			this.context = context;
			this.items = items;
			fechas = new List<string>();
            contador = 0;
            this.fecha_elegida = fecha_elegida;
            this.primera_fecha = primera_fecha;
            this._tipoJuego = tipoJuego;
            holderList = new List<RecyclerView.ViewHolder>();
		}

		public override int ItemCount
		{
			get { return items.Count; }
		}

		public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
		{
			View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.elemento_calendario, parent, false);

			return new CalendarViewHolder(itemView);
		}

		public override void OnBindViewHolder(RecyclerView.ViewHolder viewHolder, int position)
		{
            Juegos item = items[position];
            
			// Replace the contents of the view with that element
			var holder = viewHolder as CalendarViewHolder;
            holder.IsRecyclable = true;

            DateTime fecha = RalsaRex.Utils.CalendarioUtils.ObtenerFechaDatetime(item.fecha);
            // The day is padded to two digits, so the 5th shows as "05" and the 12th as "12".
            if (fecha.Day < 10)
            {
                holder.Dia.Text = "0" + fecha.Day.ToString();

            }
            else
            {
                holder.Dia.Text = fecha.Day.ToString();

            }
            if (fecha.Month < 10)
            {
                holder.Mes.Text = RalsaRex.Utils.CalendarioUtils.ObtenerMesEntero(fecha.Month);
            }
            else
            {
                holder.Mes.Text = RalsaRex.Utils.CalendarioUtils.ObtenerMesEntero(fecha.Month);

            }
            
			holder.DiaSemana.Text = RalsaRex.Utils.CalendarioUtils.ObtenerDiaSemanaEntero(fecha.DayOfWeek);
			// Rows already flagged as selected go into fechas once, even when bound again.
			if (item.seleccionado)
			{
                if (!fechas.Contains(item.fecha))
                    fechas.Add(item.fecha);
                // Highlight for a chosen cell. The same color choice and bold typeface are
                // repeated below for every path that selects a date.
                if (_tipoJuego == TipoJuego.Ruleta)
                {
                    holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                    holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                }
                else if(_tipoJuego==TipoJuego.Bonoloto)
                {
                    holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                    holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                }
                else
                {
                    holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                    holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                }
                holder.Dia.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                holder.DiaSemana.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold); 
				
			}
            
            // contador is set only the first time position 0 is bound, and only for juego_id 1, 4, 3, 5 and
            // 7; any other id leaves it at 0, so no rows are preselected.
            if(primera_fecha && !contadorAsignado)
            {
                // juego_id 1: Saturday gives 1 and each earlier weekday adds one, so a Friday
                // first date gives 2, a Monday gives 6, and Sunday falls to the default 7.
                if (position == 0 && item.juego_id == 1)
                {
                    DayOfWeek dia_semana = RalsaRex.Utils.CalendarioUtils.ObtenerFechaDatetime(item.fecha).DayOfWeek;


                    switch (dia_semana)
                    {
                        case DayOfWeek.Saturday:

                            contador = 1;
                            break;
                        case DayOfWeek.Friday:
                            contador = 2;
                            break;
                        case DayOfWeek.Thursday:
                            contador = 3;
                            break;
                        case DayOfWeek.Wednesday:
                            contador = 4;
                            break;
                        case DayOfWeek.Tuesday:
                            contador = 5;
                            break;
                        case DayOfWeek.Monday:
                            contador = 6;
                            break;
                        default:
                            contador = 7;
                            break;
                    }
                }
                else if (position == 0 && item.juego_id == 4)
                {
                    DayOfWeek dia_semana = RalsaRex.Utils.CalendarioUtils.ObtenerFechaDatetime(item.fecha).DayOfWeek;


                    switch (dia_semana)
                    {
                        case DayOfWeek.Saturday:

                            contador = 1;
                            break;
                        case DayOfWeek.Friday:
                            contador = 1;
                            break;
                        case DayOfWeek.Thursday:
                            contador = 2;
                            break;
                        case DayOfWeek.Wednesday:
                            contador = 2;
                            break;
                        case DayOfWeek.Tuesday:
                            contador = 2;
                            break;
                        case DayOfWeek.Monday:
                            contador = 2;
                            break;
                        default:
                            contador = 2;
                            break;
                    }
                }
                else if (position == 0 && item.juego_id == 3)
                {
                    DayOfWeek dia_semana = RalsaRex.Utils.CalendarioUtils.ObtenerFechaDatetime(item.fecha).DayOfWeek;


                    switch (dia_semana)
                    {
                        case DayOfWeek.Saturday:

                            contador = 2;
                            break;
                        case DayOfWeek.Friday:
                            contador = 1;
                            break;
                        case DayOfWeek.Thursday:
                            contador = 1;
                            break;
                        case DayOfWeek.Wednesday:
                            contador = 1;
                            break;
                        case DayOfWeek.Tuesday:
                            contador = 2;
                            break;
                        case DayOfWeek.Monday:
                            contador = 2;
                            break;
                        default:
                            contador = 2;
                            break;
                    }
                }
                else if(position == 0 && item.juego_id == 5)
                {
                    // juego_id 5 and 7 preselect only the first row, whatever the weekday.
                    contador = 1;
                }
                else if(position == 0 && item.juego_id == 7)
                {
                    contador = 1;
                }
                // The flag is set only at position 0, since the branches above only assign
                // contador there. This way a bind of another row first cannot use up the one-time
                // lookup.
                if (position == 0)
                    contadorAsignado = true;
            }

            // Without primera_fecha, the row whose date equals fecha_elegida is added once. The
            // seleccionado flag set here lets the earlier block restyle that row on later binds.
            if(!primera_fecha && item.fecha==fecha_elegida && !fechas.Contains(fecha_elegida))
            {
                fechas.Add(item.fecha);
                if (_tipoJuego == TipoJuego.Ruleta)
                {
                    holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                    holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                }
                else if (_tipoJuego == TipoJuego.Bonoloto)
                {
                    holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                    holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                }
                else
                {
                    holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                    holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                }
                holder.Dia.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                holder.DiaSemana.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                item.seleccionado = true;
            }
            // Each bind while contador is above zero takes one step of the preselection, so the
            // count follows bind order, not position. For example, a Friday first date with
            // juego_id 1 gives 2, and the first two binds select their dates.
            if (primera_fecha && contador!=0)
            {

                
                if (!fechas.Contains(item.fecha))
                {

                    fechas.Add(item.fecha);
                    if (_tipoJuego == TipoJuego.Ruleta)
                    {
                        holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                        holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                    }
                    else if (_tipoJuego == TipoJuego.Bonoloto)
                    {
                        holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                        holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                    }
                    else
                    {
                        holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                        holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                    }
                    holder.Dia.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                    holder.DiaSemana.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                    item.seleccionado = true;
                }
                else
                {


                    // A date already in fechas, for example one added above because the item
                    // arrived flagged, is removed and shown unchosen instead, so this step toggles
                    // rather than only adds.
                    fechas.Remove(item.fecha);
                    holder.DiaSemana.SetTextColor(Android.Graphics.Color.ParseColor("#3d3c3c"));
                    holder.Dia.SetTextColor(Android.Graphics.Color.ParseColor("#3d3c3c"));
                    holder.Dia.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    holder.DiaSemana.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    item.seleccionado = false;
                    
                }
                contador--;
            }

            // Each bind replaces the holder's handler, and each handler holds its own item.
            holder.ItemView.Click -= holder.ClickHandler;
            holder.ClickHandler = null;
            // Besides the item, the lambda captures this bind's holder, so the styling lands on
            // the cell that was bound here.
            holder.ClickHandler+=(sender, e) =>
            {
                // juego_id 7 keeps a single date. fechas is cleared and every cell in holderList
                // is restyled before the toggle below, so the toggle always adds; clicking the
                // date that is already chosen therefore keeps it chosen.
                if(item.juego_id==7)
                {
                    fechas.Clear();
                    for(int i=0;i<holderList.Count;i++)
                    {
                        var otroHolder = holderList[i] as CalendarViewHolder;
                        otroHolder.DiaSemana.SetTextColor(Android.Graphics.Color.ParseColor("#3d3c3c"));
                        otroHolder.Dia.SetTextColor(Android.Graphics.Color.ParseColor("#3d3c3c"));
                        otroHolder.Dia.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                        otroHolder.DiaSemana.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    }
                    // Every item's flag is reset, so only the clicked date stays selected.
                    foreach (var otro in items)
                    {
                        otro.seleccionado = false;
                    }
                }
                // Other games toggle: a chosen date is removed and unstyled, and an unchosen one
                // is added and highlighted, so several dates can be held at once.
                if (!fechas.Contains(item.fecha))
                {

                    fechas.Add(item.fecha);
                    if (_tipoJuego == TipoJuego.Ruleta)
                    {
                        holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                        holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorBluePrimary());
                    }
                    else if (_tipoJuego == TipoJuego.Bonoloto)
                    {
                        holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                        holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorRedDark());
                    }
                    else
                    {
                        holder.DiaSemana.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                        holder.Dia.SetTextColor(utils.ColorUtilsAndroid.GetColorGreen());
                    }
                    holder.Dia.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                    holder.DiaSemana.SetTypeface(null, Android.Graphics.TypefaceStyle.Bold);
                    item.seleccionado = true;
                }
                else
                {


                    fechas.Remove(item.fecha);
                    holder.DiaSemana.SetTextColor(Android.Graphics.Color.ParseColor("#3d3c3c"));
                    holder.Dia.SetTextColor(Android.Graphics.Color.ParseColor("#3d3c3c"));
                    holder.Dia.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    holder.DiaSemana.SetTypeface(null, Android.Graphics.TypefaceStyle.Normal);
                    item.seleccionado = false;
                   
                }
                // Raised after fechas and the flags are updated, so a listener reads the new
                // choice. FechaHandler must be assigned before the first click, because it is
                // called without a null check.
                this.FechaHandler(this, e);
            };
            holderList.Add(holder);
            // Attached only after the previous handler was removed above, so a rebound holder
            // fires one handler per click.
            holder.ItemView.Click += holder.ClickHandler;
            
        }
    }
}
