/*
 * Lets the user enter a phone number, request an SMS code and submit that code to the service for
 * validation. The Play Services SMS Retriever fills in the code automatically. OnCreate binds the
 * fields, creates the service, loads the stored client data and keeps the activity in a static
 * field. The broadcast receiver below uses that field to write into the code box after it pulls
 * the digits from a retrieved SMS. Both buttons treat a non-empty token from the service as
 * success and show an error dialog otherwise. A successful validation marks the cached client as
 * validated once the user confirms.
 */
using System;
using Android.App;
using Android.Content;
using Android.Gms.Auth.Api.Phone;
using Android.Gms.Common.Apis;
using Android.Graphics;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SelviRel.utils;
using RalsaRex;
using RalsaRex.Models;
using RalsaRex.Services;
using Java.Interop;
using Plugin.CurrentActivity;

namespace SelviRel.Activities.Settings
{
    [Activity(Label = "PhoneValidationActivity", Theme = "@style/AppTheme")]
    public class PhoneValidationActivity : BaseActivity
    {
        /// <summary>
        /// The service is static and replaced on every OnCreate.
        /// </summary>
        private static IUsuarioService _service;
        private EditText phoneNumber;
        private EditText validationField;
        /// <summary>
        /// This holds the most recently created activity. SetPinParameter reads it, so a PIN can be
        /// delivered only after OnCreate has run.
        /// </summary>
        private static PhoneValidationActivity _instance;
        

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Create your application here

            SetContentView(Resource.Layout.activity_phone_validation);
            initToolBar();

            phoneNumber = FindViewById<EditText>(Resource.Id.phone_number);
            validationField = FindViewById<EditText>(Resource.Id.validation_field);
    
            _service = new UsuarioService();

            // ClientCheckData is async void and is not awaited, so OnCreate carries on once it
            // reaches its first await, and its dialog may appear later.
            ClientCheckData();
            _instance = this;

           await ClienteUtilsAndroid.actualizarCliente();
        }
        
        
        /// <summary>
        /// Fetches the client and caches it in Constants.cliente, then pre-fills the number. If the
        /// number is already validated, a modal dialog appears whose two buttons both close this
        /// screen, so the number can't be changed here.
        /// </summary>
        private async void ClientCheckData() 
        {
            var existingCliente = await _service.GetClientData();

            if (existingCliente != null)
            {
                Constants.cliente = existingCliente;
                    
                    
                    
                // A null or empty stored phone gives an empty field rather than null.
                phoneNumber.Text = !string.IsNullOrEmpty(Constants.cliente.telefono) ? Constants.cliente.telefono : "";

                if (Constants.cliente.telefono_validado)
                {
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    alert.SetTitle("Atención");
                    alert.SetMessage("Tu móvil ya está validado, si quieres modificarlo ponte en contacto con nosotros.");

                    //Prevent Dialog from Closing when touched outside
                    alert.SetCancelable(false);

                    alert.SetPositiveButton("Contactar con SampleLotto", (senderAlert, args) =>
                    {
                        var uri = Android.Net.Uri.Parse("https://go.crisp.chat/chat/embed/?website_id=YOUR_CRISP_WEBSITE_ID");
                        var intent = new Intent(Intent.ActionView, uri);
                        StartActivity(intent);
                        // The activity is finished after the chat link opens, so going back skips
                        // this screen.
                        this.Finish();
                    });

                    alert.SetNegativeButton("Volver", (senderAlert, args) =>
                    {
                        this.Finish();
                    });

                    Dialog dialog = alert.Create();
                    dialog.Show();
                }
            }
        }
        
        
        [Export("btn_send_sms")]
        public async void btn_send_sms(View v)
        {
            // The retriever is started before the SMS is requested, so the message can reach
            // SmsBroadcastReceiver. Its listeners do nothing, so the start result is not checked.
            var client = SmsRetriever.GetClient(ApplicationContext);
            var task = client.StartSmsRetriever();
            task.AddOnSuccessListener(new SuccessListener());
            task.AddOnFailureListener(new FailureListener());

            ProgressDialog pr = default(ProgressDialog);

            pr = new ProgressDialog(this); // this refers to Activity
            pr.SetMessage("Enviando SMS");
            //Prevent Dialog from Closing when touched outside
            pr.SetCancelable(false);
            pr.Show();

            // The current field text is sent as typed, and a null or empty token counts as
            // failure.
            var token = await _service.SendSMS(phoneNumber.Text);



            pr.Dismiss();
            

            if (!string.IsNullOrEmpty(token))
            {
                Toast.MakeText(this, "Se ha enviado un sms con tu código", ToastLength.Long).Show();
            }
            else
            {
                ShowDialog("Error", "Ha ocurrido un error en el envío del SMS.", "Continuar");

            }
        }

        [Export("btn_validate")]
        public async void btn_validate(View v)
        {
            
            ProgressDialog pr = default(ProgressDialog);

            pr = new ProgressDialog(this); // this refers to Activity
            pr.SetMessage("Procesando petición");
            //Prevent Dialog from Closing when touched outside
            pr.SetCancelable(false);
            pr.Show();

            // Same rule as for sending: any non-empty token means the code was accepted.
            var token = await _service.ValidatePhone(validationField.Text);

            pr.Dismiss();

            if (!string.IsNullOrEmpty(token))
            {
                AlertDialog.Builder alert = new AlertDialog.Builder(this);
                alert.SetTitle("Validación correcta");
                alert.SetMessage("Hemos validado tu móvil correctamente en nuestro sistema.");

                //Prevent Dialog from Closing when touched outside
                alert.SetCancelable(false);

                alert.SetPositiveButton("Continuar", (senderAlert, args) =>
                {
                    // The cached client is updated only when the user taps the button, just before
                    // the screen closes.
                    Constants.cliente.telefono_validado = true;
                    this.Finish();
                });

                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                ShowDialog("Error", "Ha ocurrido un error en la validación del teléfono.", "Continuar");

            }
        }

        private void ShowDialog(string title, string content, string btnText)
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            alert.SetTitle(title);
            alert.SetMessage(content);
            //Prevent Dialog from Closing when touched outside
            alert.SetCancelable(false);

            // The empty handler means the button only closes the dialog.
            alert.SetPositiveButton(btnText, (senderAlert, args) => { });

            Dialog dialog = alert.Create();
            dialog.Show();
        }


        /// <summary>
        /// Called from SmsBroadcastReceiver. It needs _instance to have been set by OnCreate. On
        /// success the PIN taken from the message goes into the field. On failure the field is
        /// cleared.
        /// </summary>
        public static void SetPinParameter(string smsContent, bool isSuccess)
        {
            Android.Util.Log.Error("Test", "Entering method");
            _instance.validationField.Text = isSuccess ? smsContent : "";


        }

        /// <summary>
        /// These no-op listeners exist only to satisfy the task listener calls in btn_send_sms.
        /// </summary>
        class SuccessListener : Java.Lang.Object, Android.Gms.Tasks.IOnSuccessListener
        {
            public void OnSuccess(Java.Lang.Object result)
            {
            }
        }

        class FailureListener : Java.Lang.Object, Android.Gms.Tasks.IOnFailureListener
        {
            public void OnFailure(Java.Lang.Exception e)
            {
            }
        }
    }



    /// <summary>
    /// The manifest entry comes from these attributes. Only senders holding the stated permission
    /// can deliver the retriever broadcast.
    /// </summary>
    [BroadcastReceiver(Enabled = true, Exported = true, Permission = "com.google.android.gms.auth.api.phone.permission.SEND")]
        [IntentFilter(new[] {Android.Gms.Auth.Api.Phone.SmsRetriever.ActionSmsRetrieved})]
        public class SmsBroadcastReceiver : BroadcastReceiver
        {
            private static readonly string OtpMessageBodyKeywordSet = "YOUR_APP_HASH";

            public override void OnReceive(Context context, Intent intent)
            {
                Android.Util.Log.Error("asdas", "Sms retriver code reached");

                if (intent.Action != Android.Gms.Auth.Api.Phone.SmsRetriever.ActionSmsRetrieved)
                {
                    return;
                }

                Bundle extras = intent.Extras;
                if (extras == null)
                {
                    return;
                }

                // A missing status, or one of another type, ends handling quietly.
                var status = extras.Get(Android.Gms.Auth.Api.Phone.SmsRetriever.ExtraStatus) as Android.Gms.Common.Apis.Statuses;
                if (status == null)
                {
                    return;
                }

                // Only Success is handled. Other codes, such as a timeout, leave the code field as
                // it was.
                switch (status.StatusCode)
                {
                    case (int)CommonStatusCodes.Success:
                    {
                        var smsContent = (string)extras.Get(Android.Gms.Auth.Api.Phone.SmsRetriever.ExtraSmsMessage);

                        SendPin(ExtractNumber(smsContent), true);
                        break;

                    }
                }


            }

            static string ExtractNumber(string text)
            {
                if (string.IsNullOrEmpty(text))
                {
                    return "";

                }

                // Returns the first run of digits, or "" when none matches. For example, "Tu
                // código: 4821" gives "4821", but "Paso 1: 4821" gives "1", because earlier digits
                // win.
                return System.Text.RegularExpressions.Regex.Match(text, @"\d+").Value;
            }

            private void SendPin(string smsContent, bool isSuccess)
            {
                // Delivery goes through the static activity reference, so it reaches whichever
                // PhoneValidationActivity was created last.
                PhoneValidationActivity.SetPinParameter(smsContent, isSuccess);
                
            }

        }
}
