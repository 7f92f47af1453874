/*
 * Configures app-wide services when the process starts: it registers the Syncfusion license, sets
 * the rating prompt's timing, button texts and callback, and initialises the current-activity
 * plugin.
 */
using Android.App;
using Android.Graphics;
using AuditApp.Android;
using AuditApp.Common;
using CalnoNex.Services;
using Plugin.CurrentActivity;
using System;
using Syncfusion.Licensing;

namespace SelviRel
{
    [Application]
    public class MyApplication : Application
    {
        public override void OnCreate()
        {
            // Registered before base.OnCreate so the license is in place before any Syncfusion
            // control is created.
            SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");
            base.OnCreate();
            // One use and a zero wait make the rating prompt eligible from the first launch, while
            // "remind later" postpones it by one day.
            AndroidPlaystoreAudit.Instance.UsesUntilPrompt = 1;
            AndroidPlaystoreAudit.Instance.TimeUntilPrompt = new TimeSpan(0, 0, 0, 0);
            AndroidPlaystoreAudit.Instance.RemindLaterButtonText = "Recordar más tarde";
            AndroidPlaystoreAudit.Instance.DontRemindButtonText = "No volver a recordar";
            AndroidPlaystoreAudit.Instance.ReviewAppStoreButtonText = "Valorar Miloto";
            AndroidPlaystoreAudit.Instance.PromptTitle = "¿Tienes un minuto para valorar Miloto?";
            AndroidPlaystoreAudit.Instance.RemindLaterTimeToWait = new TimeSpan(1, 0, 0, 0);
            AndroidPlaystoreAudit.Instance.OnReviewAppPlaystore = new Hola();
            CrossCurrentActivity.Current.Init(this);
        }
        public class Hola : IReviewAppPlaystoreCallback
        {
            /// <summary>
            /// Logs a line and returns true to the prompt library.
            /// </summary>
            public bool OnReviewAppPlaystoreResponse()
            {
                System.Console.WriteLine("holi");
                return true;
            }
        }

        /// <summary>
        /// Constructor used by Xamarin.Android when wrapping an existing Java instance of this
        /// application.
        /// </summary>
        public MyApplication(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }
    }
}
