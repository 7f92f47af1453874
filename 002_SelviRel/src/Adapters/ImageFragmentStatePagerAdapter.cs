/*
 * A pager adapter that holds its pages in a list. Callers add pages one at a time through
 * addFragmentView, which wraps each view-building callback in an ImageFragment. Count and GetItem
 * read that list, so the page order is the order the pages were added.
 */
using Android.OS;
using Android.Support.V4.App;
using Android.Views;
using SelviRel.Fragments;
using System;
using System.Collections.Generic;

namespace SelviRel.Adapters
{

    public class ImageFragmentStatePagerAdapter : FragmentStatePagerAdapter
    {
        private readonly List<Android.Support.V4.App.Fragment> fragmentList = new List<Android.Support.V4.App.Fragment>();

        public ImageFragmentStatePagerAdapter(FragmentManager fragmentManager) : base(fragmentManager)
        {
        }

        public override int Count
        {
            get
            {
                return fragmentList.Count;
            }
        }

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            return fragmentList[position];
        }

        /// <summary>
        /// Adding pages after the pager has been bound changes Count, but this method does not
        /// notify the adapter of the change itself.
        /// </summary>
        public void addFragmentView(Func<LayoutInflater, ViewGroup, Bundle, View> fragmentView)
        {
            fragmentList.Add(new ImageFragment(fragmentView));
        }
    }
}
