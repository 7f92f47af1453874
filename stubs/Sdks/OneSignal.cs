// Stands in for the OneSignal push SDK (Com.OneSignal, Com.OneSignal.Abstractions). StartInit...EndInit records
// the app's handlers; IdsAvailable answers with this install's player id. The device opens a notification with
// OneSignal.DeliverNotificationOpened and clicks an in-app message with OneSignal.DeliverInAppMessageClicked.
using System.Collections.Generic;
using System.Text.Json;
using System.Threading;
using Com.OneSignal.Abstractions;

namespace Com.OneSignal
{
    public static class OneSignal
    {
        public static IOneSignal Current { get; } = new OneSignalImpl();

        /// <summary>The player id this install registers with, and the push token that goes with it.</summary>
        public static string PlayerId = "3f1c2a9e-0d4b-4c7a-9e21-5b8f6a0c1d42";
        public static string PushToken = "push-token-test";

        /// <summary>Device hook: the user taps a notification whose additional data is this JSON object. Returns false when
        /// the app has set no open handler.</summary>
        public static bool DeliverNotificationOpened(string additionalDataJson)
        {
            NotificationOpened handler = ((OneSignalImpl)Current).Opened;
            if (handler == null) return false;
            Dictionary<string, object> data = new Dictionary<string, object>();
            using (JsonDocument doc = JsonDocument.Parse(additionalDataJson))
            {
                foreach (JsonProperty p in doc.RootElement.EnumerateObject())
                    data[p.Name] = Plain(p.Value);
            }
            OSNotificationOpenedResult result = new OSNotificationOpenedResult
            {
                notification = new OSNotification { payload = new OSNotificationPayload { additionalData = data, body = "" } },
                action = new OSNotificationAction()
            };
            handler(result);
            return true;
        }

        /// <summary>Device hook: the user taps the button named clickName in an in-app message. Returns false when the app
        /// has set no in-app click handler.</summary>
        public static bool DeliverInAppMessageClicked(string clickName)
        {
            InAppMessageClicked handler = ((OneSignalImpl)Current).InAppClicked;
            if (handler == null) return false;
            handler(new OSInAppMessageAction { clickName = clickName });
            return true;
        }

        static object Plain(JsonElement value)
        {
            switch (value.ValueKind)
            {
                case JsonValueKind.String: return value.GetString();
                case JsonValueKind.Number: return value.TryGetInt64(out long l) ? l : (object)value.GetDouble();
                case JsonValueKind.True: return true;
                case JsonValueKind.False: return false;
                case JsonValueKind.Null: return null;
                default: return value.GetRawText();
            }
        }
    }

    class OneSignalImpl : IOneSignal
    {
        internal NotificationOpened Opened;
        internal InAppMessageClicked InAppClicked;

        public Builder StartInit(string appID) { return new Builder(this); }

        /// <summary>The ids arrive later, as from the SDK's registration, on the caller's thread.</summary>
        public void IdsAvailable(IdsAvailableCallback callback)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            if (context != null) context.Post(_ => callback(OneSignal.PlayerId, OneSignal.PushToken), null);
            else callback(OneSignal.PlayerId, OneSignal.PushToken);
        }
    }
}

namespace Com.OneSignal.Abstractions
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);
    public delegate void InAppMessageClicked(OSInAppMessageAction action);
    public delegate void IdsAvailableCallback(string playerID, string pushToken);

    public interface IOneSignal
    {
        Builder StartInit(string appID);
        void IdsAvailable(IdsAvailableCallback callback);
    }

    public enum OSInFocusDisplayOption { None, InAppAlert, Notification }

    public class Builder
    {
        readonly OneSignalImpl owner;
        NotificationOpened opened;
        InAppMessageClicked inAppClicked;

        internal Builder(OneSignalImpl owner) { this.owner = owner; }

        public Builder HandleNotificationOpened(NotificationOpened handler) { opened = handler; return this; }
        public Builder HandleInAppMessageClicked(InAppMessageClicked handler) { inAppClicked = handler; return this; }
        public Builder InFocusDisplaying(OSInFocusDisplayOption display) { return this; }

        /// <summary>Puts the handlers in force.</summary>
        public void EndInit()
        {
            owner.Opened = opened;
            owner.InAppClicked = inAppClicked;
        }
    }

    public class OSNotificationOpenedResult
    {
        public OSNotification notification;
        public OSNotificationAction action;
    }

    public class OSNotification
    {
        public OSNotificationPayload payload;
    }

    public class OSNotificationPayload
    {
        public Dictionary<string, object> additionalData;
        public string body;
    }

    public class OSNotificationAction
    {
        /// <summary>The id of the button tapped; null when the notification itself was tapped.</summary>
        public string actionID;
    }

    public class OSInAppMessageAction
    {
        public string clickName;
    }
}
