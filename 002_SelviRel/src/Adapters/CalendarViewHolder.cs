/*
 * Caches the views of one calendar cell so CalendarAdapter can restyle the day, month and weekday
 * text on each bind without looking the views up again. It also stores the click handler that the
 * adapter replaces on every bind.
 */
using System;
using Android.Support.V7.Widget;

using Android.Views;
using Android.Widget;
using Android.Support.Design.Chip;
using Android.Support.V4.Widget;
using RalsaRex.Models;
using Android.Support.V7.Widget.Helper;
using Android.App;
using Android.Graphics;
using Com.Syncfusion.Buttons;

namespace SelviRel.Adapters
{
    public class CalendarViewHolder : RecyclerView.ViewHolder
    {
        public ImageView Image { get; private set; }
        public TextView Dia { get; private set; }
        public TextView Mes { get; private set; }
        public TextView DiaSemana { get; private set; }
        public LinearLayout LayoutCalendario { get; private set; }

        // Get references to the views defined in the item layout.
        public CalendarViewHolder(View itemView) : base(itemView)
        {
            // Locate and cache view references:
            Dia = itemView.FindViewById<TextView>(Resource.Id.textViewDayCalendar);
            Mes = itemView.FindViewById<TextView>(Resource.Id.textViewMonthCalendar);
            DiaSemana = itemView.FindViewById<TextView>(Resource.Id.textViewDayOfWeekCalendar);
            LayoutCalendario = itemView.FindViewById<LinearLayout>(Resource.Id.linearLayoutCalendario);

        }

        /// <summary>
        /// Kept on the holder because removing a lambda from ItemView.Click needs the same delegate
        /// reference that was added. CalendarAdapter reads it here, unsubscribes it, then assigns a
        /// new one.
        /// </summary>
        public EventHandler ClickHandler { get; set; }
    }
}
