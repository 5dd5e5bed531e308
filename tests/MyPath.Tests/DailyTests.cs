/*
 * Drives the Daily screen through the simulated phone and checks both what it shows and the files
 * it writes. OpenDaily seeds a profile, today's day file and path 1, then starts the app and opens
 * Daily from Home's drawer. List reduces a screen dump to "rows|Finished|rows / count", so one
 * assertion covers both order and count. Daily tasks live in per-day files named by DayFile, and
 * path tasks live in the path file. Ticking, adding, moving and notifying must each write to the
 * right one of these files.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Android.App;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class DailyTests : AppTest
    {
        /// <summary>
        /// Today uses slashes to match createDate and task_expect_to_do, while day file names use
        /// dashes; DayFile(1) is tomorrow's file.
        /// </summary>
        static readonly string Today = DateTime.Now.ToString("yyyy/MM/dd"), TodayFile = DayFile(0);
        static string DayFile(int days) => "Day_" + DateTime.Now.AddDays(days).ToString("yyyy-MM-dd") + ".fentefen";

        /// <summary>
        /// createDate is always Today, so every task built here belongs to today's file.
        /// </summary>
        static DailyTask D(int id, string title, bool done = false) => new DailyTask { taskId = id, title = title, status = done, createDate = Today };
        /// <summary>
        /// When no date is given, a path task is dated today, so it shows on Daily; path_id "1"
        /// ties it to "1.fentefen".
        /// </summary>
        static TaskValueClass P(int id, string name, bool done = false, string date = null) => new TaskValueClass { task_id = id, task_name = name, task_status = done, task_expect_to_do = date ?? Today, path_id = "1" };

        /// <summary>A profile, today's day file, path 1; then Daily from Home's drawer.</summary>
        string OpenDaily(DailyTask[] daily, params TaskValueClass[] path)
        {
            // notifyTutorial is true so Home opens directly instead of the tutorial, which would
            // hide the drawer.
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Ann", mail = "ann@x.org", notifyTutorial = true });
            // A null daily writes no day file, so a test can check that saving creates it.
            if (daily != null) Save(TodayFile, new DailyTasksValueClass { filename = TodayFile, dailyTasks = daily.ToList() });
            if (path.Length > 0) Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Run", tasks = path.ToList() });
            Phone.Start();
            Phone.Do("tap nav");
            return Phone.Do("tap routine_btn");
        }

        /// <summary>The rows and the finished label in order, then the count.</summary>
        static string List(string screen) =>
            string.Join("|", Regex.Matches(screen, "txt_task_name_list_item(?:#\\d+)? TextView \"([^\"]*)\"|TextView \"(Finished)\"").Select(m => m.Groups[1].Value + m.Groups[2].Value))
            + " / " + Regex.Match(screen, "lbl_count TextView \"([^\"]*)\"").Groups[1].Value;

        [Fact]
        public void DrawerOpensTodayWithOpenTasksFirstThenFinished()
        {
            // A note file shares the extension but must not show as a task.
            File.WriteAllText(Path.Combine(Data, "note1.fentefen"), "note");
            // Tomorrow's file must not leak into today's list.
            Save(DayFile(1), new DailyTasksValueClass { dailyTasks = { D(1, "Tomorrow") } });
            string shown = OpenDaily(new[] { D(1, "Call mom", true), D(2, "Buy milk") }, P(1, "Stretch", true), P(2, "Run 5k"), P(3, "Later", false, "2030/01/01"));

            // The header is the weekday, a month word and the day number.
            Assert.Matches($"daily_data_title TextView \"{DateTime.Now.DayOfWeek}, \\w+ {DateTime.Now.Day}\"", shown);
            // Open rows come first, daily before path, then "Finished", then done rows. The path
            // task with a later date is left out, so the count is 4.
            Assert.Equal("Buy milk|Run 5k|Finished|Call mom|Stretch / 4 Tasks", List(shown));
        }

        [Fact]
        public void AddRefusesAnEmptyTitleThenSavesToTodaysFile()
        {
            // With no day file the list is empty and the count label shows the empty-day text.
            Assert.EndsWith("/ There is no task in this day", List(OpenDaily(null)));
            Phone.Do("tap activeAdDailyTaskContainer");
            Phone.Do("tap btnAddDailySave");
            Assert.Contains("Please enter your task title", Device.Toasts);
            // A refused save must not create today's file.
            Assert.False(File.Exists(Path.Combine(Data, TodayFile)));

            Phone.Do("type txtAddDailyTitle Water plants");
            string shown = Phone.Do("tap btnAddDailySave");
            Assert.Equal("Water plants / 1 Task", List(shown));
            // The add panel closes after a successful save.
            Assert.DoesNotContain("dailyViewControl", shown);
            DailyTask saved = Load<DailyTasksValueClass>(TodayFile).dailyTasks.Single();
            // Ids start at 1 in an empty day, and a new task is unfinished.
            Assert.Equal((1, "Water plants", false, Today), (saved.taskId, saved.title, saved.status, saved.createDate));
        }

        [Fact]
        public void TickSavesInTheDayFileOrPathFileAndMovesUnderFinished()
        {
            OpenDaily(new[] { D(1, "Buy milk") }, P(1, "Run 5k"));
            // Ticking moves the row under Finished, so the next "#1" is the row that was second
            // (Run 5k).
            Phone.Do("tick chb_task_list_item#1");
            Assert.Equal("Finished|Buy milk|Run 5k / 2 Tasks", List(Phone.Do("tick chb_task_list_item#1")));
            // Each tick is stored where its task came from: the day file for daily tasks, the path
            // file for path tasks.
            Assert.True(Load<DailyTasksValueClass>(TodayFile).dailyTasks[0].status);
            Assert.True(Load<PathValuesClass>("1.fentefen").tasks[0].task_status);
        }

        [Fact]
        public void PanelRenamesAndMovesADailyTaskAndEditsAPathTask()
        {
            OpenDaily(new[] { D(1, "Call mom"), D(2, "Buy milk") }, P(1, "Run 5k"));
            Phone.Do("tap txt_task_name_list_item#1");
            Phone.Do("type controls_Title_EditText Call dad");
            // Back closes the panel, and the typed title is already saved and shown.
            Assert.Equal("Call dad|Buy milk|Run 5k / 3 Tasks", List(Phone.Do("back")));

            Phone.Do("tap txt_task_name_list_item#1");
            // The next-day button takes the task off today's list and appends it to tomorrow's
            // file.
            Assert.Equal("Buy milk|Run 5k / 2 Tasks", List(Phone.Do("tap fragdbgContent_daysCalenderButton_LinearLayout")));
            Assert.Equal("Call dad", Load<DailyTasksValueClass>(DayFile(1)).dailyTasks.Single().title);
            Phone.Do("back");

            // After the move, row #2 is the path task.
            Phone.Do("tap txt_task_name_list_item#2");
            Assert.Equal("Buy milk|Finished|Run 5k / 2 Tasks", List(Phone.Do("tick controls_TaskStatus_CheckBox")));
            Assert.True(Load<PathValuesClass>("1.fentefen").tasks[0].task_status);
        }

        [Fact]
        public void NotificationListsTodaysUnfinishedTasks()
        {
            OpenDaily(new[] { D(1, "Buy milk"), D(2, "Call mom", true) }, P(1, "Run 5k"), P(2, "Later", false, "2030/01/01"));
            Phone.Do("tap sendFromDailyToNotificationContainer");
            // Only today's unfinished tasks are listed: the done daily task and the later-dated
            // path task are left out.
            Assert.Equal("There are 2 things we need to do\n\n📌 Buy milk\n📌 Run 5k\n", Device.Notifications.Values.Single().Text);

            // Row #1 is Buy milk until it is ticked; afterwards the one notification is replaced
            // with the singular wording.
            Phone.Do("tick chb_task_list_item#1");
            Phone.Do("tap sendFromDailyToNotificationContainer");
            Assert.Equal("There is only one thing we need to do\n\n📌 Run 5k\n", Device.Notifications.Values.Single().Text);

            Device.Notifications.Clear();
            // Row #1 is now Run 5k; with nothing left open, no notification is posted.
            Phone.Do("tick chb_task_list_item#1");
            Phone.Do("tap sendFromDailyToNotificationContainer");
            Assert.Empty(Device.Notifications);
        }

        [Fact]
        public void PullReloadsBackClosesPanelsThenGoesHomeAndCalendarOpens()
        {
            OpenDaily(new[] { D(1, "Buy milk") });
            // The file changes under the open screen; only the pull shows the second task.
            Save(TodayFile, new DailyTasksValueClass { filename = TodayFile, dailyTasks = { D(1, "Buy milk"), D(2, "Call mom") } });
            Assert.Equal("Buy milk|Call mom / 2 Tasks", List(Phone.Do("pull")));

            Phone.Do("tap txt_task_name_list_item#1");
            Phone.Do("tap activeAdDailyTaskContainer");
            // With the task panel and the add panel open, the first back removes the overlay but
            // stays in the panel view, the second back closes that view, and the third returns
            // Home.
            string shown = Phone.Do("back");
            Assert.DoesNotContain("WallListContainer", shown);
            Assert.Contains("dailyViewControl", shown);
            Assert.DoesNotContain("dailyViewControl", Phone.Do("back"));
            Assert.Contains("[Home_Activity]", Phone.Do("back"));

            Phone.Do("tap nav");
            Phone.Do("tap routine_btn");
            Assert.Contains("[Daily_Calender_Activity]", Phone.Do("tap goToCalenderDaily"));
        }

        [Fact]
        public void IdsFollowTheLastTaskAndAFullyTickedPathIsComplete()
        {
            // Tomorrow already holds id 4, and its empty title is allowed in the file.
            Save(DayFile(1), new DailyTasksValueClass { filename = DayFile(1), dailyTasks = { D(4, "") } });
            OpenDaily(new[] { D(1, "Buy milk"), D(7, "Call mom") }, P(1, "Run 5k"), P(2, "Stretch", true));
            Phone.Do("tap activeAdDailyTaskContainer");
            Phone.Do("type txtAddDailyTitle Water plants");
            Phone.Do("tap btnAddDailySave");
            // A new id is the last id plus one (7 + 1 = 8), not the task count plus one.
            Assert.Equal(8, Load<DailyTasksValueClass>(TodayFile).dailyTasks.Last().taskId);

            Phone.Do("tap txt_task_name_list_item#1");
            Phone.Do("tap fragdbgContent_daysCalenderButton_LinearLayout");
            Phone.Do("back");
            // The moved task is numbered in tomorrow's file: 4 + 1 = 5.
            Assert.Equal(new[] { 4, 5 }, Load<DailyTasksValueClass>(DayFile(1)).dailyTasks.Select(t => t.taskId));

            // Row #3 is the path task Run 5k; with Stretch already done, every path task is now
            // done.
            Phone.Do("tick chb_task_list_item#3");
            PathValuesClass path = Load<PathValuesClass>("1.fentefen");
            Assert.True(path.complete && path.finishdate != "-");
            // Unticking a path task clears complete and resets finishdate to "-".
            Phone.Do("tick chb_task_list_item#3");
            path = Load<PathValuesClass>("1.fentefen");
            Assert.Equal((false, "-"), (path.complete, path.finishdate));
        }
    }
}
