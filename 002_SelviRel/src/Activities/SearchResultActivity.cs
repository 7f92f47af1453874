/*
 * Opens a search screen that gives focus to its FloatingSearchView and writes the "query" extra to
 * the console, defaulting it to the literal "Error"; the query is used nowhere else.
 */
using System;

using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

using FloatingSearchViews;

namespace SelviRel.Activities
{
    /// <summary>
    /// StateVisible asks for the soft keyboard to show when the window gains focus, which pairs
    /// with the focus request below.
    /// </summary>
    [Activity(
        WindowSoftInputMode = SoftInput.StateVisible,
        Theme = "@style/AppTheme",
        Label = "SearchResultActivity")]
    public class SearchResultActivity : BaseActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.search_result_layout);
            initToolBar();

            String query = Intent.GetStringExtra("query") ?? "Error";

            var searchbar_auto_suggest = (FloatingSearchView)FindViewById(Resource.Id.searchbar_auto_suggest);
            searchbar_auto_suggest.RequestFocusFromTouch();

            System.Console.WriteLine(query);
        }
    }
}
