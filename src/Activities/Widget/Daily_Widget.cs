/*
 * Drives the home-screen list of today's items. DailyWidgetService gives each widget a
 * DailyListProvider, which gathers today's daily tasks from the Day_ file named by today's date
 * plus every path task expected today, and encodes each row's source in an ID string. Tapping a
 * row broadcasts that ID back to Daily_Widget. OnReceive flips the matching task's status in its
 * file and asks both this widget and Path_Widget to reload their lists. The title opens
 * Daily_Activity and the add button opens AddDailtTask_Activity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Net;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using MyPath.Activities.Daily;
using MyPath.Class;
using Newtonsoft.Json;
using Nancy.Json;
using Xamarin.Essentials;

namespace MyPath.Activities.Widget
{
    [BroadcastReceiver(Label = "My day list widget")]
    [IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
    [MetaData("android.appwidget.provider", Resource = "@xml/daily_provider")]
    public class Daily_Widget : AppWidgetProvider
    {
        public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
        {

            foreach (var widgetId in appWidgetIds)
            {
                var widgetView = new RemoteViews(Android.App.Application.Context.PackageName, Resource.Layout.daily_widget);
                Intent add_intent = new Intent(context, typeof(AddDailtTask_Activity));
                // The add button starts AddDailtTask_Activity directly; it does not go through a
                // broadcast.
                PendingIntent add_pintent = PendingIntent.GetActivity(context, 0, add_intent, 0);
                widgetView.SetOnClickPendingIntent(Resource.Id.addbutton, add_pintent);


                // One broadcast template serves the whole list. Each row's fill-in intent adds its
                // ID, and the custom FENTEFEN action lets OnReceive tell row taps apart from the
                // host's update broadcasts.
                Intent clickIntentTemplate = new Intent(context, typeof(Daily_Widget));
                clickIntentTemplate.SetAction("FENTEFEN");
                PendingIntent clickPendingIntentTemplate = PendingIntent.GetBroadcast(context, 0, clickIntentTemplate, 0);
                Intent back_intent = new Intent(context, typeof(Daily_Activity));
                PendingIntent back_pintent = PendingIntent.GetActivity(context, 0, back_intent, 0);
                widgetView.SetOnClickPendingIntent(Resource.Id.LblTitle, back_pintent);

                var svcIntent = new Intent(context, typeof(DailyWidgetService));
                svcIntent.SetPackage(context.PackageName);
                svcIntent.PutExtra(AppWidgetManager.ExtraAppwidgetId, widgetId);
                // Intents that differ only in extras count as equal on Android. Giving the service
                // intent its own URI as data makes each widget's intent distinct, so each widget
                // gets a factory of its own.
                svcIntent.SetData(Android.Net.Uri.Parse(svcIntent.ToUri(IntentUriType.AndroidAppScheme)));
                widgetView.SetRemoteAdapter(Resource.Id.listView1, svcIntent);
                widgetView.SetPendingIntentTemplate(Resource.Id.listView1, clickPendingIntentTemplate);
                appWidgetManager.UpdateAppWidget(widgetId, widgetView);
                // Asks the factories to rebuild their rows from the files now that the views are
                // bound.
                appWidgetManager.NotifyAppWidgetViewDataChanged(appWidgetIds, Resource.Id.listView1);
            }
        }
        public override void OnReceive(Context context, Intent intent)
        {
            // Row IDs are D_<taskId> for a daily task and P_<taskId>_<pathId> for a path task, as
            // built in OnDataSetChanged.
            if ("FENTEFEN".Equals(intent.Action))
            {
                // For example, P_7_3 splits into P, 7 and 3, meaning task 7 in 3.fentefen. Only
                // path rows have a third part, and the && reads data[2] only after data[0] is P.
                string[] data = intent.GetStringExtra("ID").Split('_');
                // The path number comes from the tapped row, so the file it names must resolve
                // directly inside the app data folder before it is read.
                if (data[0] == "P" && IsInAppDataDirectory(System.IO.Path.Combine(FileSystem.AppDataDirectory, $"{data[2]}.fentefen")))
                {
                    PathValuesClass pathValuesClass = new PathValuesClass();
                    using (StreamReader streamReader = new StreamReader(System.IO.Path.Combine(FileSystem.AppDataDirectory, $"{data[2]}.fentefen")))
                    {
                        pathValuesClass = JsonConvert.DeserializeObject<PathValuesClass>(streamReader.ReadToEnd());
                        streamReader.Close();
                    }
                    // A row can outlive its task, deleted in the app after the list was built.
                    if (pathValuesClass.tasks.Exists(item => item.task_id == int.Parse(data[1])))
                    {
                        // Flips the task's status and stamps the change time; tapping the same row
                        // again flips it back.
                        pathValuesClass.tasks.Find(item => item.task_id == int.Parse(data[1])).task_status = !pathValuesClass.tasks.Find(item => item.task_id == int.Parse(data[1])).task_status;
                        pathValuesClass.tasks.Find(item => item.task_id == int.Parse(data[1])).task_modifydate = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                        pathValuesClass.last_change = DateTime.Now.ToString("yyyy/MM/dd");
                        // The task was just found, so the list is not empty here. If 3 of 3 tasks
                        // are done, the finish date is set and complete becomes true; unchecking
                        // one resets finishdate to - and complete to false.
                        if (pathValuesClass.tasks.FindAll(item => item.task_status).Count() == pathValuesClass.tasks.Count())
                        {
                            pathValuesClass.finishdate = DateTime.Now.ToString("yyyy/MM/dd  HH:mm");
                            pathValuesClass.complete = true;
                        }
                        else
                        {
                            pathValuesClass.finishdate = "-";
                            pathValuesClass.complete = false;
                        }
                        // The file is written under the pathid stored in the JSON, not under the
                        // tapped number, so the folder check is made again before writing.
                        string pathFile = System.IO.Path.Combine(FileSystem.AppDataDirectory, $"{pathValuesClass.pathid}.fentefen");
                        if (IsInAppDataDirectory(pathFile))
                            File.WriteAllText(pathFile, new JavaScriptSerializer().Serialize(pathValuesClass));
                    }
                    // Path_Widget lists the same tasks, so its lists are reloaded too. Any failure
                    // here is swallowed so that the Daily_Widget reload below still runs.
                    try
                    {
                        AppWidgetManager manager = AppWidgetManager.GetInstance(Android.App.Application.Context);
                        int[] ids = manager.GetAppWidgetIds(new Android.Content.ComponentName(Android.App.Application.Context, Java.Lang.Class.FromType(typeof(Path_Widget))));
                        foreach (var i in ids)
                            manager.NotifyAppWidgetViewDataChanged(i, Resource.Id.listView2);
                    }
                    catch { }
                }
                else if (data[0] == "D")
                {
                    // Daily rows always look in the file for the current date. If the day has
                    // changed since the list was built, the row's id is looked up in the new day's
                    // file, and nothing happens when that file does not exist.
                    if (File.Exists(System.IO.Path.Combine(FileSystem.AppDataDirectory, $"Day_{DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}.fentefen")))
                    {
                        DailyTasksValueClass dailyTasks = new DailyTasksValueClass();
                        using (StreamReader streamReader = new StreamReader(System.IO.Path.Combine(FileSystem.AppDataDirectory, $"Day_{DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}.fentefen")))
                        {
                            dailyTasks = JsonConvert.DeserializeObject<DailyTasksValueClass>(streamReader.ReadToEnd());
                            streamReader.Close();
                        }
                        // An id that is not in today's file leaves the file untouched.
                        if (dailyTasks.dailyTasks.Exists(item => item.taskId == int.Parse(data[1])))
                        {
                            dailyTasks.dailyTasks.Find(item => item.taskId == int.Parse(data[1])).status = !dailyTasks.dailyTasks.Find(item => item.taskId == int.Parse(data[1])).status;
                            dailyTasks.dailyTasks.Find(item => item.taskId == int.Parse(data[1])).modifyDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                            File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, $"Day_{DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}.fentefen"), new JavaScriptSerializer().Serialize(dailyTasks));
                        }

                    }
                }

                // This runs for every FENTEFEN broadcast, whatever the ID, so the list is redrawn
                // even when no file changed.
                try
                {
                    AppWidgetManager manager = AppWidgetManager.GetInstance(Android.App.Application.Context);
                    int[] ids = manager.GetAppWidgetIds(new Android.Content.ComponentName(Android.App.Application.Context, Java.Lang.Class.FromType(typeof(Daily_Widget))));
                    foreach (var i in ids)
                        manager.NotifyAppWidgetViewDataChanged(i, Resource.Id.listView1);
                }
                catch { }

            }

            // Passing the broadcast on lets the base provider still turn the host's update action
            // into OnUpdate.
            base.OnReceive(context, intent);
        }

        // Returns true only when the normalized path's folder is exactly the app data folder,
        // compared ordinally. For example, ../x.fentefen resolves outside it and fails, and so
        // does a file in a subfolder.
        private static bool IsInAppDataDirectory(string path)
        {
            // The trailing separator is trimmed because GetDirectoryName returns its folder
            // without one, and the two strings must match exactly.
            string baseDir = System.IO.Path.GetFullPath(FileSystem.AppDataDirectory).TrimEnd(System.IO.Path.DirectorySeparatorChar);
            string dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
            return string.Equals(dir, baseDir, StringComparison.Ordinal);
        }
    }

    /// <summary>
    /// The BIND_REMOTEVIEWS permission limits binding to the widget host.
    /// </summary>
    [Android.App.Service(Permission = "android.permission.BIND_REMOTEVIEWS", Exported = false)]
    public class DailyWidgetService : RemoteViewsService
    {
        public override IRemoteViewsFactory OnGetViewFactory(Intent intent)
        {
            return new DailyListProvider(this.ApplicationContext, intent);
        }
    }
    /// <summary>
    /// Supplies the rows of one widget's list. The rows live in daily, which OnDataSetChanged
    /// rebuilds, and the host reads Count and GetViewAt from it.
    /// </summary>
    public class DailyListProvider : Java.Lang.Object, RemoteViewsService.IRemoteViewsFactory
    {

        Context myContext;
        int widgetId;
        List<DailyWidgetValues> daily;



        public DailyListProvider(Context context, Intent intent)
        {
            // Uses the same key as AppWidgetManager.ExtraAppwidgetId; 0 is used when the extra is
            // missing. The id is copied into every row's fill-in.
            widgetId = intent.GetIntExtra("appWidgetId", 0);
            daily = new List<DailyWidgetValues>();
            myContext = context;
            // The rows are loaded during construction, so the list has content before the host
            // asks for a refresh.
            OnDataSetChanged();
        }

        public int Count => daily.Count;

        /// <summary>
        /// Ids are positions, so the same row can get a different id after a reload.
        /// </summary>
        public bool HasStableIds => false;

        /// <summary>
        /// Returning null lets the host show its default loading row.
        /// </summary>
        public RemoteViews LoadingView => null;

        public int ViewTypeCount => 1;

        public long GetItemId(int position) => position;

        public RemoteViews GetViewAt(int position)
        {
            var remoteView = new RemoteViews(myContext.PackageName, Resource.Layout.item_daily_Widget);
            Intent fillInIntent = new Intent();
            // The host merges this fill-in into the list's FENTEFEN template and broadcasts the
            // result to Daily_Widget.
            fillInIntent.PutExtra("ID", daily[position].id);
            fillInIntent.PutExtra("appWidgetId", widgetId);
            remoteView.SetOnClickFillInIntent(Resource.Id.layout_row, fillInIntent);
            remoteView.SetTextViewText(Resource.Id.text_daily_name, daily[position].title);
            // A done task shows the marked circle; an open task shows the empty outline.
            if (daily[position].status)
            {
                remoteView.SetImageViewResource(Resource.Id.stateImage, Resource.Drawable.checkbox_marked_circle);
            }
            else
            {
                remoteView.SetImageViewResource(Resource.Id.stateImage, Resource.Drawable.checkbox_blank_circle_outline);
            }

            return remoteView;
        }

        public void OnCreate()
        {
        }

        public void OnDataSetChanged()
        {
            // The list is cleared and refilled every time, so a reload after a tap shows the
            // file's new state.
            daily.Clear();
            List<TaskValueClass> tasks = new List<TaskValueClass>();
            List<DailyTask> dailyTasks = new List<DailyTask>();

            // Today's daily file is optional; without it only path tasks are listed.
            if (File.Exists(System.IO.Path.Combine(FileSystem.AppDataDirectory, "Day_" + DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".fentefen")))
            {
                DailyTasksValueClass dailyTask = new DailyTasksValueClass();
                using (StreamReader streamReader = new StreamReader(System.IO.Path.Combine(FileSystem.AppDataDirectory, $"Day_{DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)}.fentefen")))
                {
                    dailyTask = JsonConvert.DeserializeObject<DailyTasksValueClass>(streamReader.ReadToEnd());
                    streamReader.Close();
                }
                dailyTasks = dailyTask.dailyTasks;
            }


            DirectoryInfo info = new DirectoryInfo(System.IO.Path.Combine(FileSystem.AppDataDirectory));
            FileInfo[] Files = info.GetFiles();
            if (Files.Count() > 0)
            {
                List<PathValuesClass> paths = new List<PathValuesClass>();
                // Every file in app data except the profile, the notes and the day files is read
                // as a path file.
                foreach (FileInfo fileInfo in Files)

                    if (fileInfo.Name != "personalinfo.fentefen" && !fileInfo.Name.Contains("note") && !fileInfo.Name.Contains("Day_"))
                        using (StreamReader streamReader = new StreamReader(fileInfo.FullName))
                        {
                            paths.Add(JsonConvert.DeserializeObject<PathValuesClass>(streamReader.ReadToEnd()));
                            streamReader.Close();
                        }

                if (paths.Count() > 0)
                {
                    // A path task is listed when its expected date string equals today's date in
                    // yyyy/MM/dd. The test is plain string equality, so a date stored in any other
                    // format never matches.
                    foreach (PathValuesClass path in paths)
                        tasks.AddRange(path.tasks.FindAll(item => item.task_expect_to_do == DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)));
                }

            }


            // Daily tasks come first, then path tasks. Each id is prefixed so OnReceive can tell
            // the two kinds apart; for example, task 7 of path 3 becomes P_7_3.
            foreach (DailyTask t in dailyTasks)
                daily.Add(new DailyWidgetValues() { id = $"D_{t.taskId}", status = t.status, title = t.title });

            foreach (TaskValueClass t in tasks)
                daily.Add(new DailyWidgetValues() { id = $"P_{t.task_id}_{t.path_id}", status = t.task_status, title = t.task_name });


        }
        public void OnDestroy()
        {
        }
    }
}
