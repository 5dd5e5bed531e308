/*
 * Drives the path and daily home-screen widgets against files written with Save, then rereads them
 * with Load to see what a tap changed. Seed provides a profile, an open path with three tasks (one
 * done, one due today), a completed path and today's daily file. "add-widget" returns the widget's
 * dump, "widgets" dumps all widgets, and "wtap n id" taps a view in the nth widget added. Tests
 * check rows, images and the activity left on top.
 */
using System;
using System.Collections.Generic;
using Android.App;
using MyPath.Activities;
using MyPath.Activities.Daily;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class WidgetTests : AppTest
    {
        /// <summary>
        /// Today uses the slash format the tasks store in task_expect_to_do, so a task set to it
        /// counts as due today. DayFile names today's daily file with dashes instead.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyy/MM/dd");
        static readonly string DayFile = $"Day_{DateTime.Now:yyyy-MM-dd}.fentefen";

        /// <summary>
        /// Row order in the daily widget follows from this data: the daily file's "Run" is #1 and
        /// path 1's task due today is #2. The completed path 2 never appears in the path widget.
        /// </summary>
        void Seed()
        {
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Ann", mail = "ann@x.io", notifyTutorial = true });
            Save("1.fentefen", new PathValuesClass
            {
                pathid = "1", path_name = "Learn Go", last_change = "2026/01/05",
                tasks = new List<TaskValueClass>
                {
                    new TaskValueClass { task_id = 1, task_name = "Tour", task_status = true, path_id = "1" },
                    new TaskValueClass { task_id = 2, task_name = "Read spec", task_expect_to_do = Today, path_id = "1" },
                    new TaskValueClass { task_id = 3, task_name = "Write app", path_id = "1" },
                },
            });
            Save("2.fentefen", new PathValuesClass { pathid = "2", path_name = "Old goal", complete = true });
            Save(DayFile, new DailyTasksValueClass { filename = DayFile, dailyTasks = new List<DailyTask> { new DailyTask { taskId = 1, title = "Run", createDate = Today } } });
        }

        [Fact]
        public void PathWidgetListsOpenPathsAndOpensThem()
        {
            Seed();
            string shown = Phone.Do("add-widget Path_Widget");
            Assert.Contains("venue_name TextView \"Learn Go\"", shown);
            Assert.Contains("\"Last update : 2026/01/05\"", shown);
            // One of path 1's three tasks is done, which shows as 33%.
            Assert.Contains("textpercent TextView \"33%\"", shown);
            Assert.DoesNotContain("Old goal", shown);

            // Tapping the path row passes the path's id as the "ID" extra.
            Phone.Do("wtap 1 venue_name");
            Assert.IsType<Path_Activity>(Device.Top);
            Assert.Equal("1", Device.Top.Intent.GetStringExtra("ID"));

            Assert.StartsWith("[Home_Activity]", Phone.Do("wtap 1 itemsTitle"));
        }

        [Fact]
        public void DailyWidgetRowTogglesItsTaskInItsFile()
        {
            Seed();
            string shown = Phone.Do("add-widget Daily_Widget");
            Assert.Contains("text_daily_name#1 TextView \"Run\"", shown);
            Assert.Contains("text_daily_name#2 TextView \"Read spec\"", shown);

            Phone.Do("wtap 1 text_daily_name#1");
            Phone.Do("wtap 1 text_daily_name#2");
            // tasks[1] is task_id 2, the path task behind row #2, so the widget writes back into
            // the path file itself.
            Assert.True(Load<DailyTasksValueClass>(DayFile).dailyTasks[0].status);
            Assert.True(Load<PathValuesClass>("1.fentefen").tasks[1].task_status);
            Assert.Contains("stateImage#1 ImageView img=checkbox_marked_circle", Phone.Do("widgets"));
            Assert.Contains("stateImage#2 ImageView img=checkbox_marked_circle", Phone.Do("widgets"));

            // A second tap on the same row clears the status again.
            Phone.Do("wtap 1 text_daily_name#1");
            Assert.False(Load<DailyTasksValueClass>(DayFile).dailyTasks[0].status);
            Assert.Contains("stateImage#1 ImageView img=checkbox_blank_circle_outline", Phone.Do("widgets"));

            // A row whose task the app deleted meanwhile changes nothing and leaves the list.
            Save(DayFile, new DailyTasksValueClass { filename = DayFile });
            // The daily file is now empty, so row #1 points at a missing task. The refreshed list
            // then holds only the path task.
            Phone.Do("wtap 1 text_daily_name#1");
            Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Learn Go" });
            // Path 1 has just been saved with no tasks, so this tap finds nothing and must not
            // re-create the task.
            Phone.Do("wtap 1 text_daily_name#1");
            Assert.Empty(Load<PathValuesClass>("1.fentefen").tasks);
            Assert.DoesNotContain("text_daily_name", Phone.Do("widgets"));

            Assert.StartsWith("[Daily_Activity]", Phone.Do("wtap 1 LblTitle"));
        }

        [Fact]
        public void TickingAPathsLastTaskFromDailyWidgetCompletesItAndDropsItFromPathWidget()
        {
            Seed();
            // The path's only task is the one due today, so ticking it leaves no open tasks.
            Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Learn Go", tasks = new List<TaskValueClass> { new TaskValueClass { task_id = 2, task_name = "Read spec", task_expect_to_do = Today, path_id = "1" } } });
            Phone.Do("add-widget Path_Widget");
            Phone.Do("add-widget Daily_Widget");

            // Widget 2 is the daily widget because it was added second.
            Phone.Do("wtap 2 text_daily_name#2");
            Assert.True(Load<PathValuesClass>("1.fentefen").complete);
            // Splitting on "widget 2" keeps only the path widget's part of the dump.
            Assert.DoesNotContain("Learn Go", Phone.Do("widgets").Split("widget 2")[0]);
        }

        [Fact]
        public void BothListsReadAGoalThatIsTheOnlyFile()
        {
            // No profile or daily file exists. A lone row shows its id without a "#n" suffix.
            Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Learn Go", tasks = { new TaskValueClass { task_id = 1, task_name = "Read spec", task_expect_to_do = Today, path_id = "1" } } });
            Phone.Do("add-widget Path_Widget");
            string shown = Phone.Do("add-widget Daily_Widget");
            Assert.Contains("venue_name TextView \"Learn Go\"", shown);
            Assert.Contains("text_daily_name TextView \"Read spec\"", shown);
        }

        [Fact]
        public void AddButtonAddsATaskForTodayAndCloses()
        {
            Seed();
            Phone.Do("add-widget Daily_Widget");
            Phone.Do("wtap 1 addbutton");
            Assert.IsType<AddDailtTask_Activity>(Device.Top);

            // An empty title only raises a toast and keeps the form open.
            Phone.Do("tap btnAddDailySave");
            Assert.Contains("Please enter your task title", Device.Toasts);
            Assert.IsType<AddDailtTask_Activity>(Device.Top);

            Phone.Do("type txtAddDailyTitle Stretch");
            string shown = Phone.Do("tap btnAddDailySave");
            Assert.StartsWith("[home screen]", shown);
            Assert.Contains("text_daily_name#2 TextView \"Stretch\"", shown);
            // The new task takes id 2, after the existing task 1, and is dated today.
            Assert.Equal(2, Load<DailyTasksValueClass>(DayFile).dailyTasks[1].taskId);

            Phone.Do("wtap 1 addbutton");
            // Back closes the form without adding anything and returns to the home screen.
            Assert.StartsWith("[home screen]", Phone.Do("back"));
        }

        [Fact]
        public void LeavingHomeOrDailyRefreshesBothWidgets()
        {
            Seed();
            Phone.Start();
            Phone.Do("add-widget Path_Widget");
            Phone.Do("add-widget Daily_Widget");

            Save("3.fentefen", new PathValuesClass { pathid = "3", path_name = "New goal" });
            Save(DayFile, new DailyTasksValueClass { filename = DayFile, dailyTasks = new List<DailyTask> { new DailyTask { taskId = 1, title = "Swim", createDate = Today } } });
            // Widgets don't reread files on their own, so the new path stays hidden until a
            // refresh.
            Assert.DoesNotContain("New goal", Phone.Do("widgets"));
            // Leaving the home screen through the avatar triggers the refresh of both widgets.
            Phone.Do("tap user_avatar");
            string shown = Phone.Do("widgets");
            Assert.Contains("\"New goal\"", shown);
            Assert.Contains("\"Swim\"", shown);

            Phone.Do("wtap 2 LblTitle");
            Save("4.fentefen", new PathValuesClass { pathid = "4", path_name = "Other goal" });
            Save(DayFile, new DailyTasksValueClass { filename = DayFile, dailyTasks = new List<DailyTask> { new DailyTask { taskId = 1, title = "Walk", createDate = Today } } });
            // Leaving the daily screen opened from widget 2 refreshes both widgets as well.
            Phone.Do("back");
            shown = Phone.Do("widgets");
            Assert.Contains("\"Other goal\"", shown);
            Assert.Contains("\"Walk\"", shown);
        }
    }
}
