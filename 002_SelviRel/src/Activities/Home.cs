/*
 * Runs the start screen. It sets the layout and lets the window draw the system bar backgrounds.
 * Its three Export-bound click handlers open TourCoordinator, Login or Registro, and this screen
 * stays on the back stack beneath each one.
 */
using Android.App;
using Android.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Com.OneSignal;
using Android.OS;
using SelviRel.utils;
using RalsaRex.Services;
using RalsaRex;
using Java.Interop;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "Home")]
    public class Home : AppCompatActivity
    {
        
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.home);

            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
        }
        
        /// <summary>
        /// The Export name lets the layout's onClick attribute find this method by that name.
        /// </summary>
        [Export("button_tour")]
        public void button_tour(View v)
        {
            Intent intent = new Intent();
            intent = new Intent(this, typeof(TourCoordinator));
            StartActivity(intent);
        }

        [Export("button_login_screen")]
        public void button_login_screen(View v)
        {
            Intent intent = new Intent();
            intent = new Intent(this, typeof(Login));
            StartActivity(intent);
        }

        [Export("button_registro_screen")]
        public void button_registro_screen(View v)
        {
            Intent intent = new Intent();
            intent = new Intent(this, typeof(Registro));
            StartActivity(intent);
        }

        
    }
}
