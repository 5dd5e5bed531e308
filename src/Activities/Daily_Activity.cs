/*
 * Shows today's daily list, a date title and the controls for adding and editing tasks, and can
 * post a notification listing what is still open today. OnCreate sends the user to MainActivity
 * when the personalinfo.fentefen profile is missing; otherwise FENTEFEN builds the view
 * controllers and starts TheTimer. RefreshList is the shared reload path, used by the timer, the
 * swipe gesture and the controllers as a callback. The timer field is cleared on every exit path
 * shown here so the loop stops. OnPause tells both home-screen widgets to reload their list data.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.App;
using AndroidX.DrawerLayout.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using MyPath.Activities.Daily;
using MyPath.Activities.Widget;
using MyPath.Class;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Essentials;
using static AndroidX.Core.App.NotificationCompat;

namespace MyPath.Activities
{
    [Activity(Theme = "@style/AppTheme_Daily", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Daily_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_daily);
            // Without a profile the screen is not set up at all; Finish closes it after
            // MainActivity is started.
            if (!File.Exists(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen")))
            {
                StartActivity(new Intent(this, typeof(MainActivity)));
                Finish();
            }
            else
                FENTEFEN();
        }
        protected override void OnPause()
        {
            // Each widget type has its own try block, so a failure while updating one still lets
            // the other be notified; errors are ignored.
            try
            {
                AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(this);
                int[] appWidgetIds = appWidgetManager.GetAppWidgetIds(new ComponentName(this, Java.Lang.Class.FromType(typeof(Path_Widget))));
                foreach (int appWidgetId in appWidgetIds)
                {
                    appWidgetManager.NotifyAppWidgetViewDataChanged(appWidgetId, Resource.Id.listView2);
                }
            }
            catch{ }
            try
            {
                AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(this);
                int[] appWidgetIds = appWidgetManager.GetAppWidgetIds(new ComponentName(this, Java.Lang.Class.FromType(typeof(Daily_Widget))));
                foreach (int appWidgetId in appWidgetIds)
                {
                    appWidgetManager.NotifyAppWidgetViewDataChanged(appWidgetId, Resource.Id.listView1);
                }
            }
            catch { }
            base.OnPause();
        }
        void FENTEFEN()
        {
            FindViewById<RelativeLayout>(Resource.Id.toolbar).Click += delegate { OnBackPressed(); };
            FindViewById<SwipeRefreshLayout>(Resource.Id.swifereshDaily).Refresh += Daily_Activity_Refresh;
            // The three controllers get RefreshList (and the list gets GoToEdit) as callbacks, so
            // they can reload or open editors without holding this activity's state.
            task_ControlView = new Task_ControlView(FindViewById<LinearLayout>(Resource.Id.WallListContainer), this, RefreshList);

            dailyControl = new AddDailytask_ViewControl(FindViewById<LinearLayout>(Resource.Id.dailyViewControl), RefreshList);
            loadDailyList = new DailyCalender_List_ViewControl(FindViewById<RelativeLayout>(Resource.Id.dailyloadlist), this, 0, GoToEdit);
            FindViewById<RelativeLayout>(Resource.Id.activeAdDailyTaskContainer).Click += delegate{ dailyControl.ShowAddTask(); };
            // The timer is stopped before leaving so the loop does not keep reloading a finished
            // screen.
            FindViewById<RelativeLayout>(Resource.Id.goToCalenderDaily).Click += delegate{ timer = false; StartActivity(new Intent(this, typeof(Daily_Calender_Activity))); Finish(); };
            FindViewById<RelativeLayout>(Resource.Id.sendFromDailyToNotificationContainer).Click += delegate { SendTaskToNotification(); };
            // Started last because each pass calls RefreshList, which needs loadDailyList to be
            // set.
            TheTimer();
        }

        /// <summary>
        /// Reloads at once, then waits a second on a pool thread before clearing the spinner so it
        /// stays visible briefly.
        /// </summary>
        async void Daily_Activity_Refresh(object sender, EventArgs e)
        {
            RefreshList();
            System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() => System.Threading.Thread.Sleep(1000));
            t.Start(); await t;
            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        public override void OnBackPressed()
        {
            // Back first closes an open task editor, then the add-task panel. The &&
            // short-circuits, so dailyControl is asked only when the editor did not handle it.
            // Only when neither did does the activity stop the timer and return home.
            if (!task_ControlView.ControlView_Back() && !dailyControl.OnBackPress())
            {
                timer = false; GC.Collect(); StartActivity(new Intent(this, typeof(Home_Activity))); Finish();
            }
        }
        /// <summary>
        /// Year, month and day are passed as invariant-culture zero-padded strings, so March gives
        /// "03" and the fifth day gives "05".
        /// </summary>
        void RefreshList()
        {
            loadDailyList.LoadList(DateTime.Now.ToString("yyyy", CultureInfo.InvariantCulture), DateTime.Now.ToString("MM", CultureInfo.InvariantCulture), DateTime.Now.ToString("dd", CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Set to false by the calendar and home navigations to end the TheTimer loop.
        /// </summary>
        bool timer = true;
        /// <summary>
        /// Loops until timer is false or the activity is destroyed, updating the date title and
        /// reloading the list every 150000 ms (2.5 minutes), so the date rolls over past midnight
        /// without a restart.
        /// </summary>
        async void TheTimer()
        {
            // The condition is checked only after each 150 s wait, so after timer is cleared the
            // loop can take up to one more wait to exit.
            while (timer && !IsDestroyed)
            {
                // DayOfWeek prints its English enum name, so the title reads as weekday, month
                // name from MonthName and day number.
                FindViewById<TextView>(Resource.Id.daily_data_title).Text = string.Format("{0}, {1} {2}", new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day).DayOfWeek, MonthName(DateTime.Now.Month), DateTime.Now.Day);

                RefreshList();
                System.Threading.Tasks.Task t = new System.Threading.Tasks.Task(() => System.Threading.Thread.Sleep(150000));
                t.Start(); await t;
            }
        }

        string MonthName(int month)
        {
            switch (month)
            {
                case 1: return "January";
                case 2: return "February";
                case 3: return "March";
                case 4: return "April";
                case 5: return "May";
                case 6: return "June";
                case 7: return "July";
                case 8: return "August";
                case 9: return "September";
                case 10: return "October";
                case 11: return "November";
                case 12: return "December";
            }
            // Reached only for values outside 1 to 12, which DateTime.Now.Month never produces.
            return "";
        }
        /// <summary>
        /// These three fields are null until FENTEFEN runs.
        /// </summary>
        AddDailytask_ViewControl dailyControl;
        DailyCalender_List_ViewControl loadDailyList;
        Task_ControlView task_ControlView;
        /// <summary>
        /// The data string is split on '_': "D_n" opens daily task n of today's file, and "P_n_x"
        /// opens path task n with x passed on. Other prefixes do nothing. int.Parse throws if n is
        /// not a number.
        /// </summary>
        void GoToEdit(string data)
        {
            // Closes the add-task panel first so it is not left open under the editor.
            dailyControl.OnBackPress();
            string[] d = data.Split('_');
            if (d[0] == "D")
            {
                // Day tasks live in one file per date, for example Day_2024-03-05.fentefen for that
                // day.
                task_ControlView.LoadDailyTaskEditor(int.Parse(d[1]), "Day_" + DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".fentefen");
            }
            else if (d[0] == "P")
            {
                task_ControlView.LoadEditPathTask(int.Parse(d[1]), d[2]);
            }
        }
        /// <summary>
        /// Collects today's unfinished tasks from two sources and posts them as one notification;
        /// nothing is posted when the list is empty.
        /// </summary>
        void SendTaskToNotification()
        {
            string note_status = "";
            CreateChannle();
            List<string> remindTaskList = new List<string>();
            List<TaskValueClass> remind_taskPath = new List<TaskValueClass>();
            List<DailyTask> dailyTasks = new List<DailyTask>();
            // Today's daily tasks are read only if today's Day_ file exists; otherwise dailyTasks
            // stays empty.
            if (File.Exists(Path.Combine(FileSystem.AppDataDirectory, "Day_" + DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".fentefen")))
            {
                DailyTasksValueClass dailyTasksValueClass = new DailyTasksValueClass();
                using (StreamReader sr = new StreamReader(Path.Combine(FileSystem.AppDataDirectory, "Day_" + DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".fentefen"))) { dailyTasksValueClass = Newtonsoft.Json.JsonConvert.DeserializeObject<DailyTasksValueClass>(sr.ReadToEnd()); sr.Close(); }
                dailyTasks = dailyTasksValueClass.dailyTasks;
            }
            DirectoryInfo directoryInfo = new DirectoryInfo(Path.Combine($"{FileSystem.AppDataDirectory}"));
            var files = directoryInfo.GetFiles();
            // With one file or fewer, no path files are scanned.
            if (files.Count() > 1)
            {
                List<PathValuesClass> pathValuesClasses = new List<PathValuesClass>();
                foreach (FileInfo file in files)
                {
                    // Every file in the app data folder is treated as a path except the profile
                    // and names containing "note" or "Day_".
                    if (file.Name != "personalinfo.fentefen" && !file.Name.Contains("note") && !file.Name.Contains("Day_"))
                    {
                        using (StreamReader sr = new StreamReader(file.FullName)) { pathValuesClasses.Add(Newtonsoft.Json.JsonConvert.DeserializeObject<PathValuesClass>(sr.ReadToEnd())); sr.Close(); }
                    }
                }
                if (pathValuesClasses.Count() > 0)
                {
                    foreach (PathValuesClass pathValuesClass in pathValuesClasses)
                    {
                        // Path tasks match only when task_expect_to_do equals today in
                        // "yyyy/MM/dd" form, with slashes rather than the dashes used in Day_ file
                        // names.
                        remind_taskPath.AddRange(pathValuesClass.tasks.FindAll(item => item.task_expect_to_do == DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture)));
                    }
                }
            }
            // Daily tasks come first in the list, then path tasks, each only when its status is
            // false.
            foreach (DailyTask v in dailyTasks)
            {
                if (v.status == false)
                    remindTaskList.Add(v.title);
            }
            foreach (TaskValueClass v in remind_taskPath)
            {
                if (v.task_status == false)
                    remindTaskList.Add(v.task_name);
            }

            
            // For example, three open tasks give "There are 3 things we need to do", a blank line,
            // then one "📌 " line per task.
            if (remindTaskList.Count() > 0)
            {
                if (remindTaskList.Count() == 1)
                    note_status = "There is only one thing we need to do";
                else
                    note_status = string.Format("There are {0} things we need to do", remindTaskList.Count());
                note_status += "\n\n";

                foreach (string item in remindTaskList)
                {
                    note_status += "📌 " + item + "\n";
                }

                var intent = new Intent(Android.App.Application.Context, typeof(Daily_Activity));
                var pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, 0, intent, 0);
                var builder = new NotificationCompat.Builder(Android.App.Application.Context, "DailyTasks")
                       .SetSmallIcon(Resource.Drawable.calendar_icon)
                       .SetColor((int)Android.Graphics.Color.White)
                       .SetContentTitle("Daily tasks")
                       .SetContentText(note_status)
                       .SetStyle(new NotificationCompat.BigTextStyle().BigText(note_status))
                       .SetContentIntent(pendingIntent)
                       .SetPriority(NotificationCompat.PriorityDefault);
                var notificationManager = NotificationManagerCompat.From(Android.App.Application.Context);
                // The fixed id means a later send replaces the earlier notification instead of
                // adding another.
                notificationManager.Notify(25562, builder.Build());

            }
        }
        /// <summary>
        /// Registers the "DailyTasks" channel that the builder posts to; it runs before each send,
        /// and a repeat call with the same id does not add a second channel.
        /// </summary>
        void CreateChannle()
        {
            var channel = new Android.App.NotificationChannel("DailyTasks", "Daily tasks", Android.App.NotificationImportance.Default);
            var notificationManager = (Android.App.NotificationManager)this.GetSystemService(Android.App.Activity.NotificationService);
            notificationManager.CreateNotificationChannel(channel);

        }
    }
}
