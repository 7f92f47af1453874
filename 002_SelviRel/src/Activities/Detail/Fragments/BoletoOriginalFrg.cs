/*
 * Shows an image fetched from a URL passed in the fragment's arguments under the key "url", or an
 * empty-state layout when that URL is null or empty. OnCreateView inflates the layout, logs a page
 * view, shows a non-cancelable progress dialog, switches which view is visible, starts the Glide
 * load and dismisses the dialog before returning the view.
 */
using System;
using System.Text;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Com.Bumptech.Glide;
using Java.Util;
using static Android.App.ProgressDialog;

namespace SelviRel.Activities.Detail.Fragments
{
    public class BoletoOriginalFrg : Android.Support.V4.App.Fragment
    {
        string imgUrl;
        ImageView image;
        LinearLayout linear_empty_url;
        /// <summary>
        /// Sets no arguments, so the caller must assign Arguments with "url" before the view is
        /// created.
        /// </summary>
        public static BoletoOriginalFrg newInstance()
        {
            BoletoOriginalFrg fragment = new BoletoOriginalFrg();

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = inflater.Inflate(Resource.Layout.fragment_boleto_original, container, false);
            GASConnect.GetGASInstance().Track_App_Page("Boleto original");
            image = view.FindViewById<ImageView>(Resource.Id.image);
            linear_empty_url = view.FindViewById<LinearLayout>(Resource.Id.linear_empty_url);

            ProgressDialog Progress;
            Progress = new ProgressDialog(Activity);
            Progress.SetMessage("Cargando boleto original");
            Progress.SetCancelable(false);
            Progress.Show();
            var bundle = Arguments;
            // With no arguments, neither view's visibility is changed and both keep their layout
            // defaults.
            if (bundle != null)
            {
                imgUrl = bundle.GetString("url");
                if (!String.IsNullOrEmpty(imgUrl))
                {
                    image.Visibility = ViewStates.Visible;
                    linear_empty_url.Visibility = ViewStates.Gone;
                    // Glide starts the request and returns; the image fills the view later.
                    Glide.With(this).Load(imgUrl).Into(image);
                }
                else
                {
                    image.Visibility = ViewStates.Gone;
                    linear_empty_url.Visibility = ViewStates.Visible;
                }
            }
            Progress.Dismiss();
            return view;
        }
    }
}
