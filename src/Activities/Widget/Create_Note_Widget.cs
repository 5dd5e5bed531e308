/*
 * A home-screen widget that, on each update, gives every instance two buttons: one opens the notes
 * list and the other opens the note editor for a new, unnamed note.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace MyPath.Activities.Widget
{
    [BroadcastReceiver(Label = "My Path new note")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/create_note_provider")]
    public class Create_Note_Widget : AppWidgetProvider
    {
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {
            foreach (var widgetId in appWidgetIds)
            {
                Intent notes_intent = new Intent(context, typeof(Notes_Activity));
                // Both pending intents use request code 0, but they target different activities,
                // so they stay distinct and do not replace each other.
                PendingIntent notes_pendint = PendingIntent.GetActivity(context, 0, notes_intent, 0);

                Intent editor_intent = new Intent(context, typeof(NoteEditor_Activity));
                // The extras tell the editor to open in new-note mode with no file name.
                editor_intent.PutExtra("mode", "new");
                editor_intent.PutExtra("filename", "");
                PendingIntent editor_pendint = PendingIntent.GetActivity(context, 0, editor_intent, 0);

                var widgetView = new RemoteViews(context.PackageName, Resource.Layout.new_note_Widget);
                widgetView.SetOnClickPendingIntent(Resource.Id.addnew, editor_pendint);
                widgetView.SetOnClickPendingIntent(Resource.Id.mynotes, notes_pendint);
                // The same view with both click targets is pushed to each widget ID in the update.
                appWidgetManager.UpdateAppWidget(widgetId, widgetView);
            }
        }
    }
}
