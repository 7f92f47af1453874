/*
 * Shows the details of one shared ticket and the people invited to it, and lets the owner change
 * the public switch, invite more friends, or expel or re-invite a participant. OnCreate
 * deserializes the ticket from the intent, then LoadData refetches it and its invitations from the
 * user service before the header fields are filled, so they show the server copy. The friend
 * picker is started for a result; when it returns Ok, LoadData runs again with post set.
 * Invitations live in invitaciones, and after each change they are copied into a sorted list
 * behind a new adapter.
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
using static Android.Widget.AdapterView;
using RalsaRex.Services;
using RalsaRex.Utils;
using System.Collections.Generic;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Android.Content.Res;
using System.Threading.Tasks;
using System.Linq;
using Java.Interop;

namespace SelviRel.Activities
{
    [Activity(Label = "CompartirPrevio",Theme = "@style/AppTheme")]
    public class CompartirPrevio : BaseActivity
    {

        /// <summary>
        /// Static fields shared by every instance and reassigned on each OnCreate.
        /// </summary>
        static IUsuarioService _UserService;
        static IJuegosService _GameService;
        private Boletos jugada;
        List<Compartir> invitaciones;

        public ListView listView;
        TextView combinacion;
        TextView titulo;
        TextView fecha;
        TextView mensaje;
        TextView participantes;
        ImageView imagenJuego;
        Switch publica;
        LinearLayout compartirLayout;
        AmigosInvitacionesAdapter amigosAdapter;
        List<Compartir> listadoAmigos;
        /// <summary>
        /// Passed as the paging offset to ObtenerInvitaciones; no code in this class changes it
        /// from 0.
        /// </summary>
        int offset;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_detalles);
            initToolBar();

            offset = 0;
            compartirLayout = FindViewById<LinearLayout>(Resource.Id.compartirLayout);
            compartirLayout.Visibility = ViewStates.Invisible;
            // The net effect of the two assignments is that the share section is visible.
            compartirLayout.Visibility = ViewStates.Visible;

            _UserService = new UsuarioService();
            _GameService = new JuegosService();

            combinacion = FindViewById<TextView>(Resource.Id.combinacion);
            fecha = FindViewById<TextView>(Resource.Id.fecha);
            titulo = FindViewById<TextView>(Resource.Id.tituloPremio);
            imagenJuego = FindViewById<ImageView>(Resource.Id.imagenJuego);
            mensaje = FindViewById<TextView>(Resource.Id.textView4);
            publica = FindViewById<Switch>(Resource.Id.sw_private);
            participantes = FindViewById<TextView>(Resource.Id.participantes);
            listView = FindViewById<ListView>(Resource.Id.listView);

            // A missing extra yields the "Error" sentinel and leaves jugada null; LoadData then
            // dereferences it at once.
            var data = Intent.GetStringExtra("jugada") ?? "Error";


            _UserService = new UsuarioService();




            if (data != "Error")
            {
                jugada = JSON.DeserializeBoletoJSON(data);
            }

            // Awaited before the header is filled so the text comes from the refetched ticket
            // rather than the one in the intent.
            await LoadData(false);



            combinacion.Text = jugada.CombinacionGanadora;
            titulo.Text = jugada.TituloPrecio;
            fecha.Text = jugada.Fecha;


            // Picks the game logo; any game without its own case, including an unrecognised id,
            // falls back to the Melate logo.
            switch (jugada.JuegoId)
            {
                case idJuego.MelateEstandar:
                    imagenJuego.SetImageResource(Resource.Mipmap.melate_logo);
                    break;
                case idJuego.VictoriaEstandar:
                    imagenJuego.SetImageResource(Resource.Mipmap.victoria_estandar);
                    break;
                case idJuego.Quina:
                    imagenJuego.SetImageResource(Resource.Mipmap.quina_logo);
                    break;
                case idJuego.TripleAnimalito:
                    imagenJuego.SetImageResource(Resource.Mipmap.triple_animalito_logo);
                    break;
                case idJuego.Pale:
                    imagenJuego.SetImageResource(Resource.Mipmap.pale_logo);
                    break;

                default:
                    imagenJuego.SetImageResource(Resource.Mipmap.melate_logo);
                    break;

            }

            // Subscribed only after the first LoadData, so setting Checked there does not fire it;
            // a later LoadData that changes Checked does fire it and triggers one more fetch.
            publica.CheckedChange += async delegate
            {
                // Refetches the ticket with the new switch value as the second argument and
                // replaces jugada with the result.
                jugada = await _UserService.ObtenerBoletoPorID(jugada.Id.ToString(), publica.Checked, true);
            };





        }


        [Export("open_anyadir_amigo")]
        public void open_anyadir_amigo(View v)
        {
            Intent intent = new Intent(this, typeof(CompartirAmigos));
            // The picker receives the current, possibly refetched, ticket, and request code 0 is
            // the only one this activity starts.
            intent.PutExtra("jugada", JSON.SerializeJSON(jugada));
            StartActivityForResult(intent, 0);
        }

        /// <summary>
        /// Refetches the ticket and its invitations, then refreshes the counters, the public switch
        /// and the list. Called from OnCreate with post false and from OnActivityResult with post
        /// true.
        /// </summary>
        public async Task LoadData(bool post)
        {

            ProgressDialog pr = new ProgressDialog(this);
            pr.SetMessage("Cargando jugada...");
            pr.SetCancelable(false);
            pr.Show();


            // A null Compartida and a post reload send the same request; only a plain reload of an
            // already shared ticket passes false as the third argument.
            if (jugada.Compartida == null)
            {
                jugada = await _UserService.ObtenerBoletoPorID(jugada.Id.ToString(), true, true);

            }
            else if (post)
            {
                jugada = await _UserService.ObtenerBoletoPorID(jugada.Id.ToString(), true, true);
            }
            else
            {
                jugada = await _UserService.ObtenerBoletoPorID(jugada.Id.ToString(), true, false);
            }


            // The limit of 10000 with offset 0 fetches the invitations in one page.
            invitaciones = await _UserService.ObtenerInvitaciones(jugada.Id, 10000, offset);
            participantes.Text = "PARTICIPANTES: " + jugada.CountInvitacionesAceptadas;

            if (jugada.NumApuestas > 1)
            {
                mensaje.Text = "Tiene más apuestas";
            }

            // Publica is compared with 1, so any other value, including 0, leaves the switch off.
            if (jugada.Publica == 1)
            {
                publica.Checked = true;
            }
            else
            {
                publica.Checked = false;
            }


            // A descending sort on Aceptada puts the highest values first; LINQ's sort is stable,
            // so ties keep the server's order.
            listadoAmigos = new List<Compartir>(invitaciones.OrderByDescending(i => i.Aceptada));


            amigosAdapter = new AmigosInvitacionesAdapter(this, listadoAmigos, jugada.CountInvitacionesAceptadas);

            listView.Adapter = amigosAdapter;

            // LoadData can run more than once, and removing before adding keeps a single click
            // handler on the list.
            listView.ItemClick -= ListView_ItemClick;
            listView.ItemClick += ListView_ItemClick;


            pr.Dismiss();

        }

        /// <summary>
        /// The request code is not checked; an Ok result from the friend picker means invitations
        /// were sent, so the data is reloaded with post true.
        /// </summary>
        protected async override void OnActivityResult(int requestCode, Android.App.Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            if (resultCode == Result.Ok)
            {
                await LoadData(true);
            }


        }

        private void ListView_ItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {

            // A row whose invitee is the signed-in client opens no dialog, so the user cannot
            // expel or re-invite themselves.
            if (amigosAdapter[e.Position].InvitadoId.ToString() != RalsaRex.Constants.user.cliente_id)
            {
                    
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
 
                builder.SetTitle(amigosAdapter[e.Position].NombreInvitado);
                // The buttons read amigosAdapter and e.Position when pressed, not when the dialog
                // was built.
                builder.SetNegativeButton("Expulsar", async (senderAlert, args) =>
                {
                    if (await _UserService.EliminarInvitacionJugada(amigosAdapter[e.Position].Id))
                    {
                        Toast.MakeText(this, "Invitación eliminada correctamente", ToastLength.Short).Show();
                        // listadoAmigos holds the same objects as invitaciones, so the adapter's
                        // item removes the matching entry; the list is then re-sorted behind a new
                        // adapter.
                        invitaciones.Remove(amigosAdapter[e.Position]);

                        listadoAmigos = new List<Compartir>(invitaciones.OrderByDescending(i => i.Aceptada));
                        amigosAdapter = new AmigosInvitacionesAdapter(this, listadoAmigos, jugada.CountInvitacionesAceptadas);
                        listView.Adapter = amigosAdapter;
                        
                    }
                    else
                    {
                        Toast.MakeText(this, "No se ha podido eliminar la invitación", ToastLength.Short).Show();
                    }
                });

                    builder.SetPositiveButton("Reenviar invitación", async (senderAlert, args) =>
                    {
                        // Re-invites one friend by id without reloading the list.
                        if (await _UserService.CompartirConAmigoPorID(jugada.Id, amigosAdapter[e.Position].InvitadoId))
                        {
                            Toast.MakeText(this, "Invitación reenviada correctamente", ToastLength.Short).Show();
                        }
                        else
                        {
                            Toast.MakeText(this, "No se ha podido reenviar la invitación", ToastLength.Short).Show();
                        }
                    });
                
                Dialog dialog = builder.Create();           
                dialog.Show();
            }
        }
    }
}
