/*
 * Lets a company user enter a PIN and, if the PIN matches a company, opens the purchase screen for
 * that company. The button handler first checks the app version and the PIN field, then calls
 * comprobarEmpresa. comprobarEmpresa shows a blocking spinner, awaits the company lookup for the
 * typed PIN, and either starts ActivityComprarEmpresa with the company's data as extras or shows
 * an error dialog. The service and the result are kept in fields that are replaced on every check.
 */
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using Android.Content;
using Android.Net.Http;
using Android.Text;
using SelviRel.Activities.Settings;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using Android.App;
using SelviRel.utils;
using RalsaRex.Enums;

namespace SelviRel.Fragments
{
    public class FragmentPinEmpresa : Android.Support.V4.App.Fragment
    {
        private const string ARG_SECTION_NUMBER = "section_number";
        private Button entrar;
        private EditText pin;
        private IEmpresaService empresaService;
        private Empresa empresa;

        public static FragmentPinEmpresa newInstance(int sectionNumber)
        {
            FragmentPinEmpresa fragment = new FragmentPinEmpresa();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            return fragment;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View rootView = inflater.Inflate(Resource.Layout.fragment_pin_empresa, container, false);

            entrar = rootView.FindViewById<Button>(Resource.Id.buttonEntrar);
            pin = rootView.FindViewById<EditText>(Resource.Id.editTextPin);

            entrar.Click += delegate
            {
                // In the Lite build the purchase is never attempted. Instead a prompt to download
                // the full app is shown.
                if(Constants.VersionApp == TipoVersion.Lite)
                {
                    LiteVersion.MostrarDescargaLite(Activity, "Para poder comprar lotería para empresas");
                    return;
                }

                // An empty PIN is ignored without any message, so pressing the button does
                // nothing.
                if(pin.Text != "")
                {
                    comprobarEmpresa();
                    
                }
            };

            return rootView;
        }

        /// <summary>
        /// This is async void, so the click handler does not wait for it. The non-cancelable
        /// spinner keeps the user from pressing the button again while the lookup runs.
        /// </summary>
        public async void comprobarEmpresa()
        {
            empresaService = new EmpresaService();
            empresa = new Empresa();

            ProgressDialog progress = new ProgressDialog(Activity);
            progress.Indeterminate = true;
            progress.SetProgressStyle(ProgressDialogStyle.Spinner);
            progress.SetMessage("Cargando empresa...");
            progress.SetCancelable(false); // prevent close of dialog when back is pressed or clicked outside of dialog
            progress.Show();

            empresa = await empresaService.DameEmpresa(pin.Text);

            // An id of -1 from DameEmpresa is treated as "no company for this PIN" and leads to
            // the error dialog below.
            if (empresa.id != -1)
            {
                Intent i = new Intent(Activity, typeof(ActivityComprarEmpresa));
                Bundle b = new Bundle();              

                i.PutExtra("titulo", empresa.titulo);
                // Only the first file of the company is passed on. With no files, empty strings
                // are sent, so the extras always exist for the receiving activity.
                if(empresa.ficheros.Count > 0)
                {
                    i.PutExtra("imagen", empresa.ficheros[0].nombre);
                    i.PutExtra("path", empresa.ficheros[0].path);
                }
                else
                {
                    //Si no hay ficheros le pasamos vacio
                    i.PutExtra("imagen", "");
                    i.PutExtra("path", "");
                }
                // The two doubles go into a separate Bundle that PutExtras merges into the intent,
                // next to the string extras.
                b.PutDouble("precio", empresa.precio_decimo);
                b.PutDouble("donacion", empresa.donacion);

                i.PutExtras(b);

                // The quantity comes from the first entry in numeros. A null or empty list gives
                // "0". For example, a first entry with cantidad 10 is sent as the string "10".
                string cantidad = (empresa.numeros != null && empresa.numeros.Count > 0) ? (empresa.numeros[0].cantidad.ToString()) : "0";
                i.PutExtra("cantidad", cantidad);
                i.PutExtra("pin", pin.Text);
                i.PutExtra("recaudacion", empresa.info_donacion_app);
                i.PutExtra("mas_info", empresa.contenido_app);

                // Request code 2 marks the result from the purchase screen. This fragment does not
                // override OnActivityResult.
                StartActivityForResult(i, 2);
               
            }else
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(Activity);
                alert.SetTitle("Ups!");
                alert.SetMessage("El pin introducido es erroneo, vuelve a intentarlo");
                alert.SetPositiveButton("Aceptar", (senderAlert, args) =>
                {
                });

                Dialog dialog = alert.Create();
                dialog.Show();
               
            }

            // The spinner is dismissed after both branches, once the lookup has returned.
            progress.Dismiss(); // to close the dialog
        }
    }
}
