/*
 * Shows and edits the signed-in client's profile: personal details, email and password, bank
 * account and shipping address. Data reaches the form only through PrintScreen, which copies the
 * shared Constants.cliente into the views. Each save handler sends its own subset of fields to
 * ModificarDatosPersonales and fills the other positions of the thirteen with empty strings. When
 * the reply is "OK", the handler reloads Constants.cliente from the service and repaints the form.
 * The progress dialog and the alert builder are created once in OnCreate, and every handler reuses
 * them.
 */
using System;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Util;
using Android.Views;
using Android.Widget;
using SelviRel.Activities.Settings;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Services;
using RalsaRex.Utils;
using Java.Interop;
using Newtonsoft.Json;

namespace SelviRel.Activities
{
    [Activity(Label = "MisDatos", Theme = "@style/AppTheme")]
    public class MisDatos : BaseActivity
    {
        /// <summary>
        /// Static, so all instances share it, but OnCreate assigns a new service each time the
        /// activity is created.
        /// </summary>
        static IUsuarioService _service;

        EditText nombre;
        EditText apellido1;
        EditText apellido2;
        EditText dni;
        EditText fecha;
        EditText movil;
        EditText email;
        EditText password;
        EditText numero_cuenta;
        EditText direccion;
        EditText localidad;
        EditText provincia;
        EditText codigo_postal;
        Context context;

        /// <summary>
        /// Not cancelable, so the user cannot dismiss it while a request runs. Each save handler
        /// shows it before the service call and dismisses it before doResult.
        /// </summary>
        ProgressDialog pr;
        /// <summary>
        /// Reused for every message. Callers set the title and message before each Create, so text
        /// from an earlier dialog never carries over.
        /// </summary>
        Android.App.AlertDialog.Builder alert;
        TextView _iniciales;
        TextView _embajador;
        TextView _tickMark;
        TextView _phoneTickMark;
        TextView _btn_delete;
        SwipeRefreshLayout swipeRefresh;

        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.MisDatos);
            // Keeps the keyboard closed when the screen opens, even though the form is full of
            // EditText fields.
            Window.SetSoftInputMode(SoftInput.StateHidden);
            initToolBar();
            _service = new UsuarioService();
            context = this;
            pr = new ProgressDialog(this);
            pr.SetMessage("Procesando petición");
            pr.SetCancelable(false);
            alert = new Android.App.AlertDialog.Builder(this);
            // The empty handler gives the alert a button that only closes it.
            alert.SetPositiveButton("Aceptar", (senderAlert, args) => {
            });

            _iniciales = FindViewById<TextView>(Resource.Id.minion_iniciales);
            _embajador = FindViewById<TextView>(Resource.Id.textCodigo);

            nombre = FindViewById<EditText>(Resource.Id.Nombre);
            apellido1 = FindViewById<EditText>(Resource.Id.Apellido_1);
            apellido2 = FindViewById<EditText>(Resource.Id.Apellido_2);
            dni = FindViewById<EditText>(Resource.Id.Identificacion);
            fecha = FindViewById<EditText>(Resource.Id.FechaNacimiento);
            movil = FindViewById<EditText>(Resource.Id.Telefono);
            _phoneTickMark = FindViewById<TextView>(Resource.Id.phone_tickmark);
            email = FindViewById<EditText>(Resource.Id.Email);
            password = FindViewById<EditText>(Resource.Id.Password);
            _tickMark = FindViewById<TextView>(Resource.Id.tickmark);
            numero_cuenta = FindViewById<EditText>(Resource.Id.Numero_Cuenta);
            direccion = FindViewById<EditText>(Resource.Id.Direccion);
            localidad = FindViewById<EditText>(Resource.Id.Ciudad);
            provincia = FindViewById<EditText>(Resource.Id.Provincia);
            codigo_postal = FindViewById<EditText>(Resource.Id.Codigo_Postal);

            // OnCreate returns to Android at this await, so the service, dialogs and view fields
            // above are assigned before any save button can be tapped.
            await ClienteUtilsAndroid.actualizarCliente();
            // PrintScreen reads Constants.cliente, so it runs only after the refresh call
            // completes.
            PrintScreen();

            // Tapping the field or a change of its focus opens the picker, so the date comes from
            // the picker rather than from typing.
            fecha.Click += DateSelect_OnClick;
            fecha.FocusChange += DateSelect_OnClick;

            swipeRefresh = FindViewById<SwipeRefreshLayout>(Resource.Id.swipeMisDatos);
            // Pull-to-refresh goes through RefreshClientData, which reloads and repaints the form
            // like the startup path.
            swipeRefresh.Refresh += SwipeRefresh_Refresh;
            _btn_delete = FindViewById<TextView>(Resource.Id.btn_delete_account);
            _btn_delete.Click += DeleteAccount;
        }

        private void SwipeRefresh_Refresh(object sender, EventArgs e)
        {
            RefreshClientData();
        }

        /// <summary>
        /// Turns off the swipe spinner only after the form is repainted, so the spinner covers the
        /// whole reload.
        /// </summary>
        private async void RefreshClientData()
        {
            await ClienteUtilsAndroid.actualizarCliente();
            PrintScreen();
            swipeRefresh.Refreshing = false;
        }

        /// <summary>
        /// Shared by Click and FocusChange. The callback writes the chosen date back in the Spanish
        /// display format that PrintScreen also uses.
        /// </summary>
        private void DateSelect_OnClick(object sender, EventArgs eventArgs)
        {
            DatePickerFragment frag = DatePickerFragment.NewInstance(delegate (DateTime time)
            {
                fecha.Text = CalendarioUtils.ObtenerFechaStringEspanya(time);
            });
            frag.Show(FragmentManager, DatePickerFragment.TAG);

        }


        /// <summary>
        /// Export exposes the method to Java under this name, so the layout's onClick attribute
        /// must use exactly this string.
        /// </summary>
        [Export("btn_guardar_datos_personales")]
        async public void btn_guardar_datos_personales(View v)
        {

            pr.Show();
            // Sends personal fields in the first six positions of the thirteen. The access, bank
            // and address positions get empty strings.
            string codigo = await _service.ModificarDatosPersonales(
                                                nombre.Text,
                                                apellido1.Text,
                                                apellido2.Text,
                                                dni.Text,
                                                fecha.Text,
                                                movil.Text,
                                                "", "", "", "", "", "", "");

            // Only the exact code "OK" reloads the client. Any other code skips the reload but
            // still reaches doResult for its message.
            if (codigo == "OK")
            {
                Constants.cliente = await _service.GetClientData();
                PrintScreen();
            }
            // The progress dialog closes before the result alert opens, so the alert is never
            // hidden behind it.
            pr.Dismiss();
            doResult(codigo);

        }

        [Export("btn_guardar_datos_acceso")]
        async public void btn_guardar_datos_acceso(View v)
        {
            pr.Show();
            // Email and password go in positions seven and eight. Every other position is empty.
            string codigo = await _service.ModificarDatosPersonales("", "", "", "", "", "",
                                                 email.Text, password.Text, "", "", "", "", "");
            if (codigo == "OK")
            {
                Constants.cliente = await _service.GetClientData();
                PrintScreen();

                //Modificar el login automático cuando se cambia el email o la contraseña
                RalsaRex.Models.Usuario u = UserCredentials.GetUserLogin(this);
                // Only non-empty fields overwrite the stored login. With a new email but a blank
                // password box, the saved password stays as it was.
                if (password.Text != "")
                {
                    u.password = password.Text;
                }
                if (email.Text != "")
                {
                    u.email = email.Text;
                }
                // Writes the updated login back, so later automatic sign-ins use the new
                // credentials.
                UserCredentials.SaveUserLogin(u, this);
            }

            pr.Dismiss();
            doResult(codigo);


        }

        [Export("btn_validate_phone")]
        public void btn_validate_phone(View v)
        {
            // Starts validation without waiting for a result. The phone tick mark changes only
            // when PrintScreen runs again after a refresh.
            Intent i = new Intent(this, typeof(PhoneValidationActivity));
            StartActivity(i);
        }

        [Export("btn_guardar_datos_cuenta_bancaria")]
        async public void btn_guardar_datos_cuenta_bancaria(View v)
        {

            pr.Show();
            // The bank account number is position nine. Every other position is empty.
            string codigo = await _service.ModificarDatosPersonales("", "", "", "", "", "", "", "", numero_cuenta.Text, "", "", "", "");

            if (codigo == "OK")
            {
                Constants.cliente = await _service.GetClientData();
                PrintScreen();
            }

            pr.Dismiss();
            doResult(codigo);

        }

        [Export("btn_guardar_datos_envios")]
        async public void btn_guardar_datos_envios(View v)
        {

            pr.Show();
            // Address, city, province and postcode fill positions ten to thirteen.
            string codigo = await _service.ModificarDatosPersonales("", "", "", "", "", "", "", "", "", direccion.Text, localidad.Text, provincia.Text, codigo_postal.Text);

            if (codigo == "OK")
            {
                Constants.cliente = await _service.GetClientData();
                PrintScreen();
            }

            pr.Dismiss();
            doResult(codigo);

        }


        [Export("btn_guardar_mis_datos")]
        async public void btn_guardar_mis_datos(View v)
        {
            pr.Show();
            // Sends all thirteen fields in one call. On success it also updates the stored login,
            // like the access-data handler.
            string codigo = await _service.ModificarDatosPersonales(nombre.Text, apellido1.Text, apellido2.Text, dni.Text, fecha.Text, movil.Text,
                                                 email.Text, password.Text, numero_cuenta.Text, direccion.Text, localidad.Text, provincia.Text,
                                                 codigo_postal.Text);

            if (codigo == "OK")
            {
                Constants.cliente = await _service.GetClientData();
                PrintScreen();
                //Modificar el login automático cuando se cambia el email o la contraseña
                RalsaRex.Models.Usuario u = UserCredentials.GetUserLogin(this);
                if (password.Text != "")
                {
                    u.password = password.Text;
                }
                if (email.Text != "")
                {
                    u.email = email.Text;
                }
                UserCredentials.SaveUserLogin(u, this);
            }

            pr.Dismiss();
            doResult(codigo);
        }

        [Export("btn_verificar_email")]
        async public void btn_verificar_email(View v)
        {
            bool b = false;
            // Checks the cached Constants.cliente value. After the user confirms by email, this
            // flag changes only once the client data is reloaded.
            if (Constants.cliente.email_validado != 1)
            {
                // This local dialog hides the shared field pr, so this request uses its own
                // progress dialog.
                ProgressDialog pr = new ProgressDialog(this);
                pr.SetMessage("Procesando petición");
                pr.SetCancelable(false);
                pr.Show();
                b = await _service.Validacion();
                pr.Dismiss();
                if (b)
                {
                    alert.SetTitle("Email enviado");
                    alert.SetMessage("Te hemos enviado un email para que confirmes tu cuenta :)");
                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
                else
                {
                    Toast.MakeText(this, "Error al validar el email.", ToastLength.Short).Show();
                }
            }
            else
            {
                Toast.MakeText(this, "Email ya validado", ToastLength.Short).Show();
            }

        }

        [Export("button_open_terminos")]
        public void button_open_terminos(View v)
        {
            var intent = new Intent(this, typeof(WebViewGenerica));
            intent.PutExtra("url", Constants.TERMINOS_URL);
            intent.PutExtra("titulo", "Términos y condiciones");
            StartActivity(intent);
        }

        [Export("btn_invitar")]
        public void btn_invitar(View v)
        {
            Intent i = new Intent(this, typeof(CodigoEmbajadorActivity));
            StartActivity(i);
        }

        /// <summary>
        /// Copies every profile field from Constants.cliente into the form. The password box is
        /// never filled, so it keeps whatever the user typed.
        /// </summary>
        public void PrintScreen()
        {
            _iniciales.Text = InicialesNombre();
            _embajador.Text = Constants.cliente.embajador;
            nombre.Text = Constants.cliente.nombre;
            apellido1.Text = Constants.cliente.apellido_1;
            apellido2.Text = Constants.cliente.apellido_2;
            dni.Text = Constants.cliente.identificacion;
            // The raw stored date is written first. If a date exists, the step below replaces it
            // with the Spanish display format.
            fecha.Text = Constants.cliente.fecha_nacimiento;
            movil.Text = Constants.cliente.telefono;

            email.Text = Constants.cliente.email;
            numero_cuenta.Text = Constants.cliente.numero_cuenta_bancaria;

            direccion.Text = Constants.cliente.direccion;
            localidad.Text = Constants.cliente.ciudad;
            provincia.Text = Constants.cliente.provincia;
            codigo_postal.Text = Constants.cliente.codigo_postal;

            // The stored date is parsed to a DateTime and then formatted for display, so the field
            // matches what the date picker writes.
            if (Constants.cliente.fecha_nacimiento != null)
            {
                DateTime d = CalendarioUtils.ObtenerFechaDatetime(Constants.cliente.fecha_nacimiento);
                fecha.Text = CalendarioUtils.ObtenerFechaStringEspanya(d);
            }

            // email_validado is an int and only 1 counts as validated. telefono_validado is a
            // bool.
            _tickMark.Visibility = Constants.cliente.email_validado == 1 ? ViewStates.Visible : ViewStates.Gone;
            _phoneTickMark.Visibility = Constants.cliente.telefono_validado ? ViewStates.Visible : ViewStates.Gone;
        }


        public void doResult(string codigo)
        {
            // The helper returns a pair for the code: element 0 becomes the alert title and
            // element 1 its message.
            string[] s = CalnoNex.Utils.StatusCodeUtils.MisDatosStatusCode(codigo);

            alert.SetTitle(s[0]);
            alert.SetMessage(s[1]);
            Dialog dialog = alert.Create();
            dialog.Show();

        }

        /// <summary>
        /// Builds initials from the first character of nombre and apellido_1, skipping either one
        /// if it is null or empty. For example, "Ana" and "López" give "AL", only "Ana" gives "A",
        /// and neither gives "".
        /// </summary>
        private string InicialesNombre()
        {
            string s = "";
            if (Constants.cliente.nombre != null && Constants.cliente.nombre != "")
                s += Constants.cliente.nombre[0];
            if (Constants.cliente.apellido_1 != null && Constants.cliente.apellido_1 != "")
                s += Constants.cliente.apellido_1[0];
            return s;
        }

        /// <summary>
        /// A dialog fragment that hosts the platform date picker. It reports the chosen date
        /// through the callback passed to NewInstance.
        /// </summary>
        public class DatePickerFragment : DialogFragment, DatePickerDialog.IOnDateSetListener
        {
            // TAG can be any string of your choice.
            public static readonly string TAG = "X:" + typeof(DatePickerFragment).Name.ToUpper();

            // Initialize this value to prevent NullReferenceExceptions.
            Action<DateTime> _dateSelectedHandler = delegate { };

            /// <summary>
            /// The callback lives only in this instance field. A fragment rebuilt through its
            /// default constructor keeps the no-op delegate, so a date set there goes nowhere.
            /// </summary>
            public static DatePickerFragment NewInstance(Action<DateTime> onDateSelected)
            {
                DatePickerFragment frag = new DatePickerFragment();
                frag._dateSelectedHandler = onDateSelected;
                return frag;
            }

            /// <summary>
            /// The picker opens on the stored birth date, or on today minus 18 years when none is
            /// stored.
            /// </summary>
            public override Dialog OnCreateDialog(Bundle savedInstanceState)
            {
                DateTime d = DateTime.Now;
                if (Constants.cliente.fecha_nacimiento != null)
                {
                    d = CalendarioUtils.ObtenerFechaDatetime(Constants.cliente.fecha_nacimiento);
                }
                else
                {
                    d = d.AddYears(-18); //Para poner la fecha en caso de no tenerla de antes quitamos 18 a la fecha actual para que aparezca por defecto
                }
                // DatePickerDialog months run from 0, so a March date (Month 3) is passed as 2.
                var picker = new DatePickerDialog(Activity, this, d.Year, d.Month - 1, d.Day);
                return picker;
            }

            public void OnDateSet(DatePicker view, int year, int monthOfYear, int dayOfMonth)
            {
                // Note: monthOfYear is a value between 0 and 11, not 1 and 12!
                DateTime selectedDate = new DateTime(year, monthOfYear + 1, dayOfMonth);
                Log.Debug(TAG, selectedDate.ToLongDateString());
                _dateSelectedHandler(selectedDate);
            }
        }

        /// <summary>
        /// Asks for confirmation before deleting. The reply is keyed by status code: key 200 means
        /// success, any other key's value is shown as the reason, and null gives a generic error.
        /// </summary>
        private void DeleteAccount(object sender, EventArgs e)
        {
            var builder = new Android.Support.V7.App.AlertDialog.Builder(this);
            builder.SetTitle("Borrar cuenta");
            builder.SetMessage("¿Seguro que deseas borrar la cuenta de Fenranex?");
            builder.SetPositiveButton("Sí", async (senderAlert, args) => {

                ProgressDialog pr = new ProgressDialog(this);
                pr.SetMessage("Borrando cuenta...");
                pr.SetCancelable(false);
                pr.Show();

                var r = await _service.DeleteAccount();

                pr.Dismiss();

                if (r != null)
                {
                    // On success it clears stored credentials and the in-memory user, then starts
                    // Home. ClearTask with NewTask empties the back stack, so Back cannot return
                    // to this profile.
                    if (r.ContainsKey(200))
                    {
                        System.GC.Collect();
                        SelviRel.utils.UserCredentials.remove(this);
                        RalsaRex.Constants.user = null;
                        Intent inIt = new Intent(this, typeof(Home));
                        inIt.SetFlags(ActivityFlags.ReorderToFront | ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        StartActivity(inIt);
                        Finish();
                    }
                    else
                    {
                        alert.SetTitle("Error");
                        // The first value of the reply is shown after the fixed prefix as the
                        // server's explanation.
                        alert.SetMessage("Tu cuenta no se puede eliminar porque:\n\n" + r.Values.First());
                        Dialog dialogAlert = alert.Create();
                        dialogAlert.Show();
                    }
                }
                else
                {
                    alert.SetTitle("Error");
                    alert.SetMessage("Se ha producido un error borrando tu cuenta. Prueba de nuevo más tarde.");
                    Dialog dialogAlert = alert.Create();
                    dialogAlert.Show();
                }

            });
            // The negative button only closes the confirmation, and nothing is sent.
            builder.SetNegativeButton("No", (senderAlert, args) => {
            });

            Dialog dialog = builder.Create();
            dialog.Show();
        }
    }
}
