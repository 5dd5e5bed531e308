/*
 * Drives the home-screen list of paths. WidgetService gives each widget a ListProvider for its
 * rows, and the title opens Home. A tapped row sends a FENTEFEN broadcast back to Path_Widget,
 * which reloads that widget's list and opens Path_Activity for the tapped ID.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MyPath.Class;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MyPath.Activities.Widget
{
    [BroadcastReceiver(Label = "My Path goals list widget")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/path_provider")]
    public class Path_Widget : AppWidgetProvider
    {
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {

            foreach (var widgetId in appWidgetIds)
            {
                var widgetView = new RemoteViews(Android.App.Application.Context.PackageName, Resource.Layout.path_widget);
                Intent clickIntentTemplate = new Intent(context, typeof(Path_Widget));
                clickIntentTemplate.SetAction("FENTEFEN");
                // This is the template for every row; OnReceive reads ID and the widget id from
                // the intent merged with a row's fill-in.
                PendingIntent clickPendingIntentTemplate = PendingIntent.GetBroadcast(context, 0, clickIntentTemplate, 0);
                Intent back_intent = new Intent(context, typeof(Home_Activity));
                PendingIntent back_pintent = PendingIntent.GetActivity(context, 0, back_intent, 0);
                widgetView.SetOnClickPendingIntent(Resource.Id.itemsTitle, back_pintent);

                var svcIntent = new Intent(context, typeof(WidgetService));
                svcIntent.SetPackage(context.PackageName);
                svcIntent.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                // Extras alone do not make two intents differ, so the intent's own URI becomes its
                // data to keep each widget's service intent distinct.
                svcIntent.SetData(Android.Net.Uri.Parse(svcIntent.ToUri(IntentUriType.AndroidAppScheme)));
                widgetView.SetRemoteAdapter(Resource.Id.listView2, svcIntent);
                widgetView.SetPendingIntentTemplate(Resource.Id.listView2, clickPendingIntentTemplate);
                appWidgetManager.UpdateAppWidget(widgetId, widgetView);
                appWidgetManager.NotifyAppWidgetViewDataChanged(appWidgetIds, Resource.Id.listView2);
            }

        }
        public override void OnReceive(Context context, Intent intent)
        {
            if ("FENTEFEN".Equals(intent.Action))
            {
                Task.Run(() => System.Threading.Thread.Sleep(1)).Wait();
                AppWidgetManager manager = AppWidgetManager.GetInstance(context);
                // Reloads only the widget whose row was tapped, using the id from the fill-in; 0
                // is used when that extra is missing.
                manager.NotifyAppWidgetViewDataChanged(intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0), Resource.Id.listView2);

                Intent editor_intent = new Intent(context, typeof(Path_Activity));
                // NewTask is needed because a receiver's context is not an activity and cannot
                // start one into an existing task.
                editor_intent.SetFlags(ActivityFlags.NewTask);
                // Path_Activity takes ID as the path number that names its file.
                editor_intent.PutExtra("ID", intent.GetStringExtra("ID"));
                editor_intent.PutExtra("appWidgetId", intent.GetIntExtra(AppWidgetManager.ExtraAppwidgetId, 0));
                context.StartActivity(editor_intent);
            }
            // base.OnReceive still turns the host's update broadcast into OnUpdate.
            base.OnReceive(context, intent);
        }
    }

    [Android.App.Service(Permission = "android.permission.BIND_REMOTEVIEWS", Exported = false)]
    public class WidgetService : RemoteViewsService
    {
        public override IRemoteViewsFactory OnGetViewFactory(Intent intent)
        {
            return new ListProvider(this.ApplicationContext, intent);
        }
    }
}
