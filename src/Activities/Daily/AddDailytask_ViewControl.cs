/*
 * Appends a titled task to the JSON task list for the current local date, using a panel whose
 * visibility marks whether it is open. The constructor binds save and cancel. ShowAddTask clears
 * the title and shows the panel; OnBackPress hides it. A save loads the day's list if its file
 * exists, adds the task, rewrites the file, hides the panel, then calls the refresh callback.
 */
using System;
using System.Globalization;
using System.IO;
using Android.Views;
using Android.Widget;
using MyPath.Class;
using Nancy.Json;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MyPath.Activities.Daily
{
    /// <summary>
    /// The add-task panel: a title field with save and cancel. A saved task goes into today's day
    /// file, Day_yyyy-MM-dd.fentefen, which is created when missing.
    /// </summary>
    public class AddDailytask_ViewControl
    {
        LinearLayout limain;
        Action refresh;

        public AddDailytask_ViewControl(LinearLayout panel, Action refreshAction)
        {
            limain = panel;
            refresh = refreshAction;
            limain.FindViewById<Button>(Resource.Id.btnAddDailySave).Click += Save_Click;
            // Cancel reuses OnBackPress, and its returned flag is dropped here.
            limain.FindViewById<Button>(Resource.Id.btnAddDailyCancel).Click += (o, s) => OnBackPress();
        }

        public void ShowAddTask()
        {
            limain.FindViewById<EditText>(Resource.Id.txtAddDailyTitle).Text = "";
            limain.Visibility = ViewStates.Visible;
        }

        /// <summary>
        /// Hides an open panel and reports that the back press was used.
        /// </summary>
        public bool OnBackPress()
        {
            // False tells the host that Back is still unhandled, so it can close itself.
            if (limain.Visibility != ViewStates.Visible)
                return false;
            limain.Visibility = ViewStates.Gone;
            return true;
        }

        void Save_Click(object sender, EventArgs e)
        {
            string title = limain.FindViewById<EditText>(Resource.Id.txtAddDailyTitle).Text;
            if (title.Length < 1)
            {
                Toast.MakeText(limain.Context, "Please enter your task title", ToastLength.Short).Show();
                return;
            }

            // Invariant culture gives a four-digit year and two-digit month and day, matching the
            // day file name Daily_Calender_Activity builds from a tapped day.
            string filename = "Day_" + DateTime.Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".fentefen";
            DailyTasksValueClass day = new DailyTasksValueClass { filename = filename };
            // With no file yet, the new object keeps its empty list, so the first task gets id 1.
            if (File.Exists(Path.Combine(FileSystem.AppDataDirectory, filename)))
                day = JsonConvert.DeserializeObject<DailyTasksValueClass>(File.ReadAllText(Path.Combine(FileSystem.AppDataDirectory, filename)));

            // Ids follow the last entry, as Task_ControlView numbers a moved task.
            day.dailyTasks.Add(new DailyTask
            {
                taskId = day.dailyTasks.Count > 0 ? day.dailyTasks[day.dailyTasks.Count - 1].taskId + 1 : 1,
                title = title,
                status = false,
                createDate = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture),
            });
            // The whole day is written back, replacing the previous contents.
            File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, filename), new JavaScriptSerializer().Serialize(day));

            limain.Visibility = ViewStates.Gone;
            // Runs only after a successful write and after the panel is hidden.
            refresh.Invoke();
        }
    }
}
