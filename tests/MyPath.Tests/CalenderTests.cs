/*
 * Tests the monthly calendar reached from the drawer's routine page. Open seeds the personal info
 * and, if asked, a day file holding one daily task on Day plus a path whose two tasks fall on Day
 * and the day after; it then taps its way to the calendar. OpenDay also selects Day and slides its
 * task list up. The tests check the month and year labels while stepping months, the selected
 * cell's background, the tasks listed for a day, ticking and editing them, the order in which back
 * closes things, each cell's weekday column, and that dates keep fixed formats under other
 * cultures.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.Widget;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class CalenderTests : AppTest
    {
        /// <summary>
        /// Read once, so every test in the class uses the same today.
        /// </summary>
        static readonly DateTime Now = DateTime.Today;
        // A day of this month other than today, so its file is not today's.
        static readonly DateTime Day = new DateTime(Now.Year, Now.Month, Now.Day == 1 ? 2 : 1);
        /// <summary>
        /// The file name joins the date with dashes, while the task dates inside it use slashes
        /// (yyyy/MM/dd).
        /// </summary>
        static readonly string DayFile = $"Day_{Day:yyyy-MM-dd}.fentefen";

        static Android.Views.View V(string id) => global::Phone.Phone.View(id);
        static string Text(string id) => ((TextView)V(id)).Text;
        /// <summary>
        /// The labels are expected to show English month names, even under the other cultures in
        /// the theory below.
        /// </summary>
        static string Month(int m) => CultureInfo.GetCultureInfo("en-US").DateTimeFormat.GetMonthName(m);

        string Open(bool seed = true)
        {
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Ann", mail = "ann@mail.com", notifyTutorial = true });
            if (seed)
            {
                Save(DayFile, new DailyTasksValueClass { filename = DayFile, dailyTasks = new List<DailyTask> { new DailyTask { taskId = 1, title = "Wash car", createDate = Day.ToString("yyyy/MM/dd") } } });
                // Run 5k falls on Day and Run 10k on the day after, so Day's list should hold only
                // Run 5k next to Wash car.
                Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Run", tasks = new List<TaskValueClass> {
                    new TaskValueClass { task_id = 1, task_name = "Run 5k", task_expect_to_do = Day.ToString("yyyy/MM/dd"), path_id = "1" },
                    new TaskValueClass { task_id = 2, task_name = "Run 10k", task_expect_to_do = Day.AddDays(1).ToString("yyyy/MM/dd"), path_id = "1" } } });
            }
            Phone.Start();
            Phone.Do("tap nav");
            Phone.Do("tap routine_btn");
            return Phone.Do("tap goToCalenderDaily");
        }

        string OpenDay()
        {
            Open();
            Phone.Do($"tap liItem#{Day.Day}");
            return Phone.Do("tap li_navigator_top");
        }

        [Fact]
        public void OpensOnThisMonthAndStepsAcrossTheYearsEnds()
        {
            Assert.Contains("[Daily_Calender_Activity]", Open(false));
            Assert.Equal(Month(Now.Month), Text("LblMonth"));
            Assert.Equal(Now.Year.ToString(), Text("LblYear"));
            Assert.Contains($"LblDay#{DateTime.DaysInMonth(Now.Year, Now.Month)} ", Phone.Screen());

            // Takes 13 − Now.Month taps. In October, for example, m runs 10, 11, 12: three taps,
            // to November, December, then January of next year.
            for (int m = Now.Month; m <= 12; m++) Phone.Do("tap ivForward");
            Assert.Equal(("January", (Now.Year + 1).ToString()), (Text("LblMonth"), Text("LblYear")));
            // One step back crosses the year end again, to December of this year.
            Phone.Do("tap ivBackward");
            Assert.Equal((Month(12), Now.Year.ToString()), (Text("LblMonth"), Text("LblYear")));
        }

        [Fact]
        public void TappedDayIsSelectedAndItsListSlidesUpAndDown()
        {
            Open();
            string shown = Phone.Do($"tap liItem#{Day.Day}");
            // Tapping a cell selects it, but its list stays down until li_navigator_top is tapped,
            // so no count shows yet.
            Assert.Equal("calender_item", V($"liItem#{Day.Day}").Background);
            Assert.DoesNotContain("lbl_count", shown);

            shown = Phone.Do("tap li_navigator_top");
            // The two tasks are Wash car from the day file and Run 5k from the path; Run 10k
            // belongs to the next day.
            Assert.Equal("2 Tasks", Text("lbl_count"));
            Assert.Contains("\"Wash car\"", shown);
            Assert.Contains("\"Run 5k\"", shown);
            Assert.DoesNotContain("Run 10k", shown);

            Assert.DoesNotContain("lbl_count", Phone.Do("tap li_navigator_bottom"));
        }

        [Fact]
        public void TickSavesToThatDayAndRebuildsTheList()
        {
            OpenDay();
            // Ticking row 1 saves status true in Day's file. The rebuilt list shows Wash car in
            // row 2, still ticked.
            Phone.Do("tick chb_task_list_item#1");
            Assert.True(Load<DailyTasksValueClass>(DayFile).dailyTasks[0].status);
            Assert.Equal("Wash car", Text("txt_task_name_list_item#2"));
            Assert.True(((CheckBox)V("chb_task_list_item#2")).Checked);
        }

        [Fact]
        public void TaskTapEditsItInThatDaysFile()
        {
            OpenDay();
            // Row 1 is the daily task, so its edit is saved to the day file when back closes the
            // panel.
            Phone.Do("tap txt_task_name_list_item#1");
            Phone.Do("type controls_Title_EditText Wash the car");
            Assert.Contains("\"Wash the car\"", Phone.Do("back"));
            Assert.Equal("Wash the car", Load<DailyTasksValueClass>(DayFile).dailyTasks[0].title);

            // Row 2 is the path task, which opens the path-task editor with its own title instead.
            Phone.Do("tap txt_task_name_list_item#2");
            Assert.Equal("Edit path task", Text("dbgFrag_Tiltle_TextView"));
            Assert.Equal("Run 5k", Text("controls_Title_EditText"));
        }

        [Fact]
        public void BackClosesPanelThenListThenGoesToDaily()
        {
            OpenDay();
            Phone.Do("tap txt_task_name_list_item#1");
            string shown = Phone.Do("back");
            // The first back closes only the edit panel and keeps the list; the second closes the
            // list; the third leaves for Daily.
            Assert.DoesNotContain("WallListContainer", shown);
            Assert.Contains("lbl_count", shown);
            shown = Phone.Do("back");
            Assert.Contains("[Daily_Calender_Activity]", shown);
            Assert.DoesNotContain("lbl_count", shown);
            Assert.Contains("[Daily_Activity]", Phone.Do("back"));
        }

        [Fact]
        public void EveryMonthIsNamedAndEveryDaySitsUnderItsWeekday()
        {
            Open(false);
            for (int i = 0; i < 12; i++)
            {
                DateTime first = new DateTime(Now.Year, Now.Month, 1).AddMonths(i);
                Assert.Equal((Month(first.Month), first.Year.ToString()), (Text("LblMonth"), Text("LblYear")));
                for (int d = 1; d <= DateTime.DaysInMonth(first.Year, first.Month); d++)
                {
                    var cell = V($"liItem#{d}");
                    Assert.Equal(d.ToString(), cell.FindViewById<TextView>(MyPath.Resource.Id.LblDay).Text);
                    // Each cell sits in a column named li plus the first three letters of its
                    // English weekday, for example liMon for a Monday.
                    Assert.Equal("li" + first.AddDays(d - 1).DayOfWeek.ToString().Substring(0, 3), ((Android.Views.View)cell.Parent).Name);
                }
                // Twelve steps from this month, crossing into next year unless the start is
                // January.
                Phone.Do("tap ivForward");
            }
        }

        [Theory]
        [InlineData("de-DE")] // writes dates with dots
        [InlineData("th-TH")] // counts the years of the Buddhist calendar
        public void DatesKeepTheirSlashesAndYearsInAnotherCulture(string culture)
        {
            // DefaultThreadCurrentCulture is process-wide, so it is put back in finally. Changing
            // it is safe only because AppTest turns off parallel runs.
            CultureInfo old = CultureInfo.DefaultThreadCurrentCulture;
            CultureInfo.DefaultThreadCurrentCulture = new CultureInfo(culture);
            try
            {
                // Now.Year is the Gregorian year, so under th-TH the label must not switch to the
                // Buddhist year.
                var month = (Month(Now.Month), Now.Year.ToString());
                Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Run" });
                Open(false);
                Assert.Equal(month, (Text("LblMonth"), Text("LblYear")));

                // Adds a daily task for today. Its file name and createDate are compared in the
                // invariant culture, so de-DE must not turn them into dots.
                Phone.Do("back");
                Phone.Do("tap activeAdDailyTaskContainer");
                Phone.Do("type txtAddDailyTitle Stretch");
                Phone.Do("tap btnAddDailySave");
                string file = "Day_" + Now.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ".fentefen";
                Assert.Equal(Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture), Load<DailyTasksValueClass>(file).dailyTasks[0].createDate);

                // Opens a path, starts adding a task and opens its expected-date picker, which
                // must show the same month and year.
                Phone.Do("back");
                Phone.Do("tap LinearLayoutItem");
                Phone.Do("tap path_AddTask_RelativeLayout");
                Phone.Do("tap fragdbgContent_expecteddate_LinearLayout");
                Assert.Equal(month, (Text("LblMonth"), Text("LblYear")));
            }
            finally { CultureInfo.DefaultThreadCurrentCulture = old; }
        }

        [Fact]
        public void OnlyTheTappedDayIsSelectedAndOnlyInItsMonth()
        {
            Open(false);
            // Tapping day 2 after day 1 moves the selection: day 1 turns to calender_item_touch
            // and only day 2 is calender_item.
            Phone.Do("tap liItem#1");
            Phone.Do("tap liItem#2");
            Assert.Equal("calender_item_touch", V("liItem#1").Background);
            Assert.Equal("calender_item", V("liItem#2").Background);

            Phone.Do("tap ivForward");
            // Next month's day 2 has no background at all. Coming back restores this month's day
            // 2, while day 1 is left with none.
            Assert.Null(V("liItem#2").Background);
            Phone.Do("tap ivBackward");
            Assert.Equal("calender_item", V("liItem#2").Background);
            Assert.Null(V("liItem#1").Background);
        }
    }
}
