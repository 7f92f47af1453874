/*
 * Runs a six-page walkthrough. TourCoordinator builds six TourFragment pages into a ViewPager
 * through MainActivity.SectionsPagerAdapter and swaps a position indicator image as the pages
 * change. It closes through the cerrar image or the exported cerrar_tour handler, and two more
 * exported handlers open Login and Registro on top of it. Each TourFragment carries its number,
 * title, text and image in its Arguments. That number decides whether the image is aligned to the
 * end and whether the two buttons appear.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using CalnoNex.Strings;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "TourCoordinator")]
    public class TourCoordinator : AppCompatActivity
    {
        Android.Support.V4.View.ViewPager mViewPager;
        ImageView imgPos;
        ImageView cerrar;
        /// <summary>
        /// One field per page; setupViewPager creates each page only while its field is still null.
        /// </summary>
        TourFragment tourFragment1;
        TourFragment tourFragment2;
        TourFragment tourFragment3;
        TourFragment tourFragment4;
        TourFragment tourFragment5;
        TourFragment tourFragment6;



        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.activity_tour_coordinator);
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            mViewPager = (Android.Support.V4.View.ViewPager)FindViewById(Resource.Id.viewPager);
            imgPos = (ImageView)FindViewById(Resource.Id.imgPos);
            // Set here because PageSelected fires only when the page changes, not for the page
            // first shown.
            imgPos.SetImageResource(Resource.Drawable.tour_pos_1);

            cerrar = (ImageView)FindViewById(Resource.Id.cerrar);

            // Closes the tour the same way the exported cerrar_tour handler does.
            cerrar.Click += (a, b) =>
            {
                Finish();
            };

            setupViewPager(mViewPager);

            mViewPager.PageSelected += (a, b) =>
            {
                // Reads CurrentItem rather than the event arguments. Positions 0 to 5 map to
                // tour_pos_1 to tour_pos_6, and any other position leaves the indicator as it was.
                switch (mViewPager.CurrentItem)
                {
                    case 0:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_1);
                        break;
                    case 1:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_2);
                        break;
                    case 2:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_3);
                        break;
                    case 3:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_4);
                        break;
                    case 4:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_5);
                        break;
                    case 5:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_6);
                        break;
                    default:
                        break;
                }
            };


        }

        private void setupViewPager(Android.Support.V4.View.ViewPager viewPager)
        {
            // A new activity instance starts with all six fields null, so every page is built on
            // first setup; the checks only stop a rebuild within the same instance.
            if (tourFragment1 == null)
            {
                tourFragment1 = TourFragment.newInstance(1,
                    TourStrings.GetTitleTour(1),
                        TourStrings.GetDescriptionTour(1),
                            Resource.Drawable.tour_1);
            }

            if (tourFragment2 == null)
            {
                tourFragment2 = TourFragment.newInstance(2,
                    TourStrings.GetTitleTour(2),
                        TourStrings.GetDescriptionTour(2),
                            Resource.Drawable.tour_2);
            }

            if (tourFragment3 == null)
            {
                tourFragment3 = TourFragment.newInstance(3,
                    TourStrings.GetTitleTour(3),
                        TourStrings.GetDescriptionTour(3),
                            Resource.Drawable.tour_3);
            }

            if (tourFragment4 == null)
            {
                tourFragment4 = TourFragment.newInstance(4,
                    TourStrings.GetTitleTour(4),
                        TourStrings.GetDescriptionTour(4),
                            Resource.Drawable.tour_4);
            }

            if (tourFragment5 == null)
            {
                tourFragment5 = TourFragment.newInstance(5,
                    TourStrings.GetTitleTour(5),
                        TourStrings.GetDescriptionTour(5),
                            Resource.Drawable.tour_5);
            }

            if (tourFragment6 == null)
            {
                tourFragment6 = TourFragment.newInstance(6,
                    TourStrings.GetTitleTour(6),
                        TourStrings.GetDescriptionTour(6),
                            Resource.Drawable.tour_6);
            }



            // Pages are added in the order 1 to 6, which matches the PageSelected mapping where
            // position 0 shows tour_pos_1.
            MainActivity.SectionsPagerAdapter adapter = new MainActivity.SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(tourFragment1, "Tour 1");
            adapter.addFragment(tourFragment2, "Tour 2");
            adapter.addFragment(tourFragment3, "Tour 3");
            adapter.addFragment(tourFragment4, "Tour 4");
            adapter.addFragment(tourFragment5, "Tour 5");
            adapter.addFragment(tourFragment6, "Tour 6");

            viewPager.Adapter = adapter;
        }

        /// <summary>
        /// Export publishes the method to Java under this name, the form that a layout onClick
        /// attribute needs.
        /// </summary>
        [Java.Interop.Export("cerrar_tour")]
        public void cerrar_tour(View v)
        {
            Finish();
        }

        [Java.Interop.Export("button_login_screen")]
        public void button_login_screen(View v)
        {
            var intent = new Android.Content.Intent();

            // Nothing here finishes the tour, so it stays on the back stack beneath Login.
            intent = new Intent(this, typeof(Login));

            StartActivity(intent);
        }

        [Java.Interop.Export("button_registro_screen")]
        public void button_registro_screen(View v)
        {
            var intent = new Android.Content.Intent();

            // Same pattern as the login handler, opening Registro instead.
            intent = new Intent(this, typeof(Registro));

            StartActivity(intent);
        }
    }

    /// <summary>
    /// One tour page; title, text and image are kept in Arguments and read back in OnCreate,
    /// so a fragment recreated by the system keeps them.
    /// </summary>
    public class TourFragment : Android.Support.V4.App.Fragment
    {
        /// <summary>
        /// Kept after the first inflate and returned on later OnCreateView calls, so the setup runs
        /// once per fragment instance.
        /// </summary>
        View rootView;
        String titulo, descripcion;
        int imagen;
        int pos;
        /// <summary>
        /// Bundle keys shared by newInstance and OnCreate; renaming a key on one side only leaves
        /// the matching field null or 0 after OnCreate reads it.
        /// </summary>
        private const string ARG_SECTION_NUMBER = "section_number";
        private const string ARG_TITULO = "titulo";
        private const string ARG_DESCRIPCION = "descripcion";
        private const string ARG_IMAGEN = "imagen";

        /// <summary>
        /// Example: newInstance(3, t, d, img) stores 3, t, d and img under the four keys and also
        /// sets the fields directly, so they hold values even before OnCreate runs.
        /// </summary>
        public static TourFragment newInstance(int sectionNumber,
            String titulo, String descripcion, int imagen)
        {
            TourFragment fragment = new TourFragment();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            args.PutString(ARG_TITULO, titulo);
            args.PutString(ARG_DESCRIPCION, descripcion);
            args.PutInt(ARG_IMAGEN, imagen);
            fragment.titulo = titulo;
            fragment.descripcion = descripcion;
            fragment.imagen = imagen;
            fragment.Arguments = args;
            fragment.pos = sectionNumber;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            if (Arguments != null)
            {
                pos = Arguments.GetInt(ARG_SECTION_NUMBER);
                titulo = Arguments.GetString(ARG_TITULO);
                descripcion = Arguments.GetString(ARG_DESCRIPCION);
                imagen = Arguments.GetInt(ARG_IMAGEN);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (rootView == null)
            {
                // Inflated with attachToRoot false; the pager attaches the returned view itself.
                rootView = inflater.Inflate(Resource.Layout.fragment_tour_pager, container, false);
                TextView tituloText = rootView.FindViewById<TextView>(Resource.Id.tour_title);
                tituloText.Text = titulo;
                TextView descripText = rootView.FindViewById<TextView>(Resource.Id.tour_description);
                descripText.Text = descripcion;
                ImageView imageView = rootView.FindViewById<ImageView>(Resource.Id.tour_image);
                imageView.SetImageResource(imagen);

                // Pages 3 and 6 align the image to the parent's end. The cast requires the image's
                // layout parameters to be RelativeLayout ones, or it throws.
                if (pos == 3 || pos == 6)
                {
                    Android.Widget.RelativeLayout.LayoutParams textParams = (Android.Widget.RelativeLayout.LayoutParams)
                        imageView.LayoutParameters;

                    textParams.AddRule(LayoutRules.AlignParentEnd);

                    imageView.LayoutParameters = textParams;
                }

                // Only the last page makes the login and registration buttons visible.
                if (pos == 6)
                {
                    var boton_login = rootView.FindViewById<TextView>(Resource.Id.button_login);
                    var boton_registro = rootView.FindViewById<TextView>(Resource.Id.button_registro);

                    boton_login.Visibility = ViewStates.Visible;
                    boton_registro.Visibility = ViewStates.Visible;
                }

                return rootView;
            }

            return rootView;
        }

        /// <summary>
        /// Needed when the system recreates the fragment; the page data then comes back from
        /// Arguments in OnCreate.
        /// </summary>
        public TourFragment() { }
    }
}
