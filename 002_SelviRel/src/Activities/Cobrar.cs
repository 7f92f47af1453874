/*
 * Runs the screen where the user withdraws prize balance to a bank account. OnCreate builds a
 * reusable progress dialog and a bank-account error alert, reloads the shared client in
 * RalsaRex.Constants.cliente if it is missing, and fills in the prize balance and the stored
 * account number. The plus and minus buttons rewrite the amount label through SaldoUtils, and that
 * label is the only place the chosen amount is kept. The collect button checks three conditions in
 * order and then calls CobrarPremio. On success it returns Result.Ok to the caller, closes, and
 * asks MainActivity to refresh its displayed amount.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RalsaRex.Services;
using RalsaRex;
using SelviRel.utils;
using Android.Text;
using Java.Interop;

namespace SelviRel.Activities
{
	[Activity(Label = "Cobrar", Theme = "@style/AppTheme")]
	public class Cobrar : BaseActivity
	{
		/// <summary>
		/// Static, so every instance shares this field, and each OnCreate replaces it with a new
		/// UsuarioService.
		/// </summary>
		private static IUsuarioService _usuarioService;
		private TextView _cantidadTextView;
		private TextView _miSaldo;
		private EditText _bankAccount;
		/// <summary>
		/// Both dialogs are built once in OnCreate and reused on every button press.
		/// </summary>
		private ProgressDialog _pr;
		private AlertDialog.Builder _alert;
		protected override async void OnCreate (Bundle savedInstanceState)
		{
			base.OnCreate (savedInstanceState);
			SetContentView (Resource.Layout.cobrarlayout);
            this.Window.SetSoftInputMode(SoftInput.StateHidden);
            initToolBar ();
            GASConnect.GetGASInstance().Track_App_Page("CobrarActivity");

            _usuarioService = new UsuarioService ();

			_pr = new Android.App.ProgressDialog (this);
			_pr.SetMessage ("Procesando petición");
			_pr.SetCancelable (false);

			_alert = new Android.App.AlertDialog.Builder (this);
			_alert.SetTitle ("Aviso");
			_alert.SetMessage (CalnoNex.Strings.SaldoStrings.IBAN_ERROR);
			// The handler has no work to do; tapping the positive button closes the dialog on its
			// own.
			_alert.SetPositiveButton ("Aceptar", (senderAlert, args) => { return; });

			_miSaldo = FindViewById<TextView> (Resource.Id.miSaldoCobrar);
			_cantidadTextView = FindViewById<TextView> (Resource.Id.saldoCobrar);
			_bankAccount = FindViewById<EditText> (Resource.Id.et_cuentaBancaria);

            // OnCreate waits for this refresh before the lines below read the client's balance and
            // account.
            if (RalsaRex.Constants.cliente == null)
            {
                await ClienteUtilsAndroid.actualizarCliente();
            }

            // For example, a saldo_premios of 25 shows "25€", and a missing saldoAvanzado shows
            // "0€".
            _miSaldo.Text = RalsaRex.Constants.cliente.saldoAvanzado != null ? RalsaRex.Constants.cliente.saldoAvanzado.saldo_premios.ToString() + "€" : "0€";
			// A null account leaves the field empty, so ValidateBankAccount runs on whatever the
			// user types.
			_bankAccount.Text = RalsaRex.Constants.cliente.numero_cuenta_bancaria != null ? RalsaRex.Constants.cliente.numero_cuenta_bancaria.ToUpper() : "";
		}

		[Export ("btn_cobrar_premios")]
		public async void btn_cobrar_premios (View v)
		{
			// Checks run in this order: amount eligibility, account format, then DNI. Each failure
			// shows its own message, and the request goes out only after all three pass.
			if (CalnoNex.Utils.UsuarioUtils.PuedeCobrar ()) {
				if (CalnoNex.Utils.UsuarioUtils.ValidateBankAccount (_bankAccount.Text)) {
					if (!CalnoNex.Utils.UsuarioUtils.TieneDNI ()) {
						Toast.MakeText (this, CalnoNex.Strings.SaldoStrings.DNI_ERROR, ToastLength.Long).Show ();
						return;
					}
					_pr.Show ();
					// The amount comes from the label text with the euro sign removed, for example
					// "50€" becomes 50.
					int importe = int.Parse (_cantidadTextView.Text.Replace ("€", ""));
					bool cobrado = await _usuarioService.CobrarPremio (importe, _bankAccount.Text);
					_pr.Dismiss ();
                    if (cobrado)
                    {
                        Intent intent = new Intent();

                        Bundle bundle = new Bundle();
                        bundle.PutString("actividad", "Cobrar");

                        intent.PutExtras(bundle);
                        // The "actividad" extra names this screen to the activity that started it
                        // for a result.
                        SetResult(Result.Ok, intent);

                        Finish();
						MainActivity.mainActivityInstance.UpdateAmountPocket();
                    }
                    else
                    {
               			Toast.MakeText (this, "¡Error! Vuelve a intentarlo más tarde", ToastLength.Short).Show ();
					}
				} else {
					AlertDialog alerta = _alert.Create ();
					alerta.Show ();
				}
			} else {
				Toast.MakeText (this, CalnoNex.Strings.SaldoStrings.MIN_IMPORTE, ToastLength.Long).Show ();
			}
		}

		[Export ("aumentar_saldo_cobrar")]
		public void aumentar_saldo_ingreso(View v) {
			// SumarCobrar takes the current label text and returns the new text, so the label
			// alone holds the amount that btn_cobrar_premios later parses.
			_cantidadTextView.Text = CalnoNex.Utils.SaldoUtils.SumarCobrar (_cantidadTextView.Text);
		}

		[Export ("disminuir_saldo_cobrar")]
		public void disminuir_saldo_ingreso (View v) {
			_cantidadTextView.Text = CalnoNex.Utils.SaldoUtils.RestarCobrar (_cantidadTextView.Text);
		}
	}
}
