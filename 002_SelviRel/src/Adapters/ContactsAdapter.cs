/*
 * Turns an ordered sequence of contacts into list rows that show the name, initials built from the
 * name, and a switch bound to the contact's selected flag. The constructor copies the sequence
 * into the public list once, and each row's switch handler writes its state back into that list by
 * position, so the list ends up holding the user's choices.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RalsaRex.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SelviRel.Adapters
{
    [Activity(Label = "ContactsAdapter")]
    public class ContactsAdapter : BaseAdapter<ContactoMovil>
    {
        /// <summary>
        /// Public so callers can read back the Seleccionado flags that the row switches write into
        /// these same objects.
        /// </summary>
        public List<ContactoMovil> items;
        private Activity _context;

        public ContactsAdapter(Activity context, IOrderedEnumerable<ContactoMovil> items) : base()
        {
            _context = context;
            // Materialises the ordered sequence once, so positions stay fixed and indexing is by
            // list position.
            this.items = items.ToList();
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override ContactoMovil this[int position]
        {
            get { return items[position]; }
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            ContactoMovil item = items[position];
            View view = convertView; 

            // A new row is inflated on every call and convertView is not reused, so each row gets
            // a fresh switch and exactly one handler.
            view = _context.LayoutInflater.Inflate(Resource.Layout.ContactoRow, null);
            view.FindViewById<TextView>(Resource.Id.textViewContacto).Text = item.Nombre;
            Switch marcado = view.FindViewById<Switch>(Resource.Id.MarcadoRow);

            #region Obtenemos iniciales
            // Examples: "Ana María" gives "AM", "Pedro" gives "Pe", and "P" or an empty name gives
            // "*".
            string[] aux = item.Nombre.Split(' ');
            string inicial = "";

            try
            {
                // A doubled space leaves aux[1] empty, so "Ana  María" falls through to the first
                // word and gives "An".
                if (aux.Length > 1 && aux[1] != "")
                {
                    inicial = aux[0][0].ToString() + aux[1][0].ToString();
                }
                else if (aux[0].Length > 1)
                {
                    inicial = aux[0][0].ToString() + aux[0][1].ToString();
                }
                else
                {
                    inicial = "*";
                }
            }
            catch (Exception)
            {
                // This is reached when the first word is empty but the second is not: " Ana"
                // splits into "" and "Ana", and aux[0][0] throws.
                inicial = "*";
            }

            view.FindViewById<TextView>(Resource.Id.textViewInitial).Text = inicial;
            #endregion

            // The switch is set before the handler is attached, so this initial assignment does
            // not trigger the write-back.
            marcado.Checked = item.Seleccionado;
            // The handler captures position and writes to items[position], so it updates the
            // contact at that index of the list.
            marcado.CheckedChange += delegate {
                items[position].Seleccionado = marcado.Checked;
            };

            return view;
        }      
    }
}
