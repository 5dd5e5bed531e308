/*
 * Shows a panel that slides up over the screen and lists the tasks due on one day. The list merges
 * the day's own tasks, read from a "Day_year-month-day.fentefen" file, with tasks from the other
 * files in the app data directory whose expected date matches that day. The constructor wires the
 * top and bottom navigators to raise and lower the panel, and starts it lowered. LoadList stores
 * the date in y, m and d, rebuilds the rows with open tasks first and finished tasks under a
 * label, and sets the count text. Ticking a checkbox rewrites the matching file and calls LoadList
 * again with the stored date, so LoadList must run before any checkbox can act.
 */
using Android.App;
using Android.Content;
using Android.Animation;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.OS;
using MyPath.Activities;
using MyPath.Class;
using System.Security.Cryptography;
using Newtonsoft.Json;
using Nancy.Json;
using Application = Android.App.Application;
using Path = System.IO.Path;
using Debug = System.Diagnostics.Debug;

namespace MyPath.Activities.Daily
{
    public class DailyCalender_List_ViewControl
    {
        /// <summary>
        /// The whole panel that gets moved up and down; liList inside it holds the task rows.
        /// </summary>
        LinearLayout liMain;
        LinearLayout liList;
        Context _context;
        int displayHeight;
        /// <summary>
        /// Callback that receives a row key such as "D_9" or "P_4_17" when a task name is tapped.
        /// </summary>
        Action<string> Edit;
        TextView lbl;
        ObjectAnimator animator;
        /// <summary>
        /// True while the panel is raised; OnBackPress reads it to decide whether to consume the
        /// back press.
        /// </summary>
        bool isTop;
        /// <summary>
        /// Date of the last LoadList call; the checkbox handler uses it to find the day file and to
        /// reload the same day.
        /// </summary>
        string y = "", m = "", d = "";

        /// <summary>
        /// The height argument is the distance, in pixels, that the panel is moved down when
        /// lowered.
        /// </summary>
        public DailyCalender_List_ViewControl(RelativeLayout relative, Context context, int height , Action<string> editFunction)
        {
            liMain = relative.FindViewById<LinearLayout>(Resource.Id.li_ListViewMain);
            _context = context;
            displayHeight = height;
            Edit = editFunction;
            lbl = relative.FindViewById<TextView>(Resource.Id.lbl_count);
            liList = liMain.FindViewById<LinearLayout>(Resource.Id.li_list);

            relative.FindViewById<LinearLayout>(Resource.Id.li_navigator_top).Click += (o, s) =>
            {
                BringUp(300);
            };

            relative.FindViewById<LinearLayout>(Resource.Id.li_navigator_bottom).Click += (o, s) =>
            {
                BringDown(300);
            };

            // A zero duration places the panel in its lowered position at once, with no visible
            // slide.
            BringDown(0);
        }
        void BringDown(int time)
        {
            isTop = false;
            // Sets translationY to displayHeight, which pushes the panel down by that distance;
            // BringUp sets it back to 0.
            animator = ObjectAnimator.OfFloat(liMain, "translationY", displayHeight);
            animator.SetDuration(time);
            animator.Start();
        }

        void BringUp(int time)
        {
            isTop = true;
            animator = ObjectAnimator.OfFloat(liMain, "translationY", 0);
            animator.SetDuration(time);
            animator.Start();
        }

        /// <summary>
        /// Returns true when the back press lowered the panel, so the caller should not act on it;
        /// returns false when the panel was already lowered.
        /// </summary>
        public bool OnBackPress()
        {
            if (isTop)
            {
                BringDown(300);
                return true;
            }
            return false;
        }

        public void LoadList(string year, string month, string day)
        {
            // Clears the old rows first, so a reload from the checkbox handler does not stack
            // duplicate rows.
            liList.RemoveAllViews();
            y = year;
            m = month;
            d = day;
            DailyTasksValueClass daily = new DailyTasksValueClass();
            List<TaskValueClass> tasks = new List<TaskValueClass>();
            List<DailyTask> daily_task_list = new List<DailyTask>();
            // When the day has no file, daily_task_list stays empty and only plan tasks can
            // appear.
            if (File.Exists(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, $"Day_{year}-{month}-{day}.fentefen")))
            {
                using (var reader = new StreamReader(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, $"Day_{year}-{month}-{day}.fentefen")))
                {
                    daily = JsonConvert.DeserializeObject<DailyTasksValueClass>(reader.ReadToEnd());
                    reader.Close();
                }
                daily_task_list = daily.dailyTasks;
            }
            DirectoryInfo directory = new DirectoryInfo(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory));
            FileInfo[] files = directory.GetFiles();
            // The directory scan runs only when more than one file exists; with a single file, no
            // plan tasks are collected.
            if (files.Count() > 1)
            {
                List<PathValuesClass> path_values = new List<PathValuesClass>();
                foreach (var item in files)
                {
                    // Skips personalinfo.fentefen and any name containing "note" or "Day_". Every
                    // remaining file is deserialized as a PathValuesClass.
                    if (item.Name != "personalinfo.fentefen" && !(item.Name.Contains("note")) && !(item.Name.Contains("Day_")))
                    {
                        using (var reader = new StreamReader(item.FullName))
                        {
                            path_values.Add(JsonConvert.DeserializeObject<PathValuesClass>(reader.ReadToEnd()));
                            reader.Close();
                        }
                    }
                }
                if (path_values.Count() > 0)
                {
                    foreach (var items in path_values)
                    {
                        // An exact string comparison against "year/month/day", so the stored date
                        // must be padded the same way as the arguments; for example, a month
                        // stored as "05" does not match "5".
                        tasks.AddRange(items.tasks.FindAll(item => item.task_expect_to_do == $"{year}/{month}/{day}"));
                    }
                }
            }
            // The open section is built only when at least one daily or plan task is unfinished.
            if (daily_task_list.FindAll(item => item.status == false).Count() > 0 || tasks.FindAll(item => item.task_status == false).Count > 0)
            {
                for (int i = 0; i < daily_task_list.Count; i++)
                {
                    if (daily_task_list[i].status == false)
                    {
                        // Inflated with no parent and attached by AddView below, so each row is a
                        // fresh view.
                        View view = LayoutInflater.From(Application.Context).Inflate(Resource.Layout.task_list_item, null, false);
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Text = daily_task_list[i].title;
                        // TransitionName carries the row key, and the text and the checkbox get
                        // the same key so that both handlers can find the task.
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).TransitionName = $"D_{daily_task_list[i].taskId}";
                        // The removal before adding keeps at most one subscription of the handler
                        // on this view.
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click -= TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click += TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.lbl_distance).Text = $"Daily task";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).Checked = daily_task_list[i].status;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).TransitionName = $"D_{daily_task_list[i].taskId}";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange -= chb_task_list_item_view_CheckedChange;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange += chb_task_list_item_view_CheckedChange;
                        liList.AddView(view);
                    }
                }
                // Plan tasks come after all daily tasks within the open section.
                for (int i = 0; i < tasks.Count; i++)
                {
                    if (tasks[i].task_status == false)
                    {
                        View view = LayoutInflater.From(Application.Context).Inflate(Resource.Layout.task_list_item, null, false);
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Text = tasks[i].task_name;
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).TransitionName = $"P_{tasks[i].task_id}_{tasks[i].path_id}";
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click -= TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click += TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.lbl_distance).Text = $"From path";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).Checked = tasks[i].task_status;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).TransitionName = $"P_{tasks[i].task_id}_{tasks[i].path_id}";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange -= chb_task_list_item_view_CheckedChange;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange += chb_task_list_item_view_CheckedChange;
                        liList.AddView(view);
                    }
                }
            }
            // The finished label is added once, and only when at least one task is done, so a day
            // with only open tasks shows no label.
            if (daily_task_list.FindAll(item => item.status == true).Count() > 0 || tasks.FindAll(item => item.task_status == true).Count > 0)
            {
                View view_finished = LayoutInflater.From(Application.Context).Inflate(Resource.Layout.finished_label, null, false);
                liList.AddView(view_finished);
                // The finished section repeats the open-section row building, but keeps tasks
                // whose status is true.
                for (int i = 0; i < daily_task_list.Count; i++)
                {
                    if (daily_task_list[i].status == true)
                    {
                        View view = LayoutInflater.From(Application.Context).Inflate(Resource.Layout.task_list_item, null, false);
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Text = daily_task_list[i].title;
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).TransitionName = $"D_{daily_task_list[i].taskId}";
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click -= TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click += TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.lbl_distance).Text = $"Daily task";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).Checked = daily_task_list[i].status;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).TransitionName = $"D_{daily_task_list[i].taskId}";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange -= chb_task_list_item_view_CheckedChange;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange += chb_task_list_item_view_CheckedChange;
                        liList.AddView(view);
                    }
                }
                for (int i = 0; i < tasks.Count; i++)
                {
                    if (tasks[i].task_status == true)
                    {
                        View view = LayoutInflater.From(Application.Context).Inflate(Resource.Layout.task_list_item, null, false);
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Text = tasks[i].task_name;
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).TransitionName = $"P_{tasks[i].task_id}_{tasks[i].path_id}";
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click -= TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.txt_task_name_list_item).Click += TextTaskClickForEdit_Click;
                        view.FindViewById<TextView>(Resource.Id.lbl_distance).Text = $"From path";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).Checked = tasks[i].task_status;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).TransitionName = $"P_{tasks[i].task_id}_{tasks[i].path_id}";
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange -= chb_task_list_item_view_CheckedChange;
                        view.FindViewById<CheckBox>(Resource.Id.chb_task_list_item).CheckedChange += chb_task_list_item_view_CheckedChange;
                        liList.AddView(view);
                    }
                }
            }
            // The count covers open and finished tasks together; for example, 2 daily tasks plus 1
            // plan task give "3 Tasks", and a total of exactly 1 uses the singular "Task".
            if (daily_task_list.Count < 1 && tasks.Count < 1)
            {
                lbl.Text = "There is no task in this day";
            }
            else if (daily_task_list.Count + tasks.Count > 1)
            {
                lbl.Text = $"{daily_task_list.Count + tasks.Count} Tasks";
            }
            else if ((daily_task_list.Count + tasks.Count) == 1)
            {
                lbl.Text = $"{daily_task_list.Count + tasks.Count} Task";
            }
        }

        /// <summary>
        /// Forwards the row key of the tapped name to the edit callback, which has to parse the
        /// "D_" or "P_" form itself.
        /// </summary>
        private void TextTaskClickForEdit_Click(object sender, EventArgs e)
        {
            Edit(((TextView)sender).TransitionName);
        }

        private void chb_task_list_item_view_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e)
        {
            CheckBox chb = sender as CheckBox;
            // TransitionName doubles as the row key: "D_<taskId>" for a day's own task,
            // "P_<task_id>_<path_id>" for a plan task, so "P_4_17" reads task 4 from file
            // "17.fentefen" and "D_9" reads task 9 from the day file.
            string[] data = chb.TransitionName.Split('_');
            // The key's first part picks which file to update.
            if(data[0] == "P")
            {
                PathValuesClass myPathList = new PathValuesClass();
                using (var reader = new StreamReader(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, $"{data[2]}.fentefen")))
                {
                    myPathList = JsonConvert.DeserializeObject<PathValuesClass>(reader.ReadToEnd());
                    reader.Close();
                }
                // The task is found by the id in data[1]. Both its status and its modify time are
                // set from the checkbox state.
                myPathList.tasks.Find(item => item.task_id == int.Parse(data[1])).task_status = chb.Checked;
                myPathList.tasks.Find(item => item.task_id == int.Parse(data[1])).task_modifydate = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                myPathList.last_change = DateTime.Now.ToString("yyyy/MM/dd");

                // The plan counts as complete only when every task is checked. For example, 3 of 3
                // checked sets a finish date and complete = true, while 2 of 3 resets finishdate
                // to "-". A plan with no tasks also passes this test, because 0 equals 0.
                if (myPathList.tasks.FindAll(item => item.task_status == true).Count() == myPathList.tasks.Count())
                {
                    myPathList.finishdate = DateTime.Now.ToString("yyyy/MM/dd  HH:mm");
                    myPathList.complete = true;
                }
                else
                {
                    myPathList.finishdate = "-";
                    myPathList.complete = false;
                }

                // The plan is written back under its pathid and replaces the file's whole
                // contents.
                File.WriteAllText(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, $"{myPathList.pathid}.fentefen"), new JavaScriptSerializer().Serialize(myPathList));
            }
            else if(data[0] == "D")
            {
                // The day file is found from the date stored by the last LoadList call; if that
                // file is missing, the tick is not saved.
                if(File.Exists(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, $"Day_{y}-{m}-{d}.fentefen")))
                {
                    DailyTasksValueClass dailyTask = new DailyTasksValueClass();
                    using (var reader = new StreamReader(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, $"Day_{y}-{m}-{d}.fentefen")))
                    {
                        dailyTask = JsonConvert.DeserializeObject<DailyTasksValueClass>(reader.ReadToEnd());
                        reader.Close();
                    }
                    // The day task is located by the id in data[1], and its status and modify time
                    // are updated before the whole file is rewritten.
                    dailyTask.dailyTasks.Find(item => item.taskId == int.Parse(data[1])).status = chb.Checked;
                    dailyTask.dailyTasks.Find(item => item.taskId == int.Parse(data[1])).modifyDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm");
                    File.WriteAllText(Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, $"Day_{y}-{m}-{d}.fentefen"), new JavaScriptSerializer().Serialize(dailyTask));
                }
            }
            // Reloading rebuilds every row, so the ticked task moves between the open and finished
            // sections and the count text is updated.
            LoadList(y, m, d);
        }
    }
}
