/*
 * Fragment that inflates fragment_pager_list as its view. newInstance creates it and stores the
 * section number in its Arguments bundle under ARG_SECTION_NUMBER.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Views;
using Android.Widget;
using SelviRel.Adapters;
using RalsaRex.Models;
using Java.Interop;
using Java.Util;
using System;

namespace SelviRel.Fragments
{
    public class GridFragment : Android.Support.V4.App.Fragment
    {
        private const String ARG_SECTION_NUMBER = "section_number";

        public static GridFragment newInstance(int sectionNumber)
        {
            GridFragment fragment = new GridFragment();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            return fragment; 

        }

        /// <summary>
        /// Android recreates fragments through this public parameterless constructor, so values are
        /// passed in Arguments, which the framework restores.
        /// </summary>
        public GridFragment()
        {

            
        }

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState)
        {
            // attachToRoot is false because the fragment manager adds the returned view to the
            // container itself.
            return inflater.Inflate(Resource.Layout.fragment_pager_list, container, false);
        }
    }
}
