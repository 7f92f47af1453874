using Android.Content.PM;
using Android.Support.V4.App;



namespace SelviRel.utils
{
    public abstract class PermissionUtil
    {
        /// <summary>
        /// True only when every result is granted; an empty array, as after a cancelled request,
        /// counts as denied.
        /// </summary>
        public static bool VerifyPermissions(Permission[] grantResults)
        {
            // At least one result must be checked.
            if (grantResults.Length < 1)
            {
                return false;
            }

            // Verify that each required permission has been granted, otherwise return false.
            foreach (Permission result in grantResults)
            {
                if (result != Permission.Granted)
                {
                    return false;
                }
            }
            return true;
        }




    }
}
