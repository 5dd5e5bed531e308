/*
 * Shows one path read from its JSON file in app data: its name, description, a completion score
 * and one row per task. A Task_ControlView over the wall container adds and edits tasks and is
 * given LoadPath as a callback, so the screen can be rebuilt from the file. Back is offered to
 * that control before the screen is left.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MyPath.Class;
using Newtonsoft.Json;
using System.IO;
using System.Linq;
using Xamarin.Essentials;

namespace MyPath.Activities
{
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Path_Activity : Activity
    {
        /// <summary>
        /// Kept for the whole life of the screen, because LoadPath and both task actions build the
        /// file name from it.
        /// </summary>
        string id;
        Task_ControlView task_ControlView;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_path);
            // "ID" is the path's number, the n of its "<n>.fentefen" file.
            id = Intent.GetStringExtra("ID");
            // Created before the first LoadPath because the task rows' handlers call into it.
            // LoadPath is passed in so that the control can call it again later.
            task_ControlView = new Task_ControlView(FindViewById<LinearLayout>(Resource.Id.WallListContainer), this, LoadPath);
            FindViewById<RelativeLayout>(Resource.Id.path_AddTask_RelativeLayout).Click += delegate { task_ControlView.CreatePathTask(id); };
            LoadPath();
        }

        /// <summary>
        /// Shows the path's name, description, score and tasks; without its file it goes to Home.
        /// </summary>
        void LoadPath()
        {
            // Checked on every load, including loads started later through the control's callback.
            // Without the check the reader below would throw on a missing file.
            if (!File.Exists(Path.Combine(FileSystem.AppDataDirectory, id + ".fentefen")))
            {
                StartActivity(new Intent(this, typeof(Home_Activity)));
                Finish();
                return;
            }
            PathValuesClass pathValues;
            using (StreamReader reader = new StreamReader(Path.Combine(FileSystem.AppDataDirectory, id + ".fentefen")))
            {
                pathValues = JsonConvert.DeserializeObject<PathValuesClass>(reader.ReadToEnd());
                reader.Close();
            }
            FindViewById<TextView>(Resource.Id.path_Name_TextView).Text = pathValues.path_name;
            FindViewById<TextView>(Resource.Id.path_Description_TextView).Text = pathValues.path_description;
            // The same score as Home's list: done tasks in whole percent, 0 with no tasks.
            int middleScore = pathValues.tasks.Count() > 0 ? pathValues.tasks.FindAll(task => task.task_status).Count() * 100 / pathValues.tasks.Count() : 0;
            // For example, 2 of 3 tasks done gives 2 * 100 / 3 = 66 with integer division. A
            // complete path hides the bar and shows the done text in place of the percent.
            FindViewById<ProgressBar>(Resource.Id.path_Score_ProgressBar).Visibility = pathValues.complete ? ViewStates.Gone : ViewStates.Visible;
            FindViewById<ProgressBar>(Resource.Id.path_Score_ProgressBar).Progress = middleScore;
            FindViewById<TextView>(Resource.Id.path_Score_TextView).Text = pathValues.complete ? "It's done🎉" : middleScore + "%";

            LinearLayout list = FindViewById<LinearLayout>(Resource.Id.path_Tasks_LinearLayout);
            // Cleared first because LoadPath runs again on the same screen; without this every row
            // would be added a second time.
            list.RemoveAllViews();
            foreach (TaskValueClass task in pathValues.tasks)
            {
                View view = LayoutInflater.From(this).Inflate(Resource.Layout.path_task_item, null, false);
                view.FindViewById<TextView>(Resource.Id.path_task_Name_TextView).Text = task.task_name;
                view.FindViewById<TextView>(Resource.Id.path_task_Date_TextView).Text = task.task_status ? "Done" : "Expected date : " + task.task_expect_to_do;
                // Each row opens its task in the control's editor, identified by the task id and
                // this path's id.
                view.Click += delegate { task_ControlView.LoadEditPathTask(task.task_id, id); };
                list.AddView(view);
            }
        }

        /// <summary>
        /// Back closes the task panel's layers first, then opens Home and finishes this screen.
        /// </summary>
        public override void OnBackPressed()
        {
            // The screen is left only when ControlView_Back returns false, meaning there was no
            // panel layer left to close.
            if (!task_ControlView.ControlView_Back())
            {
                StartActivity(new Intent(this, typeof(Home_Activity)));
                Finish();
            }
        }
    }
}
