/*
 * Shared toolbar and back-navigation behaviour for the app's screens. Subclasses call initToolBar
 * after SetContentView, because it looks up Resource.Id.toolbar in the inflated layout. The up
 * arrow it enables is then handled by OnOptionsItemSelected as a back press.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Support.Design.Widget;
using Android.Content.Res;

namespace SelviRel.Activities
{

    [Activity(Label = "BaseActivity")]
    public class BaseActivity : AppCompatActivity
    {
        Toolbar toolbar;

        public void initToolBar()
        {
            toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetDisplayShowHomeEnabled(true);
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            int versionAndroid = (int)Android.OS.Build.VERSION.SdkInt;

            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            // From API 21 the theme-aware GetDrawable overload is used with a null theme; older
            // versions use the single-argument overload.
            if (versionAndroid >= 21)
            {
                SupportActionBar.SetHomeAsUpIndicator(Resources.GetDrawable(Resource.Drawable.abc_ic_ab_back_top_mtrl_alpha, null));
            }
            else {
                SupportActionBar.SetHomeAsUpIndicator(Resources.GetDrawable(Resource.Drawable.abc_ic_ab_back_top_mtrl_alpha));
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            if (id == Android.Resource.Id.Home){
                OnBackPressed();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
