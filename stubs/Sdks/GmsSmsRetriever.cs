// Stands in for Google Play services' SMS Retriever API (Android.Gms.Auth.Api.Phone). Starting the retriever opens
// a listening window; the device delivers an SMS with SmsRetriever.DeliverSms, which broadcasts it the way Play
// services does: action ActionSmsRetrieved, a Success status and the message text in the extras.
using Android.Content;
using Android.Gms.Common.Apis;

namespace Android.Gms.Auth.Api.Phone
{
    public static class SmsRetriever
    {
        public const string ActionSmsRetrieved = "com.google.android.gms.auth.api.phone.SMS_RETRIEVED";
        public const string ExtraStatus = "com.google.android.gms.auth.api.phone.EXTRA_STATUS";
        public const string ExtraSmsMessage = "com.google.android.gms.auth.api.phone.EXTRA_SMS_MESSAGE";

        /// <summary>The context of the retriever that is waiting for a message, or null.</summary>
        internal static Context Listening;

        public static SmsRetrieverClient GetClient(Context context)
        {
            return new SmsRetrieverClient(context);
        }

        /// <summary>Device hook: an SMS with this text arrives. If a retriever is waiting, the message is broadcast to
        /// the app's receivers and the window closes (one message per start). Returns whether it was delivered.</summary>
        public static bool DeliverSms(string message)
        {
            Context context = Listening;
            if (context == null) return false;
            Listening = null;
            Intent intent = new Intent(ActionSmsRetrieved);
            intent.PutExtra(ExtraStatus, new Statuses((int)CommonStatusCodes.Success));
            intent.PutExtra(ExtraSmsMessage, message);
            context.SendBroadcast(intent);
            return true;
        }
    }

    public class SmsRetrieverClient : Java.Lang.Object
    {
        readonly Context context;

        internal SmsRetrieverClient(Context context) { this.context = context; }

        /// <summary>Starts waiting for one SMS; the returned task has succeeded.</summary>
        public Android.Gms.Tasks.Task StartSmsRetriever()
        {
            SmsRetriever.Listening = context;
            return new Android.Gms.Tasks.Task(null, null);
        }
    }
}
