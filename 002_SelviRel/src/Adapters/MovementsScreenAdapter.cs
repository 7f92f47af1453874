/*
 * Shows account movements as rows with the amount, the order title and the remaining balance. Each
 * amount is parsed to pick green for positive and red for zero or negative. Positive amounts get a
 * leading "+" written into the item itself. Rows reuse convertView and are inflated only when none
 * is given.
 */
using Android.App;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using RalsaRex.Models;
using System;
using System.Collections.Generic;

namespace SelviRel.Adapters
{
    public class MovementsScreenAdapter : BaseAdapter<Movimientos>
    {

        private List<Movimientos> items;
        private Activity context;

        public MovementsScreenAdapter(Activity context, List<Movimientos> items)
        {
            this.context = context;
            this.items = items;
        }
        public override long GetItemId(int position)
        {
            return position;
        }

        public override Movimientos this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            Movimientos item = items[position];
            bool isPositiveMoney = false;
            View view = convertView;

            if(view == null)
            {
                view =
                   context.LayoutInflater.Inflate(Resource.Layout.movement_history_item, null);
            }

            if(item != null)
            {
                // The color is set before the text, and the returned sign decides whether the plus
                // prefix is needed.
                isPositiveMoney = SetColorOfMoneyText(item.importeEuro, view);
                if(isPositiveMoney)
                {
                    // The prefix is stored back into importeEuro, so this check stops a second
                    // bind of the same row from producing "++".
                    if(item.importeEuro[0].ToString() != "+")
                    {
                        item.importeEuro = "+" + item.importeEuro;
                    }  
                }
            }

            view.FindViewById<TextView>(Resource.Id.itemTextViewMovementPoints).Text = item.importeEuro;
            view.FindViewById<TextView>(Resource.Id.itemTextViewMovementDescription).Text = item.tituloPedido;
            view.FindViewById<TextView>(Resource.Id.itemTextViewMovementRemainingPoints).Text = item.saldoEuro;

            return view;
        }

        /// <summary>
        /// Sets the color of the money string. Green if is a positive number, Red otherwise.
        /// </summary>
        /// <returns><c>true</c>, if the amount is positive, <c>false</c> otherwise.</returns>
        private Boolean SetColorOfMoneyText(string amount, View view)
        {
            Boolean isPositiveMoney = false;
            string [] amountWithoutEuros = amount.Split(" ");
            if(Convert.ToDouble(amountWithoutEuros [0]) > 0)
            {
                view.FindViewById<TextView>(Resource.Id.itemTextViewMovementPoints).SetTextColor(
                    context.GetColorStateList(Resource.Color.GreenLight));
                isPositiveMoney = true;
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.itemTextViewMovementPoints).SetTextColor(
                    context.GetColorStateList(Resource.Color.RedLight));
            }
            return isPositiveMoney;
        }
    }
}
