/*
 * Downloads an APK from the API host into the download folder of external storage and opens the
 * package installer on it. Both permission checks return true on API levels below 23. From 23 on,
 * they request any missing permission and return false, so DownloadApkAsync does nothing and has
 * to be called again after the user grants it. The download itself runs on a background task and
 * then launches an ACTION_VIEW intent for the file. A failed request ends quietly, and a missing
 * installer shows an alert.
 */
using System;
using System.Net;
using Android;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using RalsaRex.Utils;
using Plugin.CurrentActivity;

namespace SelviRel.utils
{
    public class UpdateUtils
    {
        /* Permissions */
        private static int REQUEST_WRITE_EXTERNAL_STORAGE = 0;
        /// <summary>
        /// The same path is also built inline in DownloadApkAsync, so the two have to stay equal,
        /// or the installer opens a different file from the one downloaded.
        /// </summary>
        private static string FILEPATH = Android.OS.Environment.ExternalStorageDirectory + "/download/loteriacalnonex.apk";
        private static int REQUEST_READ_EXTERNAL_STORAGE = 1;
        private static string[] PERMISSIONS_STORAGE = {Manifest.Permission.WriteExternalStorage, Manifest.Permission.ReadExternalStorage};

        private string getname, gettype;
        Activity _activity;
        ProgressDialog dialog;

        public UpdateUtils(Activity activity)
        {
            _activity = activity;
        }
        /// <summary>
        /// Below API 23, permissions are granted at install time. Otherwise a missing permission is
        /// requested with code 1, and the answer goes to the activity's OnRequestPermissionsResult.
        /// </summary>
        public bool checkPermissionReadStorage()
        {
            /**
             * Checking if the api version is equal or higher than 23
             */
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }
            else
            {
                if (ContextCompat.CheckSelfPermission(_activity, Manifest.Permission.ReadExternalStorage) != Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(_activity, new string[]{Manifest.Permission.ReadExternalStorage}, REQUEST_READ_EXTERNAL_STORAGE);
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }

        /// <summary>
        /// Same pattern as the read check, but the permission is requested with code 0.
        /// </summary>
        public bool checkPermissionWriteStorage()
        {
            /**
             * Checking if the api version is equal or higher than 23
             */
            if (Build.VERSION.SdkInt < BuildVersionCodes.M)
            {
                return true;
            }
            else
            {
                if (ContextCompat.CheckSelfPermission(_activity, Manifest.Permission.WriteExternalStorage) != Permission.Granted)
                {
                    ActivityCompat.RequestPermissions(_activity, new string[]{Manifest.Permission.WriteExternalStorage}, REQUEST_WRITE_EXTERNAL_STORAGE);
                    return false;
                }
                else
                {
                    return true;
                }
            }
        }


        private Android.Net.Uri appUri;
        public async System.Threading.Tasks.Task DownloadApkAsync(){
            
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(GetApkURL());

            WebClient webClient = new WebClient();
            AlertDialog alert = null;

            try
            {
                // With &&, a missing read permission returns false before the write check runs. A
                // first call may request only read access, and a later call then requests write
                // access.
                if (checkPermissionReadStorage() && checkPermissionWriteStorage())
                {
                    // Opens the URL first, so a WebException here reaches the outer catch before
                    // the old file is deleted.
                    using (request.GetResponse())
                    {
                        try
                        {
                            await System.Threading.Tasks.Task.Run(() =>
                            {
                                // File.Delete does not throw when the file is missing, so a first
                                // download works too. The old APK is removed before the new one is
                                // written.
                                System.IO.File.Delete(Android.OS.Environment.ExternalStorageDirectory.ToString() + "/download/loteriacalnonex.apk");
                                webClient.DownloadFile(GetApkURL(), Android.OS.Environment.ExternalStorageDirectory.ToString() + "/download/loteriacalnonex.apk");

                                if (Build.VERSION.SdkInt >= BuildVersionCodes.N)
                                {
                                    // From API 24, file URIs can't be shared with other apps, so a
                                    // content URI is built. Its authority, the package name plus
                                    // ".fileprovider", must match the app's FileProvider
                                    // authority.
                                    appUri = FileProvider.GetUriForFile(_activity, _activity.ApplicationContext.PackageName + ".fileprovider", new Java.IO.File(FILEPATH));
                                }
                                else
                                {
                                    appUri = Android.Net.Uri.FromFile(new Java.IO.File(FILEPATH));
                                }
                                if (appUri != null)
                                {
                                    // GrantReadUriPermission lets the installer read the content
                                    // URI, and NewTask lets the intent start outside the
                                    // activity's task.
                                    var intent = new Intent(Intent.ActionView).SetDataAndType(appUri, "application/vnd.android.package-archive");
                                    intent.AddFlags(ActivityFlags.NewTask);
                                    intent.AddFlags(ActivityFlags.GrantReadUriPermission);
                                    _activity.StartActivity(intent);
                                }
                            });
                        }
                        catch (Android.Content.ActivityNotFoundException ex)
                        {
                            alert = new AlertDialog.Builder(_activity).Create();
                            alert.SetTitle("INFO");
                            // Shows the exception text after the message, in a dialog that closes
                            // when the user touches outside it.
                            alert.SetMessage("Error Installing application Please try again later" + ex ?.ToString());
                            alert.SetCanceledOnTouchOutside(true);
                            alert.Show();
                        }
                    }
                }
            }
            catch (WebException)
            {

            }
        }

        /// <summary>
        /// The URL is ApiUtils.GetHostURL() followed directly by the file name, so the host string
        /// has to end with a slash.
        /// </summary>
        private string GetApkURL()
        {
            return ApiUtils.GetHostURL() + "loteriacalnonex.apk";
        }
    }
}
