/*
 * Exercises a path's screen, which is reached from Home's path row. Seed writes a profile and path
 * 1 and starts the app, and Open also taps the row. Path1 reloads the file on each use, so
 * assertions see what was last saved. The tests cover adding, editing, dating, moving and deleting
 * tasks, how back closes layers, the completion flag, and repeated tasks.
 */
using System;
using System.IO;
using System.Linq;
using Android.App;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class PathTests : AppTest
    {
        static readonly string Today = DateTime.Now.ToString("yyyy/MM/dd");

        /// <summary>
        /// A date of "-" means the task has no expected day.
        /// </summary>
        static TaskValueClass T(int id, string date = "-", bool done = false) =>
            new TaskValueClass { task_id = id, task_name = "T" + id, task_expect_to_do = date, task_status = done, path_id = "1" };

        PathValuesClass Path1 => Load<PathValuesClass>("1.fentefen");

        /// <summary>A signed-up user with path 1 holding the tasks, on Home.</summary>
        void Seed(params TaskValueClass[] tasks)
        {
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Ann", mail = "ann@mail.com", notifyTutorial = true });
            Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Piano", path_description = "Every day", tasks = tasks.ToList() });
            Phone.Start();
        }

        string Open(params TaskValueClass[] tasks)
        {
            Seed(tasks);
            return Phone.Do("tap LinearLayoutItem");
        }

        string Do(params string[] commands)
        {
            // Do returns the screen after the last command, or null when given none.
            string shown = null;
            foreach (string command in commands) shown = Phone.Do(command);
            return shown;
        }

        [Fact]
        public void OpensThePathFromHome_AMissingFileGoesHome()
        {
            string shown = Open(T(1, done: true), T(2), T(3));
            Assert.Contains("[Path_Activity]", shown);
            Assert.Contains("\"Piano\"", shown);
            Assert.Contains("\"Every day\"", shown);
            // One of three tasks done shows 33%.
            Assert.Contains("\"33%\"", shown);
            Assert.Contains("\"T3\"", shown);

            Phone.Do("back");
            // The path file is deleted while Home still lists the path; tapping the row must then
            // fall back to Home.
            File.Delete(Path.Combine(Data, "1.fentefen"));
            Phone.Do("tap LinearLayoutItem");
            Assert.StartsWith("[Home_Activity]", Phone.Screen());
        }

        [Fact]
        public void AddsATaskDatedInTheCalendar_TheTitleIsRequired()
        {
            Open();
            Do("tap path_AddTask_RelativeLayout", "tap fragdbgContent_done_Button");
            Assert.Contains("Please enter your task title", Device.Toasts);
            // A refused save adds nothing to the file.
            Assert.Empty(Path1.tasks);

            Do("type controls_Title_EditText Scales", "tap fragdbgContent_expecteddate_LinearLayout");
            // Stepping back as many times as the current month number lands on December of the
            // previous year; in March, three taps go through February and January to December.
            string shown = Do(Enumerable.Repeat("tap Backward", DateTime.Now.Month).ToArray());
            Assert.Contains("LblYear TextView \"" + (DateTime.Now.Year - 1) + "\"", shown);
            shown = Phone.Do("tap Forward");
            // One step forward from December wraps to January of the current year.
            Assert.Contains("LblMonth TextView \"January\"", shown);
            Assert.Contains("LblYear TextView \"" + DateTime.Now.Year + "\"", shown);

            // Tapping day 1 and saving closes the panel and stores that January day.
            shown = Do("tap mainItems#1", "tap fragdbgContent_done_Button");
            Assert.Contains("\"Scales\"", shown);
            Assert.DoesNotContain("WallListContainer", shown);
            Assert.Equal(DateTime.Now.Year + "/01/01", Path1.tasks.Single().task_expect_to_do);
        }

        [Fact]
        public void EditsATask_RenameTodayCalendarAndDelete()
        {
            Open(T(1), T(2, "2099/05/10"));
            // The rename and the today button are saved by the time back closes the panel.
            Do("tap path_task_item#1", "type controls_Title_EditText Warm up", "tap fragdbgContent_toTodayCalendar_LinearLayout", "back");
            Assert.Equal("Warm up", Path1.tasks[0].task_name);
            Assert.Equal(Today, Path1.tasks[0].task_expect_to_do);

            string shown = Do("tap path_task_item#2", "tap fragdbgContent_expecteddate_LinearLayout");
            Assert.Contains("\"May\"", shown);
            // The calendar opens on the task's own month, with its day marked.
            Assert.Contains("mainItems#10 LinearLayout bg=selectedDate", shown);
            // Tapping a day stores it at once, keeping the month and year.
            Phone.Do("tap mainItems#20");
            Assert.Equal("2099/05/20", Path1.tasks[1].task_expect_to_do);

            // Answering no keeps both tasks.
            Do("tap controls_DeleteTask_RelativeLayout", "tap confirm_No_Button");
            Assert.Equal(2, Path1.tasks.Count);
            shown = Do("tap controls_DeleteTask_RelativeLayout", "tap confirm_Yes_Button");
            Assert.Single(Path1.tasks);
            Assert.DoesNotContain("\"T2\"", shown);
        }

        [Fact]
        public void BackClosesCalendarThenConfirmationThenPanelThenGoesHome()
        {
            Open(T(1));
            Do("tap path_task_item", "tap fragdbgContent_expecteddate_LinearLayout");
            string shown = Phone.Do("back");
            // The first back closes only the calendar and leaves the panel.
            Assert.DoesNotContain("sclmain", shown);
            Assert.Contains("controls_DeleteTask_RelativeLayout", shown);

            Phone.Do("tap controls_DeleteTask_RelativeLayout");
            shown = Phone.Do("back");
            Assert.DoesNotContain("controls_ConfirmDelete_RelativeLayout", shown);
            Assert.Contains("controls_DeleteTask_RelativeLayout", shown);

            // Panel, then path screen; the task survives all of it.
            Assert.DoesNotContain("WallListContainer", Phone.Do("back"));
            Assert.StartsWith("[Home_Activity]", Phone.Do("back"));
            Assert.Single(Path1.tasks);

            // The add panel has nothing to delete, after the calendar as before it.
            shown = Do("tap LinearLayoutItem", "tap path_AddTask_RelativeLayout", "tap fragdbgContent_expecteddate_LinearLayout", "back");
            Assert.Contains("\"Add a task\"", shown);
            Assert.DoesNotContain("controls_DeleteTask_RelativeLayout", shown);
        }

        [Fact]
        public void NextDayWrapsMonthAndYear()
        {
            Open(T(1, "2099/12/31"), T(2, "2096/02/28"), T(3, "2099/01/31"));
            for (int i = 1; i <= 3; i++)
                Do("tap path_task_item#" + i, "tap fragdbgContent_daysCalenderButton_LinearLayout", "back");
            // The last day of a year rolls into the next year, February 28 of a leap year goes to
            // the 29th, and the 31st of January goes to the first of February.
            Assert.Equal(new[] { "2100/01/01", "2096/02/29", "2099/02/01" }, Path1.tasks.Select(t => t.task_expect_to_do));
            Assert.Contains("Task moved to next day", Device.Toasts);
        }

        [Fact]
        public void PathIsCompleteOnlyWhileEveryTaskIsDone()
        {
            Open(T(1, done: true), T(2));
            // Ticking the only undone task marks the path complete and sets a finish date.
            string shown = Do("tap path_task_item#2", "tick controls_TaskStatus_CheckBox");
            Assert.True(Path1.complete);
            Assert.NotEqual("-", Path1.finishdate);
            Assert.Contains("It's done", shown);

            shown = Phone.Do("tick controls_TaskStatus_CheckBox");
            Assert.False(Path1.complete);
            Assert.Equal("-", Path1.finishdate);
            // Unticking drops back to one of two, which shows 50%.
            Assert.Contains("\"50%\"", shown);

            // Deleting the undone task leaves only done tasks, so the path is complete again.
            Do("tap controls_DeleteTask_RelativeLayout", "tap confirm_Yes_Button");
            Assert.True(Path1.complete);
        }

        [Fact]
        public void RepeatMakesNTasks_CountNamesThemFromItsStart()
        {
            Open(T(5));
            // Repeat 2 with count start 3 gives "Read 3" and "Read 4"; without the count box, both
            // copies share the plain title.
            Do("tap path_AddTask_RelativeLayout", "type controls_Title_EditText Read", "tick controls_TaskRepeat_CheckBox",
               "type controls_Repeat_EditText 2", "tick controls_TaskCount_CheckBox", "type controls_CountStart_EditText 3", "tap fragdbgContent_done_Button");
            Do("tap path_AddTask_RelativeLayout", "type controls_Title_EditText Play", "tick controls_TaskRepeat_CheckBox",
               "type controls_Repeat_EditText 2", "tap fragdbgContent_done_Button");
            Assert.Equal(new[] { "T5", "Read 3", "Read 4", "Play", "Play" }, Path1.tasks.Select(t => t.task_name));
            // Ids continue from the highest existing id: 5, then 6 to 9.
            Assert.Equal(new[] { 5, 6, 7, 8, 9 }, Path1.tasks.Select(t => t.task_id));
        }
    }
}
