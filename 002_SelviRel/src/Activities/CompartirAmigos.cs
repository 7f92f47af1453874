/*
 * Lets the user share a ticket ("jugada") passed in the launching intent as JSON: it loads the
 * friend list from the user service, shows it in a list filtered by a search box, and offers three
 * panels (recent friends, WhatsApp, a generic share sheet). The layout's buttons reach the click
 * handlers through Export attributes, and each handler shows its own panel and indicator and hides
 * the other two before acting. The WhatsApp and share-sheet buttons send the same text, built from
 * the client name, the draw name and the ticket link. Sending invitations passes the whole loaded
 * friend list to the service and, on success, finishes with Result.Ok so the calling screen can
 * reload.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Runtime;
using Android.Widget;
using System;
using RalsaRex.Models;
using SelviRel.Classes;
using SelviRel.Adapters;
using RalsaRex.Services;
using RalsaRex.Utils;
using System.Collections.Generic;
using Android.Views;
using Android.Graphics;
using System.Linq;
using SelviRel.Fragments;
using Android.Content;
using Java.Interop;
using static Android.Widget.AdapterView;
using Android.Text;

namespace SelviRel.Activities
{
    [Activity(Label = "CompartirAmigos",Theme = "@style/AppTheme")]
    public class CompartirAmigos : BaseActivity
    {
        /// <summary>
        /// Static, so every instance shares it; OnCreate replaces it each time and
        /// btn_invitar_amigos depends on that having run.
        /// </summary>
        static IUsuarioService _UserService;
        /// <summary>
        /// Stays null when the intent carries no "jugada" extra; the share and invite handlers
        /// dereference it without a check.
        /// </summary>
        private Boletos jugada;
        private AmigosElegirAdapter amigosAdapter;
        private List<Amigos> amigos;
        public ListView listView;
        EditText buscar;
        RelativeLayout recientesLayot;
        LinearLayout whatsappLayout;
        LinearLayout masLayout;

        /// <summary>
        /// Each panel has a matching selection indicator; the handlers hide indicators with
        /// Invisible rather than Gone, so they keep their space in the layout.
        /// </summary>
        View recientesLayoutSeleccion;
        View masLayoutSeleccion;
        View whatsappLayoutSeleccion;


        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_compartir_amigos);

            // Keeps the keyboard closed on entry even though the search box can take focus.
            Window.SetSoftInputMode(SoftInput.StateHidden);

            initToolBar();

            GASConnect.GetGASInstance().Track_App_Page("Compartir amigos");
            // "Error" is a sentinel for a missing extra, so only a present extra is deserialized.
            var data = Intent.GetStringExtra("jugada") ?? "Error";

            if (data != "Error")
            {
                jugada = JSON.DeserializeBoletoJSON(data);

            }

            buscar = FindViewById<EditText>(Resource.Id.editText_buscar);

            recientesLayot = FindViewById<RelativeLayout>(Resource.Id.recientesLayot);
            whatsappLayout = FindViewById<LinearLayout>(Resource.Id.whatsappLayout);
            masLayout = FindViewById<LinearLayout>(Resource.Id.masLayout);

            whatsappLayoutSeleccion = FindViewById<View>(Resource.Id.whatsapLayotSeleccion);
            masLayoutSeleccion = FindViewById<View>(Resource.Id.masLayoutSeleccion);
            recientesLayoutSeleccion = FindViewById<View>(Resource.Id.recientesLayoutSeleccion);


            _UserService = new UsuarioService();
            // OnCreate is async void, so the friend list, adapter and search handler only exist
            // after this call completes; a button tapped earlier sees null fields.
            amigos = await _UserService.ObtenerAmigos();

            listView = FindViewById<ListView>(Resource.Id.listView);
            amigosAdapter = new AmigosElegirAdapter(this, amigos);

            listView.Adapter = amigosAdapter;

            // Every keystroke builds a new adapter over a case-insensitive substring match on
            // Nombre; an empty box matches every friend, and the full list in amigos is never
            // changed.
            buscar.TextChanged += delegate
            {
                amigosAdapter = new AmigosElegirAdapter(this, amigos.Where(x => x.Nombre.ToLower().Contains(buscar.Text.ToLower())).ToList());

                listView.Adapter = amigosAdapter;

            };

            // With no friends the recents panel has nothing to show, so the screen opens on the
            // WhatsApp panel; otherwise it opens on recents.
            if (amigos.Count == 0)
            {
                whatsappLayout.Visibility = ViewStates.Visible;
                whatsappLayoutSeleccion.Visibility = ViewStates.Visible;
            }
            else
            {
                recientesLayot.Visibility = ViewStates.Visible;
                recientesLayoutSeleccion.Visibility = ViewStates.Visible;
            }

        }


        [Export("btn_recientes_click")]
        public void btn_recientes_click(View v)
        {
            whatsappLayout.Visibility = ViewStates.Gone;
            whatsappLayoutSeleccion.Visibility = ViewStates.Invisible;
            masLayout.Visibility = ViewStates.Gone;
            masLayoutSeleccion.Visibility = ViewStates.Invisible;



            recientesLayot.Visibility = ViewStates.Visible;
            recientesLayoutSeleccion.Visibility = ViewStates.Visible;
        }
        /// <summary>
        /// Switches to the WhatsApp panel and immediately opens WhatsApp with the share text.
        /// </summary>
        [Export("btn_whatsapp_click")]
        public void btn_whatsapp_click(View v)
        {
            masLayout.Visibility = ViewStates.Gone;
            masLayoutSeleccion.Visibility = ViewStates.Invisible;
            recientesLayot.Visibility = ViewStates.Gone;
            recientesLayoutSeleccion.Visibility = ViewStates.Invisible;


            whatsappLayout.Visibility = ViewStates.Visible;
            whatsappLayoutSeleccion.Visibility = ViewStates.Visible;

            // CompartirEnWhatsApp only catches NameNotFoundException; the
            // ActivityNotFoundException that StartActivity throws when no activity in that package
            // handles the intent reaches this handler, which reports WhatsApp as missing.
            try
            {
                CompartirEnWhatsApp("Tu amigo " + RalsaRex.Constants.cliente.nombre + " quiere compartir su jugada de " + RalsaRex.Utils.JuegoUtils.ObtenerNombreSorteo(jugada.JuegoId, false) + " y sus premios. Puedes aceptar aquí: " + jugada.Link, "com.whatsapp");
            }
            catch (Exception)
            {
                Toast.MakeText(this, "WhatsApp no está instalado en el dispositivo móvil", ToastLength.Long).Show();
            }


        }

        [Export("btn_mas_click")]
        public void btn_mas_click(View v)
        {
            whatsappLayout.Visibility = ViewStates.Gone;
            whatsappLayoutSeleccion.Visibility = ViewStates.Invisible;
            masLayout.Visibility = ViewStates.Visible;
            masLayoutSeleccion.Visibility = ViewStates.Visible;
            recientesLayot.Visibility = ViewStates.Gone;
            recientesLayoutSeleccion.Visibility = ViewStates.Invisible;


            // Exceptions from StartActivity are swallowed inside CompartirEnApp, so this catch
            // only sees failures while building the message, such as a null jugada.
            try
            {
                CompartirEnApp("Tu amigo "+RalsaRex.Constants.cliente.nombre+" quiere compartir su jugada de " + RalsaRex.Utils.JuegoUtils.ObtenerNombreSorteo(jugada.JuegoId, false) + " y sus premios. Puedes aceptar aquí: " + jugada.Link);

            }
            catch (Exception)
            {
                Toast.MakeText(this, "Error al compartir", ToastLength.Long).Show();
            }
        }


        /// <summary>
        /// Uses an ACTION_SEND text intent with no target package, so Android lets the user pick
        /// any app that accepts plain text.
        /// </summary>
        public void CompartirEnApp(string Mensaje)
        {
            try
            {
                String textToShare = Mensaje;

                Intent sendIntent = new Intent();
                sendIntent.SetAction(Android.Content.Intent.ActionSend);
                sendIntent.PutExtra(Android.Content.Intent.ExtraText, textToShare);

                sendIntent.SetType("text/plain");

                StartActivity(sendIntent);
            }
            catch (Exception)
            {
            }
        }


        /// <summary>
        /// The dialog cannot be cancelled, so it blocks the screen until the service answers, and
        /// it is dismissed on both outcomes.
        /// </summary>
        [Export("btn_invitar_amigos")]
        public async void btn_invitar_amigos(View v)
        {
            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Enviando invitaciones...");
            pr.SetCancelable(false);
            pr.Show();

            // Sends the full loaded list, not the search-filtered one; on success the Ok result
            // makes CompartirPrevio reload its data.
            if (await _UserService.CompartirConAmigos(jugada.Id, amigos))
            {
                Toast.MakeText(this, "¡Invitaciones enviadas!",ToastLength.Long).Show();
                pr.Dismiss();
                Intent resultIntent = new Intent();
                SetResult(Result.Ok, resultIntent);
                Finish();
            }
            else
            {
                Toast.MakeText(this, "¡Ups! Ha ocurrido un error", ToastLength.Long).Show();
                pr.Dismiss();
            }

        }


        /// <summary>
        /// Starts the activity from the application context rather than this activity.
        /// </summary>
        public void CompartirEnWhatsApp(string Mensaje, string _Package)
        {

            try
            {
                var sendIntent = new Intent(Intent.ActionSend);
                sendIntent.SetType("text/plain");

                string text = Mensaje;

                sendIntent.PutExtra(Intent.ExtraText, text);
                // Restricting the intent to one package skips the chooser and goes straight to
                // that app.
                sendIntent.SetPackage(_Package);
                sendIntent.SetFlags(ActivityFlags.ClearTop);
                // Android requires NewTask when an activity is started from a non-activity context
                // such as the application context used below.
                sendIntent.SetFlags(ActivityFlags.NewTask);
                Android.App.Application.Context.StartActivity(sendIntent);
            }
            catch (Android.Content.PM.PackageManager.NameNotFoundException)
            {

            }



        }
    }
}
