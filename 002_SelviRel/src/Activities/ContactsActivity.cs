/*
 * Lists the device's address-book contacts that have a name and a phone number, sorted by name,
 * and lets the user tick some of them. On accept, each ticked contact is sent to IntercomService
 * as a new lead, one after another behind a progress dialog, and the screen then closes.
 */
using Android.App;
using Android.OS;
using Xamarin.Contacts;
using Android.Widget;
using System.Collections.Generic;
using SelviRel.Adapters;
using RalsaRex.Models;
using RalsaRex.Services;
using System.Linq;
using Java.Interop;
using Android.Views;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "ContactsActivity")]
    public class ContactsActivity : BaseActivity
    {
        ListView _listView;

        ContactsAdapter _contactsAdapter;
        List<ContactoMovil> _list;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_contacts);

            // AdjustResize shrinks the window above the soft keyboard instead of letting the
            // keyboard cover the list.
            Window.SetSoftInputMode(Android.Views.SoftInput.AdjustResize);

            initToolBar();

            _list = new List<ContactoMovil>();

            _listView = FindViewById<ListView>(Resource.Id.listview_contacts);

            GetContactsAsync();
        }

        /// <summary>
        /// Reads the whole address book on the calling thread before the adapter is set; only the
        /// first phone and first email of each contact are kept.
        /// </summary>
        public void GetContactsAsync()
        {

            AddressBook book;

            book = new AddressBook(this);

            foreach (Xamarin.Contacts.Contact c in book)
            {
                string displayName = c.DisplayName;
                string phone;
                string email;

                if (c.Phones.Count() > 0)
                {
                    phone = c.Phones.ElementAt(0).Number;

                }
                else
                {
                    phone = "";
                }

                if (c.Emails.Count() > 0)
                {
                    email = c.Emails.ElementAt(0).Address;
                }
                else
                {
                    email = "";
                }

                // Contacts without a display name or a phone are skipped; a missing email is kept
                // as an empty string.
                if (!string.IsNullOrEmpty(displayName) && phone != null && phone != "")
                {
                    _list.Add(new ContactoMovil(displayName, "", phone, email));
                }

            }

            _contactsAdapter = new ContactsAdapter(this, _list.OrderBy(c => c.Nombre));
            _listView.Adapter = _contactsAdapter;
        }

        [Export("btn_aceptar")]
        public async void btn_aceptar(View v)
        {

            // Each ticked contact is sent as a lead carrying the client's ambassador code.
            List<ContactoMovil> contacts = _contactsAdapter.items.Where(x => x.Seleccionado == true).ToList();

            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Procesando petición");
            pr.SetCancelable(false);
            pr.Show();
            IIntercomService intercom = new IntercomService();
            foreach (var contacto in contacts)
            {
                // Leads are awaited one by one, so the dialog stays up until the last has been
                // sent.
                await intercom.NuevoLead(contacto);
            }
            pr.Dismiss();

            Toast.MakeText(this, "Códigos compartidos con tus amigos.", ToastLength.Long).Show();

            Finish();
        }
    }
}
