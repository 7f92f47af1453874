/*
 * Tries to start another installed app by a fixed package name. It returns true after launching
 * it, and false when the package manager has no launch intent for that name.
 */
using Android.App;
using Android.Content;
using Android.Views;
using Plugin.CurrentActivity;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.App;
using SelviRel.Activities;
using SelviRel.Fragments;

namespace SelviRel.utils
{
    public class MethodUtils
    {
        public static bool TryOpenFullVersion(Activity context)
        {
            var launchIntent = context.PackageManager.GetLaunchIntentForPackage("calnonex.loteriacalnonex.com");
            if (launchIntent != null){
                context.StartActivity(launchIntent);//null pointer check in case package name was not found
                return true;
            } else {
                return false;
            }
        }
    }
}
