// The device's commands for the SDK stand-ins (push, inapp, finger, sms), added to the Android host's command table.
// The device calls SdkCommands.Register() once; the host runs each handler on the app's UI thread.
using System;
using System.Text.Json;
using Android.Host;
using Com.OneSignal;
using Xamarin.Android.Fingerprint;

namespace Sdks
{
    public static class SdkCommands
    {
        public static void Register()
        {
            AndroidHost.Commands["push"] = Push;
            AndroidHost.Commands["inapp"] = name =>
                OneSignal.DeliverInAppMessageClicked(name) ? null : "(the app handles no in-app messages yet)";
            AndroidHost.Commands["finger"] = Finger;
            AndroidHost.Commands["sms"] = text =>
                Android.Gms.Auth.Api.Phone.SmsRetriever.DeliverSms(text) ? null : "(nothing is waiting for an SMS)";
        }

        /// <summary>push JSON: the user opens a notification carrying that additional data.</summary>
        static string Push(string json)
        {
            try
            {
                if (!OneSignal.DeliverNotificationOpened(json)) return "(the app handles no notifications yet)";
                // As on a phone, tapping the notification opens the app: its launcher intent brings it to the front.
                var context = Android.App.Application.Context;
                context.StartActivity(context.PackageManager.GetLaunchIntentForPackage(context.PackageName));
                return null;
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                return "error: push takes a JSON object, e.g. push {\"url\": \"https://example.com\"}";
            }
        }

        /// <summary>finger ok|fail: a matching or an unknown finger touches the sensor.</summary>
        static string Finger(string answer)
        {
            if (answer != "ok" && answer != "fail") return "error: finger ok|fail";
            return FingerprintAuthenticator.Touch(answer == "ok") ? null : "(nothing is waiting for a fingerprint)";
        }
    }
}
