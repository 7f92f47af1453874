/*
 * Shows two fragments in a ViewPager, a new-company page at index 0 and a company-PIN page at
 * index 1, with two buttons acting as tabs. A swipe raises PageSelected, which calls the matching
 * button handler, and a button tap restyles both buttons and moves the pager, so swipes and taps
 * share the same styling code. When a launched activity returns Ok, the screen reports a completed
 * purchase to its own caller and closes.
 */
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Views;
using SelviRel.Fragments;
using Java.Interop;
using Android.Graphics;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "EmpresaActivity")]
    public class EmpresaActivity : BaseActivity
    {
        private Button nuevaEmpresa, miEmpresa;
        private ViewPager mViewPager;


        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_empresa);
            initToolBar();

            nuevaEmpresa = FindViewById<Button>(Resource.Id.btn_nueva_empresa);
            miEmpresa = FindViewById<Button>(Resource.Id.btn_mi_empresa);


            mViewPager = (ViewPager)FindViewById(Resource.Id.container);
            setupViewPager(mViewPager);

            mViewPager.PageSelected += (a, b) =>
            {
                if (mViewPager.CurrentItem == 1)
                    btn_mi_empresa(miEmpresa);
                else if (mViewPager.CurrentItem == 0)
                    btn_nueva_empresa(nuevaEmpresa);
            };

        }


        private void setupViewPager(ViewPager viewPager)
        {
            // Reuses MainActivity's pager adapter; fragments are added in page order, so the
            // indexes 0 and 1 used below follow this order.
            MainActivity.SectionsPagerAdapter adapter = new MainActivity.SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(FragmentNuevaEmpresa.newInstance(1), "Nueva empresa");
            adapter.addFragment(FragmentPinEmpresa.newInstance(2), "Mi empresa");

            viewPager.Adapter = adapter;
        }

        [Export("btn_mi_empresa")]
        public void btn_mi_empresa(View v)
        {
            // The selected button gets the primary blue fill and white text, the other a white
            // fill with blue text.
            miEmpresa.SetBackgroundResource(Resource.Color.blue_primary);
            nuevaEmpresa.SetBackgroundResource(Resource.Color.white);
            miEmpresa.SetTextColor(Color.White);
            nuevaEmpresa.SetTextColor(Color.Rgb(0, 146, 215));

            mViewPager.CurrentItem = 1;
        }

        [Export("btn_nueva_empresa")]
        public void btn_nueva_empresa(View v)
        {
            nuevaEmpresa.SetBackgroundResource(Resource.Color.blue_primary);
            miEmpresa.SetBackgroundResource(Resource.Color.white);
            nuevaEmpresa.SetTextColor(Color.White);
            miEmpresa.SetTextColor(Color.Rgb(0, 146, 215));

            mViewPager.CurrentItem = 0;
        }

        protected override void OnActivityResult(int requestCode, [GeneratedEnum] Result resultCode, Intent data)
        {
            base.OnActivityResult(requestCode, resultCode, data);

            // Any launched activity returning Ok is treated as a completed purchase; other results
            // leave the screen open.
            if (resultCode == Result.Ok)
            {
                Android.Widget.Toast.MakeText(this, "¡Compra realizada! En cuanto validemos tus décimos te enviaremos la serie y fracción. ¡Mucha suerte!", Android.Widget.ToastLength.Long).Show();


                // The caller receives the juegoID and actividad extras with the Ok result before
                // this activity finishes.
                Intent returnIntent = new Intent();
                Bundle i = new Bundle();
                i.PutString("juegoID", "6");
                i.PutString("actividad", "compra");
                returnIntent.PutExtras(i);
                SetResult(Result.Ok, returnIntent);
                Finish();

            }

        }




    }
}
