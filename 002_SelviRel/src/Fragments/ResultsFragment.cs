/*
 * Shows the latest draw results and opens a per-game results screen when a row is tapped.
 * OnCreateView inflates the layout once, shows the results saved on the device, then calls
 * ObtenerResultados to fetch fresh ones. ObtenerResultados saves a non-empty list and builds a new
 * adapter, and swipe-refresh runs it again. The item-click handler reads the tapped row from
 * resultsScreenAdapter, so it works with either the saved list or the fetched one.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using SelviRel.Activities;
using SelviRel.Adapters;
using RalsaRex.Models;
using RalsaRex.Services;
using System.Collections.Generic;
using Android.Views;
using Android.Widget;
using SelviRel.utils;
using RalsaRex.Utils;
using Plugin.CurrentActivity;

namespace SelviRel.Fragments
{
    public class ResultsFragment : Android.Support.V4.App.Fragment
    {

        // Our constants
        private const string ARG_SECTION_NUMBER = "section_number";
        /// <summary>
        /// Static, so every instance shares one service, and each OnCreate replaces it with a new
        /// JuegosService.
        /// </summary>
        private static IJuegosService _service;
        private SwipeRefreshLayout resultsSwipeRefreshLayout;
        private List<Resultados> resultadosList;
        private ListView listViewResultados;
        private ResultsScreenAdapter resultsScreenAdapter;
        private View rootView;
        private ImageView imageSinResultados;

        /// <summary>
        /// Stores the section number in the Arguments bundle under ARG_SECTION_NUMBER. Nothing in
        /// this class reads it back.
        /// </summary>
        public static ResultsFragment newInstance(int sectionNumber)
        {
            var fragment = new ResultsFragment();
            Bundle args = new Bundle();
            args.PutInt(ARG_SECTION_NUMBER, sectionNumber);
            fragment.Arguments = args;
            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            _service = new JuegosService();
            resultadosList = new List<Resultados>();
        }


        public override View OnCreateView(LayoutInflater inflater, ViewGroup container,
            Bundle savedInstanceState)
        {
            // The view tree and its handlers are created only once. Later calls return the cached
            // rootView, so handlers are not attached twice.
            if (rootView == null)
            {
                rootView = inflater.Inflate(Resource.Layout.screen_results, container, false);
                resultsSwipeRefreshLayout = rootView.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefreshLayoutResults);

                imageSinResultados = rootView.FindViewById<ImageView>(Resource.Id.imageResultadosSinResultados);
                listViewResultados = rootView.FindViewById<ListView>(Resource.Id.listViewResults);

                // Shows the saved list first so the screen is not empty while the network fetch
                // runs.
                RecuperarResultadosBD();
                ObtenerResultados();

                listViewResultados.ItemClick += (sender, e) =>
                {

                    bool isValidGame = true;
                    Intent intent = new Intent();

                    // Maps the row's juego_id to a results activity. Navidad and Ninyo share the
                    // Nacional screen, and any other id leaves isValidGame false, so the tap does
                    // nothing.
                    switch (resultsScreenAdapter[e.Position].juego_id)
                    {
                        case (int)JuegoUtils.Juegos.Bonoloto:
                            intent = new Intent(Activity, typeof(ResultsBonoloto));
                            break;
                        case (int)JuegoUtils.Juegos.Euromillones:
                            intent = new Intent(Activity, typeof(ResultsEuromillones));
                            break;
                        case (int)JuegoUtils.Juegos.Primitiva:
                            intent = new Intent(Activity, typeof(ResultsPrimitiva));
                            break;
                        case (int)JuegoUtils.Juegos.Gordo:
                            intent = new Intent(Activity, typeof(ResultsElGordo));
                            break;
                        case (int)JuegoUtils.Juegos.Nacional:
                            intent = new Intent(Activity, typeof(ResultsLoteriaNacional));
                            break;
                        case (int)JuegoUtils.Juegos.Navidad:
                        case (int)JuegoUtils.Juegos.Ninyo:
                            intent = new Intent(Activity, typeof(ResultsLoteriaNacional));
                            break;
                        case (int)JuegoUtils.Juegos.Quiniela:
                            intent = new Intent(Activity, typeof(ResultsQuiniela));
                            break;
                        default:
                            isValidGame = false;
                            break;
                    }
                    if (isValidGame)
                    {
                        // The draw id travels as a string under "sorteoID". Because this uses the
                        // fragment's StartActivityForResult, request code 6 comes back to this
                        // fragment.
                        intent.PutExtra("sorteoID", resultsScreenAdapter[e.Position].id.ToString());
                        StartActivityForResult(intent, 6);
                    }
                };
                resultsSwipeRefreshLayout.Refresh += (a, b) =>
                {
                    ObtenerResultados();
                };

                return rootView;
            }
            else
            {
                return rootView;
            }
        }

        /// <summary>
        /// async void, so callers do not wait for it. The fragment may be detached by the time the
        /// await finishes.
        /// </summary>
        public async void ObtenerResultados()
        {

            resultadosList = await _service.ObtenerListaResultados(false);

            // After detaching, Activity is null and can't serve as the Context for saving or for
            // the adapter, so only the spinner is stopped.
            if (Activity == null)
            {
                resultsSwipeRefreshLayout.Refreshing = false;
                return;
            }

            if (resultadosList != null)
            {
                // An empty list and a null result (below) both show imageSinResultados and hide
                // the list.
                if (resultadosList.Count == 0)
                {

                    imageSinResultados.Visibility = ViewStates.Visible;
                    listViewResultados.Visibility = ViewStates.Gone;

                }
                else
                {

                    // Only non-empty lists are saved, so a failed or empty fetch keeps the
                    // previous saved copy for RecuperarResultadosBD.
                    BD.saveResultadosList(JSON.SerializeJSON(resultadosList), Activity);
                    BD.hasResultadosListSaved(Activity);

                    listViewResultados.Visibility = ViewStates.Visible;
                    imageSinResultados.Visibility = ViewStates.Gone;

                    listViewResultados = rootView.FindViewById<ListView>(Resource.Id.listViewResults);

                    resultsScreenAdapter = new ResultsScreenAdapter(Activity, resultadosList);
                    listViewResultados.Adapter = resultsScreenAdapter;
                }
            }
            else
            {
                imageSinResultados.Visibility = ViewStates.Visible;
                listViewResultados.Visibility = ViewStates.Gone;
            }
            resultsSwipeRefreshLayout.Refreshing = false;
        }

        /// <summary>
        /// Loads the list that ObtenerResultados saved on the device, if any. It needs
        /// listViewResultados, so it runs only after the view lookups in OnCreateView.
        /// </summary>
        public void RecuperarResultadosBD()
        {
            if (BD.hasResultadosListSaved(Activity))
            {
                resultsScreenAdapter = new ResultsScreenAdapter(Activity, BD.getResultadosList(Activity));
                listViewResultados.Adapter = resultsScreenAdapter;
            }
        }

    }
}
