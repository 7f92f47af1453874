/*
 * Runs a three-page introductory tour: a ViewPager holds three InfoTourFragment pages filled from
 * SaldoStrings. Each page change updates a position indicator image and the continue button's
 * text. The continue button moves forward one page, or finishes the activity when the last page
 * (index 2) is showing. The close icon finishes it from any page.
 */
using Android.App;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Support.V4.Media;
using Android.Support.V4.Media.Session;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Android.Support.V4.App;

namespace SelviRel.Activities
{
    [Activity(Theme = "@style/AppTheme", Label = "TourCoordinator")]
    public class InfoTourCoordinator : AppCompatActivity
    {
        private ViewPager mViewPager;
        private ImageView imgPos;
        private ImageView btn_close;
        private Button btn_continue;

        //Fragments
        InfoTourFragment tourFragment1, tourFragment2, tourFragment3;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_info_tour);

            // Lets the window draw the system bar backgrounds itself, which Android needs before a
            // theme's status bar color takes effect.
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);

            mViewPager = (ViewPager)FindViewById(Resource.Id.container);
            imgPos = FindViewById<ImageView>(Resource.Id.imgPos);
            // PageSelected does not fire for the first page, so its indicator is set here. The
            // button keeps its layout text until a page change sets it.
            imgPos.SetImageResource(Resource.Drawable.tour_pos_1);

            btn_continue = FindViewById<Button>(Resource.Id.btn_continue_tour);
            btn_continue.Click += delegate
            {
                // Index 2 is the last of the three pages added in setupViewPager.
                if (mViewPager.CurrentItem >= 2)
                {
                    CloseTour();
                }
                else
                {
                    ContinueTour();
                }
            };

            btn_close = (ImageView)FindViewById(Resource.Id.btn_close_tour);
            btn_close.Click += delegate
            {
                this.Finish();
            };

            setupViewPager(mViewPager);
            mViewPager.PageSelected += delegate
            {
                // With the three-fragment adapter built here, only indexes 0 to 2 occur, so
                // default is not reached.
                switch (mViewPager.CurrentItem)
                {
                    default:
                        break;
                    case 0:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_1);
                        btn_continue.Text = CalnoNex.Strings.SaldoStrings.GetButtonTitlesTour(0);
                        break;
                    case 1:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_2);
                        btn_continue.Text = CalnoNex.Strings.SaldoStrings.GetButtonTitlesTour(1);
                        break;
                    case 2:
                        imgPos.SetImageResource(Resource.Drawable.tour_pos_3);
                        btn_continue.Text = CalnoNex.Strings.SaldoStrings.GetButtonTitlesTour(2);
                        break;
                }
            };
        }

        private void setupViewPager(ViewPager viewPager)
        {
            // Fragments are created only while the fields are null, so a repeated call reuses the
            // same instances.
            if (tourFragment1 == null)
                tourFragment1 = InfoTourFragment.newInstance(1, CalnoNex.Strings.SaldoStrings.GetTitleTour(0), CalnoNex.Strings.SaldoStrings.GetDescriptionTour(0), Resource.Drawable.tour_image_1);

            if (tourFragment2 == null)
                tourFragment2 = InfoTourFragment.newInstance(2, CalnoNex.Strings.SaldoStrings.GetTitleTour(1), CalnoNex.Strings.SaldoStrings.GetDescriptionTour(1), Resource.Drawable.tour_image_2);

            if (tourFragment3 == null)
                tourFragment3 = InfoTourFragment.newInstance(3, CalnoNex.Strings.SaldoStrings.GetTitleTour(2), CalnoNex.Strings.SaldoStrings.GetDescriptionTour(2), Resource.Drawable.tour_image_3);

            MainActivity.SectionsPagerAdapter adapter = new MainActivity.SectionsPagerAdapter(SupportFragmentManager);
            adapter.addFragment(tourFragment1, "Tour 1");
            adapter.addFragment(tourFragment2, "Tour 2");
            adapter.addFragment(tourFragment3, "Tour 3");
            viewPager.Adapter = adapter;
        }

        private void ContinueTour()
        {
            // Smooth-scrolls to the next index. The click handler calls this only below index 2,
            // so the target stays in range, e.g. index 1 goes to 2.
            mViewPager.SetCurrentItem(GetViewPagerNextItem(1), true);
        }

        /// <summary>
        /// Adds the offset to the current index without clamping; callers keep the result in range.
        /// </summary>
        private int GetViewPagerNextItem(int i)
        {
            return (mViewPager.CurrentItem + i);
        }

        private void CloseTour()
        {
            Finish();
        }
    }
}
