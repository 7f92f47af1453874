/*
 * Static screen: sets quienessomoslayout and the shared toolbar from BaseActivity, with no other
 * behavior.
 */
using Android.App;
using Android.OS;
using SelviRel.utils;

namespace SelviRel.Activities
{
    [Activity(Label = "QuienesSomos", Theme = "@style/AppTheme")]
    public class QuienesSomos : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.quienessomoslayout);
            initToolBar();
        }
    }
}
