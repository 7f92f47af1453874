// Stands in for the AuditApp rating-prompt component (AuditApp.Android, AuditApp.Common). The app only configures
// the prompt; the component shows it from Run(activity), which the app never calls, so no prompt ever appears.
namespace AuditApp.Common
{
    public interface IReviewAppPlaystoreCallback
    {
        bool OnReviewAppPlaystoreResponse();
    }
}

namespace AuditApp.Android
{
    public class AndroidPlaystoreAudit
    {
        public static AndroidPlaystoreAudit Instance { get; } = new AndroidPlaystoreAudit();

        AndroidPlaystoreAudit() { }

        public int UsesUntilPrompt { get; set; }
        public System.TimeSpan TimeUntilPrompt { get; set; }
        public string RemindLaterButtonText { get; set; }
        public string DontRemindButtonText { get; set; }
        public string ReviewAppStoreButtonText { get; set; }
        public string PromptTitle { get; set; }
        public System.TimeSpan RemindLaterTimeToWait { get; set; }
        public AuditApp.Common.IReviewAppPlaystoreCallback OnReviewAppPlaystore { get; set; }
    }
}
