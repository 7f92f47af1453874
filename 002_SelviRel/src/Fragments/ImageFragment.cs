/*
 * A pager page whose view is built by a delegate supplied at construction. OnCreateView calls that
 * delegate with the framework's inflater and container.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Views;

namespace SelviRel.Fragments
{
    public class ImageFragment : Android.Support.V4.App.Fragment
    {
        private readonly Func<LayoutInflater, ViewGroup, Bundle, View> view;

        public ImageFragment()
        {
        }

        public ImageFragment(Func<LayoutInflater, ViewGroup, Bundle, View> view)
        {
            this.view = view;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            base.OnCreateView(inflater, container, savedInstanceState);

            // When the fragment was made with the parameterless constructor, view is null and no
            // view is returned.
            return view?.Invoke(inflater, container, savedInstanceState);
        }
    }
}
