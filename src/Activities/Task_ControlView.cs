/*
 * Drives one task editor panel inside a LinearLayout and reuses the same views for three modes,
 * kept in the mode field: '1' edits a daily task stored in a per-day JSON file, '2' edits a task
 * inside a path JSON file, and '3' adds one or more new tasks to a path. Each Load or Create
 * method reads its file from the app data directory, fills the shared fields (task, dTask,
 * pathValues, pTask, expectDate), sets mode and re-wires the view handlers. The handlers then read
 * and change those fields and write the whole object back as JSON, either through the Save methods
 * or through direct File.WriteAllText calls, and invoke the refresh callback afterwards. Dates go
 * through the calendar view, which reports the picked day back through RecieveDate.
 * ControlView_Back unwinds one layer per call: first the calendar, then the delete confirmation,
 * then the panel itself, saving the title on the way out.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using MyPath.Class;
using Nancy.Json;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks; using Task = System.Threading.Tasks.Task;
using Xamarin.Essentials;

namespace MyPath.Activities
{
    /// <summary>
    /// Holds the state of one editor across calls. Every public entry point overwrites the fields
    /// it needs, so only the most recently loaded task is edited at any time.
    /// </summary>
    public class Task_ControlView {
        /// <summary>
        /// Root of the editor. Every control is looked up inside it with FindViewById each time it
        /// is used rather than being cached.
        /// </summary>
        LinearLayout limain;
        /// <summary>
        /// '1' is a daily task, '2' is a path task being edited and '3' is a new path task. Before
        /// any load this holds the default char, which matches none of the mode branches, so those
        /// branches are skipped.
        /// </summary>
        char mode;
        Calender_ControlView calender_ControlView;
        /// <summary>
        /// Whole contents of the day file being edited. It is replaced on each load and again when
        /// SaveNewDailyData moves a task to another day.
        /// </summary>
        DailyTasksValueClass task = new DailyTasksValueClass();
        /// <summary>
        /// Day file the daily task was loaded from. SaveNewDailyData updates it after a move, so
        /// later status and delete writes go to the new file.
        /// </summary>
        string Filename = "";
        Context _context;
        /// <summary>
        /// Supplied by the owner and invoked after each write, so the owner can redraw its lists.
        /// </summary>
        Action refresh;
        /// <summary>
        /// Date chosen for a new path task in mode '3'. "-" means no date, the same marker that
        /// LoadEditPathTask tests in task_expect_to_do.
        /// </summary>
        string expectDate = "-";
        /// <summary>
        /// Daily task being edited, taken from task.dailyTasks by its id.
        /// </summary>
        DailyTask dTask = new DailyTask();
        /// <summary>
        /// Path task being edited. Its fields are copied back into the matching pathValues.tasks
        /// entry by id before saving.
        /// </summary>
        TaskValueClass pTask = new TaskValueClass();
        /// <summary>
        /// Whole path file contents, written back in full on every save.
        /// </summary>
        PathValuesClass pathValues = new PathValuesClass();
        /// <summary>
        /// Must run before any Load method, because it creates the calendar helper that every mode
        /// uses.
        /// </summary>
        public Task_ControlView(LinearLayout task_controls_linearlayout, Context context, Action refreshAction) {
            limain = task_controls_linearlayout;
            _context = context;
            // RecieveDate is passed as the callback, so a picked date is handled by whichever mode
            // is active when the calendar reports it.
            calender_ControlView = new Calender_ControlView(limain, context, RecieveDate);
            refresh = refreshAction;
            // The back control reuses the same unwinding as ControlView_Back. Its bool result is
            // ignored here.
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_Back_RelativeLayout).Click += (o,s) => {
                ControlView_Back();
            };
        }
        /// <summary>
        /// Undoes one layer per call and reports whether it handled anything. It returns true after
        /// closing the calendar, cancelling a delete prompt or hiding the panel, and false only
        /// when the panel is already hidden.
        /// </summary>
        public bool ControlView_Back() {
            // The keyboard is hidden for all three text fields first, whichever layer is closed
            // below.
            InputMethodManager inputMethodManager = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
            { // Close Keyboard
                inputMethodManager.HideSoftInputFromWindow(limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).WindowToken, 0);
                inputMethodManager.HideSoftInputFromWindow(limain.FindViewById<EditText>(Resource.Id.controls_Repeat_EditText).WindowToken, 0);
                inputMethodManager.HideSoftInputFromWindow(limain.FindViewById<EditText>(Resource.Id.controls_CountStart_EditText).WindowToken, 0);
            }
            // CloseCalender is called every time, and its result picks the branch. When it returns
            // true, the title and the delete control that OpenCalender_Click hid are restored for
            // the current mode.
            if (calender_ControlView.CloseCalender()) {
                { // Return to task controls
                    // The add mode never offers delete, so the control stays hidden there.
                    if (mode != '3') limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Visible;

                    switch (mode) {
                        case '1': limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Daily task"; break;
                        case '2': limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Edit path task"; break;
                        case '3': limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Add a task"; break;
                    }
                }
            }
            else if (limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility == ViewStates.Visible) { Cancel_Delete_Click(null, null); }
            else if (limain.Visibility == ViewStates.Visible) {

                // Leaving the panel saves the title. In mode '1' the file is written only if the
                // text is non-empty and differs from dTask.title, so clearing the field keeps the
                // old title and nothing is written.
                if (mode == '1') { // Save changes to daily task data
                    if (limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text != dTask.title && limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text.Length > 0) {
                        dTask.title = limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text;
                        // The stored entry in task.dailyTasks is updated by id, so the serialized
                        // list carries the new title.
                        task.dailyTasks.Find(item => item.taskId == dTask.taskId).title = dTask.title;
                        // The target is task.filename from the loaded object, while the status and
                        // delete writes use Filename.
                        File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, task.filename), new JavaScriptSerializer().Serialize(task));
                        refresh.Invoke();
                    }
                }
                else if (mode == '2') {
                    // In mode '2' an empty or unchanged title keeps pTask.task_name, but the path
                    // file is rewritten and refresh is invoked in every case.
                    if (limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text.Length > 0 && limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text != pTask.task_name)
                        pTask.task_name = limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text;
                    pathValues.tasks.Find(item => item.task_id == pTask.task_id).task_name = pTask.task_name;
                    File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, pathValues.pathid + ".fentefen"), new JavaScriptSerializer().Serialize(pathValues));
                    refresh.Invoke();
                }
                // Mode '3' reaches here without saving, because new tasks are added only by
                // CreatePathTask_Click.
                limain.Visibility = ViewStates.Gone;
            }
            else return false;
            return true;
        }
        /// <summary>
        /// Prepares the panel for adding tasks to the path stored in pathId plus ".fentefen". It
        /// loads that file into pathValues, resets the title, date, repeat and count inputs, and
        /// wires the add-mode handlers.
        /// </summary>
        public void CreatePathTask(string pathId) {
            using (StreamReader reader = new StreamReader(System.IO.Path.Combine(FileSystem.AppDataDirectory, pathId + ".fentefen"))) {
                // The file is loaded first, so CreatePathTask_Click appends to the current
                // contents and numbers new ids from them.
                pathValues = JsonConvert.DeserializeObject<PathValuesClass>(reader.ReadToEnd());
                reader.Close();
            }

            // Clears any date chosen during a previous add.
            expectDate = "-";
            limain.Visibility = ViewStates.Visible;
            limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text = "";
            calender_ControlView.CloseCalender();
            limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Add a task";

            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_Countrbox_LinearLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<LinearLayout>(Resource.Id.loTaskControls_status_LinearLayout).Visibility = ViewStates.Visible;

            limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Gone;

            mode = '3';
            // Add mode shows no status box and no next-day button, so only the today shortcut and
            // the calendar can set expectDate.
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).Visibility = ViewStates.Gone;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Visible;
            // Each -= before += keeps a single subscription, even though these setup methods run
            // every time the panel opens. Removing a handler that was never attached does nothing.
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Click -= SetForToday;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Click += SetForToday;
            limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "When do you expect to do this this task ?";


            // Unchecking repeat here can fire RepeatPathTask_CheckedChange through an earlier
            // subscription, which resets the count controls too. The lines below set those
            // controls explicitly either way.
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskRepeat_CheckBox).Checked = false;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskRepeat_CheckBox).CheckedChange -= RepeatPathTask_CheckedChange;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskRepeat_CheckBox).CheckedChange += RepeatPathTask_CheckedChange;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Enabled = false;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Checked = false;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).CheckedChange -= CountPathTask_CheckedChange;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).CheckedChange += CountPathTask_CheckedChange;
            limain.FindViewById<Button>(Resource.Id.fragdbgContent_done_Button).Click -= CreatePathTask_Click;
            limain.FindViewById<Button>(Resource.Id.fragdbgContent_done_Button).Click += CreatePathTask_Click;
            limain.FindViewById<Button>(Resource.Id.fragdbgContent_cancel_Button).Click -= CancelPathTask_Click;
            limain.FindViewById<Button>(Resource.Id.fragdbgContent_cancel_Button).Click += CancelPathTask_Click;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Visibility = ViewStates.Visible;

            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Click -= OpenCalender_Click;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Click += OpenCalender_Click;
            // Defaults: the count starts at 0 and repeat is 1, and both fields stay disabled until
            // the matching box is checked.
            limain.FindViewById<EditText>(Resource.Id.controls_CountStart_EditText).Text = "0";
            limain.FindViewById<EditText>(Resource.Id.controls_CountStart_EditText).Enabled = false;
            limain.FindViewById<EditText>(Resource.Id.controls_Repeat_EditText).Text = "1";
            limain.FindViewById<EditText>(Resource.Id.controls_Repeat_EditText).Enabled = false;
        }
        /// <summary>
        /// Opens the editor on the daily task with id taskid inside the day file _filename, which
        /// is read from the app data directory into task.
        /// </summary>
        public void LoadDailyTaskEditor(int taskid, string _filename) {
            Filename = _filename;
            limain.Visibility = ViewStates.Visible;
            calender_ControlView.CloseCalender();
            limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Daily task";
            limain.FindViewById<LinearLayout>(Resource.Id.loTaskControls_status_LinearLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_Countrbox_LinearLayout).Visibility = ViewStates.Gone;
            // The file is read after the panel is shown. A missing file makes the StreamReader
            // constructor throw.
            using (StreamReader reader = new StreamReader(System.IO.Path.Combine(FileSystem.AppDataDirectory, Filename))) {
                task = JsonConvert.DeserializeObject<DailyTasksValueClass>(reader.ReadToEnd());
                reader.Close();
            }

            limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<LinearLayout>(Resource.Id.loTaskControls_status_LinearLayout).Visibility = ViewStates.Gone;
            mode = '1';
            // List.Find returns null when no task has this id, and the dTask reads below would
            // then throw.
            dTask = task.dailyTasks.Find(item => item.taskId == taskid);

            // The status message checks done first, then due today, and otherwise shows the stored
            // date. Dates are compared as strings in yyyy/MM/dd form with the invariant culture,
            // so a stored createDate must use that zero-padded form to match.
            if (dTask.status) limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You've done it";
            else if (DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) == dTask.createDate) limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You have to do it today";
            else limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You have to do it on " + dTask.createDate;

            // The today shortcut is hidden when the task is already due today.
            if (DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) == dTask.createDate) limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Gone;
            else limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Click -= SetForToday;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Click += SetForToday;

            // mode and dTask are set before Checked is assigned. A change event raised by that
            // assignment through an earlier subscription therefore saves against the task that was
            // just loaded.
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).Visibility = ViewStates.Visible;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).Checked = dTask.status;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).CheckedChange -= StatusCheckBox_CheckedChange;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).CheckedChange += StatusCheckBox_CheckedChange;

            limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text = dTask.title;
            // Delete opens the confirmation overlay, and the same handler also serves path tasks.
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Click -= Delete_Daily_Task_Click;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Click += Delete_Daily_Task_Click;

            // The next-day shortcut is always shown for daily tasks. The path editor, by contrast,
            // hides it for undated or overdue tasks.
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Click -= MoveToNextDay;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Click += MoveToNextDay;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Click -= OpenCalender_Click;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Click += OpenCalender_Click;
        }
        /// <summary>
        /// Opens the editor on the path task with id taskId in the file pathId plus ".fentefen". It
        /// then picks the message and which date shortcuts to show from the task's status and
        /// task_expect_to_do.
        /// </summary>
        public void LoadEditPathTask(int taskId, string pathId) {
            using (StreamReader reader = new StreamReader(System.IO.Path.Combine(FileSystem.AppDataDirectory, pathId + ".fentefen"))) {
                pathValues = JsonConvert.DeserializeObject<PathValuesClass>(reader.ReadToEnd());
                reader.Close();
            }
            // The task is taken from the freshly loaded pathValues, so later saves match it in
            // that same list by task_id.
            pTask = pathValues.tasks.Find(item => item.task_id == taskId);

            limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Edit path task";
            calender_ControlView.CloseCalender();
            limain.Visibility = ViewStates.Visible;
            limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text = pTask.task_name;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_Countrbox_LinearLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<LinearLayout>(Resource.Id.loTaskControls_status_LinearLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_Countrbox_LinearLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Visible;
            mode = '2';
            // A done task always reads "You've done it", and its date only decides the shortcuts.
            // An undated task ("-") shows the today shortcut but not next-day, since there is no
            // date to advance.
            if (pTask.task_status) {
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You've done it";
                if (pTask.task_expect_to_do == "-") {
                    limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Visible;
                    limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Gone;
                }
                else {
                    // A task due today hides the today shortcut and keeps next-day.
                    if (DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) == pTask.task_expect_to_do) {
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Gone;
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Visible;
                    }
                    else {
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Visible;
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Visible;
                    }
                }
            }
            else {
                if (pTask.task_expect_to_do == "-") {
                    // An undated, unfinished task gets its own prompt, and only the today shortcut
                    // or the calendar can give it a date.
                    limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You have not selected a date to do this";
                    limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Visible;
                    limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Gone;
                }
                else {
                    if (DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture) == pTask.task_expect_to_do) {
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Gone;
                        limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You have to do it today";
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Visible;
                    }
                    else {
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Visible;
                        limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Visibility = ViewStates.Visible;
                        if (pTask.task_expect_to_do != "-")
                        {
                            // Splits the yyyy/MM/dd string into numbers so the date can be ordered
                            // against today. int.Parse throws if the stored text is not in that
                            // form.
                            string[] CreateDate = pTask.task_expect_to_do.Split('/');
                            int year = int.Parse(CreateDate[0]);
                            int month = int.Parse(CreateDate[1]);
                            int days = int.Parse(CreateDate[2]);
                            // Compares year, then month, then day, and the date counts as upcoming
                            // when today is on or before it. Example: a date in month 5, day 10 of
                            // the current year, with today at month 5, day 12, gives equal months
                            // and 12 <= 10 false, so the overdue text shows and next-day is
                            // hidden.
                            if (DateTime.Now.Year < year || (DateTime.Now.Year == year && (DateTime.Now.Month < month || (DateTime.Now.Month == month && DateTime.Now.Day <= days))))
                                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You have to do it on " + pTask.task_expect_to_do;
                            else
                            {
                                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You should have done it on " + pTask.task_expect_to_do;
                                limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Gone;
                            }
                        }
                    }
                }
            }

            // Handlers are re-wired on every load, in the same -=/+= way as in the other setup
            // methods.
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Click -= OpenCalender_Click;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_expecteddate_LinearLayout).Click += OpenCalender_Click;

            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Click -= Delete_Daily_Task_Click;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Click += Delete_Daily_Task_Click;

            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Click -= MoveToNextDay;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Click += MoveToNextDay;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Click -= SetForToday;
            limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_toTodayCalendar_LinearLayout).Click += SetForToday;

            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).Visibility = ViewStates.Visible;
            // As in the daily editor, mode and pTask are already set, so a change event raised by
            // this assignment saves the status of the task just loaded.
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).Checked = pTask.task_status;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).CheckedChange -= StatusCheckBox_CheckedChange;
            limain.FindViewById<CheckBox>(Resource.Id.controls_TaskStatus_CheckBox).CheckedChange += StatusCheckBox_CheckedChange;
        }

        /// <summary>
        /// Adds one day to the task's date and saves. A day past the month's length rolls to day 1
        /// of the next month, and month 13 rolls to January of the next year: day 31 of month 12
        /// becomes day 1 of month 1, year plus one. DateTime.DaysInMonth accounts for leap-year
        /// Februaries.
        /// </summary>
        private void MoveToNextDay(object sender, EventArgs e) {
            if (mode == '1') {
                string[] CreateDate = dTask.createDate.Split("/");
                int days = int.Parse(CreateDate[2]);
                int month = int.Parse(CreateDate[1]);
                int year = int.Parse(CreateDate[0]);
                days += 1;
                if (days > DateTime.DaysInMonth(year, month)) {
                    days = 1;
                    month = month + 1;
                    if (month > 12) {
                        month = 1;
                        year += 1;
                    }
                }
                // Pads to two digits so the result matches the yyyy/MM/dd strings compared
                // elsewhere: month 9 gives "09", and day 14 stays "14".
                string Month = month.ToString().Length == 1 ? string.Format("0{0}", month) : month.ToString();
                string Day = days.ToString().Length == 1 ? string.Format("0{0}", days) : days.ToString();
                dTask.createDate = string.Format("{0}/{1}/{2}", year, Month, Day);
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = string.Format("You have to do it on {0}/{1}/{2}", year, Month, Day);
                // SaveNewDailyData moves the task into the file of its new day. It is async void,
                // so the toast below can show before the move finishes.
                SaveNewDailyData();
                Toast.MakeText(global::Android.App.Application.Context, "Task moved to next day", ToastLength.Long).Show();
            }
            else if (mode == '2') {
                // The stored date must parse as yyyy/MM/dd here. LoadEditPathTask hides this
                // button for undated tasks.
                string[] CreateDate = pTask.task_expect_to_do.Split("/");
                int days = int.Parse(CreateDate[2]);
                int month = int.Parse(CreateDate[1]);
                int year = int.Parse(CreateDate[0]);
                days += 1;
                if (days > DateTime.DaysInMonth(year, month)) {
                    days = 1;
                    month++;
                    if (month > 12) {
                        month = 1;
                        year += 1;
                    }
                }
                string Month = month.ToString().Length == 1 ? string.Format("0{0}", month) : month.ToString();
                string Day = days.ToString().Length == 1 ? string.Format("0{0}", days) : days.ToString();
                dTask.createDate = string.Format("{0}/{1}/{2}", year, Month, Day);
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = string.Format("You have to do it on {0}/{1}/{2}", year, Month, Day);
                // pTask now holds the new date, and SaveNewPathData copies it into the matching
                // entry in pathValues.tasks.
                pTask.task_expect_to_do = string.Format("{0}/{1}/{2}", year, Month, Day);
                SaveNewPathData();
                Toast.MakeText(global::Android.App.Application.Context, "Task moved to next day", ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Sets today's date for the active mode. Daily tasks are moved to today's file and path
        /// tasks are saved. In add mode the date is only kept in expectDate until the task is
        /// created.
        /// </summary>
        private void SetForToday(object sender, EventArgs e) {
            if (mode == '1') {
                dTask.createDate = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "It's set for today";
                SaveNewDailyData();
                Toast.MakeText(global::Android.App.Application.Context, "Task set for today", ToastLength.Long).Show();
            }
            else if (mode == '2') {
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "It's set for today";
                pTask.task_expect_to_do = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                SaveNewPathData();
            }
            else if (mode == '3') {
                // Uses the same invariant yyyy/MM/dd form that LoadEditPathTask later compares
                // against today.
                expectDate = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture);
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You have to do it today";
            }
        }
        /// <summary>
        /// Hides the keyboard and the delete control, then hands the current date to the calendar.
        /// An empty string is passed when there is no date, which covers undated path tasks and
        /// every new task.
        /// </summary>
        private void OpenCalender_Click(object sender, EventArgs e) {
            InputMethodManager inputMethodManager = (InputMethodManager)_context.GetSystemService(Context.InputMethodService);
            inputMethodManager.HideSoftInputFromWindow(limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(limain.FindViewById<EditText>(Resource.Id.controls_Repeat_EditText).WindowToken, 0);
            inputMethodManager.HideSoftInputFromWindow(limain.FindViewById<EditText>(Resource.Id.controls_CountStart_EditText).WindowToken, 0);
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Choose a day";
            if (mode == '1') calender_ControlView.LoadCalender(dTask.createDate);
            else if (mode == '2') {
                if (pTask.task_expect_to_do == "-") calender_ControlView.LoadCalender("");
                else calender_ControlView.LoadCalender(pTask.task_expect_to_do);
            }
            else calender_ControlView.LoadCalender("");
        }

        /// <summary>
        /// Called by the calendar with the picked date. In mode '1', SaveNewDailyData splits the
        /// date on '/', so it must arrive in yyyy/MM/dd form.
        /// </summary>
        private void RecieveDate(string date) {
            limain.FindViewById<TextView>(Resource.Id.dbgFrag_Date_TextView).Text = "You have to do it on " + date;
            if (mode == '1') {
                // Saving moves the task to the picked day's file. The next-day shortcut is then
                // hidden and the title and delete control come back.
                dTask.createDate = date;
                SaveNewDailyData();
                limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Gone;
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Daily task";
                limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Visible;
            }
            else if (mode == '2') {
                pTask.task_expect_to_do = date;
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Edit path task";
                limain.FindViewById<LinearLayout>(Resource.Id.fragdbgContent_daysCalenderButton_LinearLayout).Visibility = ViewStates.Gone;
                limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Visible;
                SaveNewPathData();
            }
            else if (mode == '3') {
                // The date is only stored here. CreatePathTask_Click copies it into each new task.
                expectDate = date;
                limain.FindViewById<TextView>(Resource.Id.dbgFrag_Tiltle_TextView).Text = "Create a task";
            }
        }

        /// <summary>
        /// Adds the new task to pathValues, or several tasks when repeat is checked. It then writes
        /// the path file, refreshes the owner and closes the panel through ControlView_Back. An
        /// empty title only shows a toast, and nothing is saved.
        /// </summary>
        private async void CreatePathTask_Click(object sender, EventArgs e) {
            string text = limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text;
            if (text.Length < 1) {
                Toast.MakeText(_context, "Please enter your task title", ToastLength.Long).Show();
            }
            else {
                if (limain.FindViewById<CheckBox>(Resource.Id.controls_TaskRepeat_CheckBox).Checked) {
                    int start_counter = 0;
                    if (limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Checked)
                    {
                        // The count start falls back to 0 for an empty field. int.Parse throws on
                        // non-numeric text.
                        start_counter = limain.FindViewById<EditText>(Resource.Id.controls_CountStart_EditText).Text.Length > 0 ? int.Parse(limain.FindViewById<EditText>(Resource.Id.controls_CountStart_EditText).Text) : 0;
                    }
                    (sender as Button).Enabled = false;
                    // Done, cancel and back are disabled during the loop, so the panel can't be
                    // closed or submitted again while tasks are being added across awaits.
                    limain.FindViewById<Button>(Resource.Id.fragdbgContent_cancel_Button).Enabled = false;
                    limain.FindViewById<RelativeLayout>(Resource.Id.controls_Back_RelativeLayout).Enabled = false;
                    // The repeat count is read from the field again on every iteration, and an
                    // empty field means 1. Example: title "Run", repeat 3 and counting from 5 give
                    // "Run 5", "Run 6" and "Run 7". Without counting, all three are named "Run".
                    for (int i = 0; i < (limain.FindViewById<EditText>(Resource.Id.controls_Repeat_EditText).Text.Length > 0 ? int.Parse(limain.FindViewById<EditText>(Resource.Id.controls_Repeat_EditText).Text) : 1); i++) {
                        // Each id is the last list entry's id plus 1, or 1 for an empty list: with
                        // ids 1, 2 and 7 in that order, the new task gets 8. Each added task
                        // becomes the last entry, so repeated tasks get consecutive ids.
                        pathValues.tasks.Add(new TaskValueClass {
                            task_name = limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Checked ? string.Format("{0} {1}", text, start_counter) : text,
                            task_status = false,
                            task_createddate = DateTime.Now.ToString("yyyy/MM/dd HH:mm"),
                            task_expect_to_do = expectDate,
                            task_id = pathValues.tasks.Count() > 0 ? pathValues.tasks[pathValues.tasks.Count() - 1].task_id + 1 : 1,
                            path_id = pathValues.pathid
                        });
                        start_counter++;
                        // Yields so the UI thread can handle pending events between additions
                        // before the loop continues.
                        await Task.Run(() => { Thread.Sleep(0); });
                    }
                    (sender as Button).Enabled = true;
                    limain.FindViewById<Button>(Resource.Id.fragdbgContent_cancel_Button).Enabled = true;
                    limain.FindViewById<RelativeLayout>(Resource.Id.controls_Back_RelativeLayout).Enabled = true;
                }
                else {
                    // A single task uses the title exactly as typed, with no counter.
                    pathValues.tasks.Add(new TaskValueClass {
                        task_name = text,
                        task_status = false,
                        task_expect_to_do = expectDate,
                        task_createddate = DateTime.Now.ToString("yyyy/MM/dd HH:mm"),
                        task_id = pathValues.tasks.Count() > 0 ? pathValues.tasks[pathValues.tasks.Count() - 1].task_id + 1 : 1,
                        path_id = pathValues.pathid
                    });
                }
                // The file is written once, after all additions. refresh then runs before
                // ControlView_Back hides the panel, and in mode '3' that method saves nothing
                // further.
                File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, pathValues.pathid + ".fentefen"), new JavaScriptSerializer().Serialize(pathValues));
                refresh.Invoke();
                ControlView_Back();
            }
        }
        /// <summary>
        /// Cancel goes through the same unwinding as back: it closes the calendar if CloseCalender
        /// reports true, and otherwise hides the panel without adding anything.
        /// </summary>
        private void CancelPathTask_Click(object sender, EventArgs e) {
            ControlView_Back();
        }

        /// <summary>
        /// Repeat gates the count controls. Unchecking repeat disables and unchecks counting and
        /// resets the start to "0". Checking it enables the count box but leaves it unchecked, so
        /// the start field stays disabled.
        /// </summary>
        private void RepeatPathTask_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) {
            limain.FindViewById<TextView>(Resource.Id.controls_Repeat_EditText).Enabled = (sender as CheckBox).Checked;
            if (!(sender as CheckBox).Checked) {
                limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Enabled = false;
                limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Checked = false;
                limain.FindViewById<TextView>(Resource.Id.controls_CountStart_EditText).Text = "0";
                limain.FindViewById<TextView>(Resource.Id.controls_CountStart_EditText).Enabled = false;
            }
            else {
                limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Enabled = true;
                limain.FindViewById<CheckBox>(Resource.Id.controls_TaskCount_CheckBox).Checked = false;
                limain.FindViewById<TextView>(Resource.Id.controls_CountStart_EditText).Enabled = false;
            }
        }
        /// <summary>
        /// The start field is editable only while counting is checked.
        /// </summary>
        private void CountPathTask_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) {
            limain.FindViewById<TextView>(Resource.Id.controls_CountStart_EditText).Enabled = (sender as CheckBox).Checked;
        }
        /// <summary>
        /// Saves the status as soon as the box changes. Daily tasks write both dTask and its list
        /// entry to Filename. Path tasks go through SaveNewPathData, which also updates the path's
        /// completion.
        /// </summary>
        private void StatusCheckBox_CheckedChange(object sender, CompoundButton.CheckedChangeEventArgs e) {
            if (mode == '1') {
                dTask.status = task.dailyTasks.Find(item => item.taskId == dTask.taskId).status = (sender as CheckBox).Checked;
                File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, Filename), new JavaScriptSerializer().Serialize(task));
                refresh.Invoke();
            }else if (mode == '2') {
                pTask.task_status = (sender as CheckBox).Checked;
                SaveNewPathData();
            }
        }
        /// <summary>
        /// Shows the confirmation overlay in black at alpha 170 of 255 over the editor, and hides
        /// the delete control until the prompt is answered.
        /// </summary>
        private void Delete_Daily_Task_Click(object sender, EventArgs e) {
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility = ViewStates.Visible;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).SetBackgroundColor(Color.Argb(170, 0, 0, 0));
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<Button>(Resource.Id.confirm_Yes_Button).Click -= Delete_Click;
            limain.FindViewById<Button>(Resource.Id.confirm_Yes_Button).Click += Delete_Click;
            limain.FindViewById<Button>(Resource.Id.confirm_No_Button).Click -= Cancel_Delete_Click;
            limain.FindViewById<Button>(Resource.Id.confirm_No_Button).Click += Cancel_Delete_Click;
        }
        /// <summary>
        /// Removes the current task by id from the loaded file object, writes the file, and hides
        /// both the overlay and the panel.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e) {
            if (mode == '1') {
                task.dailyTasks.Remove(task.dailyTasks.Find(item => item.taskId == dTask.taskId));
                File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, Filename), new JavaScriptSerializer().Serialize(task));
                limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility = ViewStates.Gone;
                limain.Visibility = ViewStates.Gone;
                refresh.Invoke();
            }
            else if(mode == '2') {
                pathValues.tasks.Remove(pathValues.tasks.Find(item => item.task_id == pTask.task_id));
                // Removing a task can complete the path. If every remaining task is done, the path
                // is marked complete with the current time; otherwise finishdate goes back to "-".
                // An empty list has 0 done out of 0, which counts as complete.
                if(pathValues.tasks.FindAll(item => item.task_status).Count() < pathValues.tasks.Count()) { 
                    pathValues.finishdate = "-";
                    pathValues.complete = false;
                }
                else { 
                    pathValues.finishdate = DateTime.Now.ToString("yyyy/MM/dd  HH:mm"); 
                    pathValues.complete = true; 
                }
                File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, pathValues.pathid + ".fentefen"), new JavaScriptSerializer().Serialize(pathValues));
                limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility = ViewStates.Gone;
                limain.Visibility = ViewStates.Gone;
                refresh.Invoke();
            }
            // The toast shows after either branch.
            Toast.MakeText(global::Android.App.Application.Context, "Task deleted successfully", ToastLength.Short).Show();
        }
        /// <summary>
        /// Closes the prompt and shows delete again. ControlView_Back calls this when the prompt is
        /// open.
        /// </summary>
        private void Cancel_Delete_Click(object sender, EventArgs e) {
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_ConfirmDelete_RelativeLayout).Visibility = ViewStates.Gone;
            limain.FindViewById<RelativeLayout>(Resource.Id.controls_DeleteTask_RelativeLayout).Visibility = ViewStates.Visible;
        }
        /// <summary>
        /// Moves the daily task into the day file named by its current createDate. It is first
        /// removed from the file it was loaded from, then added to the target file. The target's
        /// name pads month and day to two digits: month 3 and day 5 give "03" and "05", as in
        /// Day_YYYY-03-05.fentefen.
        /// </summary>
        private async void SaveNewDailyData() {
            // Yields once before the move. Because the method is async void, the caller continues
            // from this point and does not wait for the files to be written.
            await Task.Run(() => { System.Threading.Thread.Sleep(0); });

            string[] CreateDate = dTask.createDate.Split("/");
            int days = int.Parse(CreateDate[2]);
            int month = int.Parse(CreateDate[1]);
            int year = int.Parse(CreateDate[0]);
            string Month = month.ToString().Length == 1 ? string.Format("0{0}", month) : month.ToString();
            string Day = days.ToString().Length == 1 ? string.Format("0{0}", days) : days.ToString();
            // The task is removed from the source file first. Picking the same day therefore
            // rewrites the file without the task, then re-adds it at the end with a new id.
            task.dailyTasks.Remove(task.dailyTasks.Find(item => item.taskId == dTask.taskId));
            File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, Filename), new JavaScriptSerializer().Serialize(task));
            if (!File.Exists(System.IO.Path.Combine(FileSystem.AppDataDirectory, string.Format("Day_{0}-{1}-{2}.fentefen", year, Month, Day)))) {
                // For a new day file, the same task object is reused: it is cleared, renamed to
                // the target file, and its only task gets id 1.
                task.dailyTasks.Clear();
                task.filename = string.Format("Day_{0}-{1}-{2}.fentefen", year, Month, Day);
                dTask.taskId = 1;
                task.dailyTasks.Add(dTask);
                File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, string.Format("Day_{0}-{1}-{2}.fentefen", year, Month, Day)), new JavaScriptSerializer().Serialize(task));
            }
            else {
                // For an existing day file, its contents replace task, and the moved task gets the
                // last id there plus 1, or 1 if the file has no tasks.
                task.dailyTasks.Clear();
                using (StreamReader reader = new StreamReader(System.IO.Path.Combine(FileSystem.AppDataDirectory, string.Format("Day_{0}-{1}-{2}.fentefen", year, Month, Day)))) {
                    task = JsonConvert.DeserializeObject<DailyTasksValueClass>(reader.ReadToEnd());
                    reader.Close();
                }
                await Task.Run(() => { System.Threading.Thread.Sleep(0); });
                dTask.taskId = task.dailyTasks.Count > 0 ? task.dailyTasks[task.dailyTasks.Count() - 1].taskId + 1 : 1;
                task.dailyTasks.Add(dTask);
                await Task.Run(() => { System.Threading.Thread.Sleep(0); });
                File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, task.filename), new JavaScriptSerializer().Serialize(task));
            }
            // Later writes from this editor go to the day the task now lives in.
            Filename = task.filename;
            refresh.Invoke();
        }
        /// <summary>
        /// Copies the title, date and status from pTask into the entry with the same id, recomputes
        /// the path's completion, writes the whole path file and refreshes. The title is taken from
        /// the field only when it is non-empty and changed.
        /// </summary>
        private async void SaveNewPathData() {
            
            if (limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text.Length > 0 && limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text != pTask.task_name)
                pTask.task_name = limain.FindViewById<EditText>(Resource.Id.controls_Title_EditText).Text;
            pathValues.tasks.Find(item => item.task_id == pTask.task_id).task_expect_to_do = pTask.task_expect_to_do;
            pathValues.tasks.Find(item => item.task_id == pTask.task_id).task_name = pTask.task_name;
            pathValues.tasks.Find(item => item.task_id == pTask.task_id).task_status = pTask.task_status;
            pathValues.tasks.Find(item => item.task_id == pTask.task_id).path_id = pathValues.pathid;

            // Uses the same completion rule as Delete_Click: the path is complete only when the
            // count of done tasks equals the total, so a single unfinished task resets finishdate
            // to "-".
            if (pathValues.tasks.FindAll(item => item.task_status).Count() < pathValues.tasks.Count()) {
                pathValues.finishdate = "-";
                pathValues.complete = false;
            }
            else {
                // The completion time has two spaces between date and time, the same format that
                // Delete_Click writes.
                pathValues.finishdate = DateTime.Now.ToString("yyyy/MM/dd  HH:mm");
                pathValues.complete = true;
            }

            await Task.Run(() => { Thread.Sleep(0); });

            File.WriteAllText(System.IO.Path.Combine(FileSystem.AppDataDirectory, pathValues.pathid + ".fentefen"), new JavaScriptSerializer().Serialize(pathValues));
            
            refresh.Invoke();
        }
    }
}
