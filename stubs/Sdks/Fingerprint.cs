// Stands in for the Xamarin.Android.Fingerprint library: FingerprintAuthenticator reports through the app's callbacks
// what the device's sensor does. The device says whether the phone has a sensor and enrolled fingers
// (IsSupported, HasEnrolledFingerprints; both true by default) and touches the sensor with Touch(ok).
namespace Xamarin.Android.Fingerprint
{
    public enum AuthenticationErrorCodes { HardwareUnavailable = 1, UnableToProcess = 2, Timeout = 3, NoSpace = 4, Canceled = 5, Lockout = 7 }

    public enum AuthenticationHelpCodes { Good = 0, Partial = 1, Insufficient = 2, ImagerDirty = 3, TooSlow = 4, TooFast = 5 }

    public sealed class FingerprintAuthenticator
    {
        public interface IFingerprintAuthenticatorCallbacks
        {
            void FingerprintNotSupported();
            void FingerprintsNotEnrolled();
            void AuthenticationSucceded();
            void FingerprintNotRecognized();
            void AuthenticationError(AuthenticationErrorCodes errorCode, string humanReadMessage);
            void AuthenticationHelp(AuthenticationHelpCodes helpCode, string humanReadMessage);
        }

        /// <summary>Android locks the sensor after this many failed touches in one authentication.</summary>
        const int MaxFailedAttempts = 5;

        public static bool IsSupported = true;
        public static bool HasEnrolledFingerprints = true;

        /// <summary>The authenticator whose authentication is running, or null.</summary>
        static FingerprintAuthenticator listening;

        readonly IFingerprintAuthenticatorCallbacks callbacks;
        int failedAttempts;

        public FingerprintAuthenticator(global::Android.App.Activity activity, IFingerprintAuthenticatorCallbacks callbacks)
        {
            this.callbacks = callbacks;
        }

        public void StartAuthentication()
        {
            if (!IsSupported)
            {
                callbacks.FingerprintNotSupported();
                return;
            }
            if (!HasEnrolledFingerprints)
            {
                callbacks.FingerprintsNotEnrolled();
                return;
            }
            failedAttempts = 0;
            listening = this;
        }

        public void StopAuthentication()
        {
            if (listening == this) listening = null;
        }

        /// <summary>Device hook: a finger touches the sensor, matching (ok) or not. A match ends the authentication; the
        /// fifth failure locks the sensor with an error. Returns false when no authentication is running.</summary>
        public static bool Touch(bool ok)
        {
            FingerprintAuthenticator authenticator = listening;
            if (authenticator == null) return false;
            if (ok)
            {
                listening = null;
                authenticator.callbacks.AuthenticationSucceded();
                return true;
            }
            authenticator.callbacks.FingerprintNotRecognized();
            if (++authenticator.failedAttempts >= MaxFailedAttempts)
            {
                listening = null;
                authenticator.callbacks.AuthenticationError(AuthenticationErrorCodes.Lockout, "Too many attempts. Try again later.");
            }
            return true;
        }
    }
}
