/*
 * Shows one tour page with a title, a description and an image resource. newInstance writes these
 * values both into the instance and into its Arguments bundle, and OnCreate reads them back from
 * Arguments. OnCreateView inflates the layout once and hands out the same view on later calls.
 */
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

using Android.Support.V7.Widget;
using Android.Graphics;

namespace SelviRel.Activities
{
    public class InfoTourFragment : Android.Support.V4.App.Fragment
    {

        /// <summary>
        /// Cached root view; once set, OnCreateView returns it instead of inflating again.
        /// </summary>
        Android.Views.View rootView;
        string titulo, descripcion;
        int imagen;
        int pos;

        private const string ARG_SECTION_NUMBER = "section_number";
        private const string ARG_TITULO = "titulo";
        private const string ARG_DESCRIPCION = "descripcion";
        private const string ARG_IMAGEN = "imagen";
        public static InfoTourFragment newInstance(int sectionNumber, string titulo, string descripcion, int imagen)
        {
            InfoTourFragment fragment = new InfoTourFragment();
            Bundle args = new Bundle();

            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            // Title, description and image are kept in fields and in Arguments, so a fragment the
            // system recreates comes back with them.
            args.PutString(ARG_TITULO, titulo);
            args.PutString(ARG_DESCRIPCION, descripcion);
            args.PutInt(ARG_IMAGEN, imagen);
            fragment.titulo = titulo;
            fragment.descripcion = descripcion;
            fragment.imagen = imagen;

            fragment.Arguments = args;

            // pos is set only here; OnCreate does not restore it from Arguments.
            fragment.pos = sectionNumber;

            return fragment;
        }

        /// <summary>
        /// Android recreates fragments through a public parameterless constructor, so this must
        /// stay.
        /// </summary>
        public InfoTourFragment()
        {
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Arguments is null when the fragment was built with the constructor rather than
            // newInstance; the fields then keep their defaults (null texts, image 0).
            if (Arguments != null)
            {
                titulo = Arguments.GetString(ARG_TITULO);
                descripcion = Arguments.GetString(ARG_DESCRIPCION);
                imagen = Arguments.GetInt(ARG_IMAGEN);
            }
        }

        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            if (rootView == null)
            {
                // attachToRoot is false because the pager adds the view to the container itself.
                rootView = inflater.Inflate(Resource.Layout.fragment_tour, container, false);

                // Texts and image are applied only on first inflation, so later changes to the
                // fields do not reach the view.
                rootView.FindViewById<TextView>(Resource.Id.txt_tittle_info).Text = titulo;
                rootView.FindViewById<TextView>(Resource.Id.txt_description_info).Text = descripcion;
                ImageView tourImg = rootView.FindViewById<ImageView>(Resource.Id.imgTour);
                tourImg.SetImageResource(imagen);

                return rootView;
            }
            else
            {
                return rootView;
            }
        }
    }
}
