/*
 * Shows the game with the largest jackpot on a home-screen widget and opens another app when the
 * widget is tapped. OnUpdate starts CrearWidget, which first awaits ObtenerBoteAsync to fetch the
 * games and store the winner in _juegoElegido. BuildRemoteViews then fills the layout from that
 * field and attaches the tap broadcast. A tap sends AnnouncementClick back to this receiver, and
 * OnReceive launches the app by package name. SetTextViewText reads _juegoElegido, so it must run
 * only after the await in CrearWidget has completed.
 */
using System;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.Widget;
using Android.OS;
using RalsaRex.Utils;
using CalnoNex.Services;
using System.Threading.Tasks;
using RalsaRex.Models;

namespace SelviRel
{
    [BroadcastReceiver(Label = "MiLoto Bote")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/appwidgetprovider")]
    public class AppWidget : AppWidgetProvider
    {
        // Action string carried by the tap broadcast; OnReceive compares incoming actions against
        // it to recognise a tap.
        private static string AnnouncementClick = "AnnouncementClickTag";
        private IWidgetService _service;
        private Juegos _juegoElegido;
        private RemoteViews _widgetView;

        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            CrearWidget(context, appWidgetManager, appWidgetIds);
        }

        private async void CrearWidget(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            await ObtenerBoteAsync();
            var widget = new ComponentName(context, Java.Lang.Class.FromType(typeof(AppWidget)).Name);
            // Passing the provider's ComponentName updates every instance of this widget, not only
            // the ids received.
            appWidgetManager.UpdateAppWidget(widget, BuildRemoteViews(context, appWidgetIds));
        }

        private RemoteViews BuildRemoteViews(Context context, int[] appWidgetIds)
        {
            var widgetView = new RemoteViews(context.PackageName, Resource.Layout.widget_layout);
            _widgetView = widgetView;

            SetTextViewText(widgetView);
            RegisterClicks(context, appWidgetIds, widgetView);

            return widgetView;
        }

        private async Task ObtenerBoteAsync()
        {
            _service = new CalnoNex.Services.WidgetService();
            var juegos = await _service.DameJuegosWidget();
            // Starting at 0 means a game is kept only if its jackpot is strictly greater than zero
            // and than all earlier ones, so ties keep the first game; for bote values "3000000",
            // "5000000", "5000000" the second game wins.
            int botegrande = 0;
            // If no game has a positive jackpot, this empty Juegos is what gets stored and
            // displayed.
            Juegos juegoBuscado = new Juegos();

            foreach (Juegos juegoAux in juegos)
            {
                if (int.Parse(juegoAux.bote) > botegrande)
                {
                    botegrande = int.Parse(juegoAux.bote);
                    juegoBuscado = juegoAux;
                }

            }
            _juegoElegido = juegoBuscado;

        }

        private void SetTextViewText(RemoteViews widgetView)
        {
            // Shows the jackpot in whole millions through integer division, so "12500000" is
            // displayed as 12.
            widgetView.SetTextViewText(Resource.Id.bote, (int.Parse(_juegoElegido.bote) / 1000000).ToString());
            // The name comes from the chosen game's id and is shown in upper case.
            widgetView.SetTextViewText(Resource.Id.nombreJuegoWidget, JuegoUtils.ObtenerNombreSorteo(_juegoElegido.juego_id, true).ToUpper());
        }

        private void RegisterClicks(Context context, int[] appWidgetIds, RemoteViews widgetView)
        {
            var intent = new Intent(context, typeof(AppWidget));
            intent.SetAction("android.appwidget.action.APPWIDGET_UPDATE");
            intent.PutExtra("appWidgetIds", appWidgetIds);
            var pendingIntent = PendingIntent.GetBroadcast(context, 0, intent, PendingIntentFlags.UpdateCurrent);
            widgetView.SetOnClickPendingIntent(Resource.Id.widgetMain, GetPendingSelfIntent(context, AnnouncementClick));
        }

        private PendingIntent GetPendingSelfIntent(Context context, string action)
        {
            Intent intent = new Intent(context, typeof(AppWidget));
            intent.SetAction(action);

            return PendingIntent.GetBroadcast(context, 0, intent, 0);
        }

        public override void OnReceive(Context context, Intent intent)
        {
            base.OnReceive(context, intent);

            // Only the tap action is handled here; update broadcasts reach OnUpdate through
            // base.OnReceive.
            if (AnnouncementClick.Equals(intent.Action))
            {
                PackageManager manager = context.PackageManager;

                try
                {
                    var packageName = "calnonex.loteriacalnonex.com";
                    // Any exception from looking up or starting the launch activity is swallowed,
                    // so a failed tap simply does nothing.
                    var launchIntent = manager.GetLaunchIntentForPackage(packageName);
                    context.StartActivity(launchIntent);
                }
                catch { }
            }
        }
    }
}
