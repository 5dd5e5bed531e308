/*
 * Checks the Home screen and its drawer. Profile and Path write the files Home reads at start. The
 * tests cover the path list with its percent or done label, the one-time tutorial, the prompt for
 * a missing mail, the new-path sheet, how back closes layers, and the drawer rows.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class HomeTests : AppTest
    {
        /// <summary>
        /// tutorialSeen becomes notifyTutorial, and true skips the tutorial at start.
        /// </summary>
        void Profile(string mail = "mary@example.com", bool tutorialSeen = true) =>
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Mary", lastname = "Smith", mail = mail, avatarname = "a4", joindate = "2026/01/02", notifyTutorial = tutorialSeen });

        /// <summary>
        /// Each bool in done becomes a task numbered from 1 and named "t0", "t1" and so on;
        /// complete is set on its own, not worked out from done.
        /// </summary>
        void Path(int id, string name, bool complete = false, params bool[] done) =>
            Save(id + ".fentefen", new PathValuesClass { pathid = id.ToString(), path_name = name, path_label = name, path_description = name + " notes", complete = complete,
                tasks = done.Select((d, i) => new TaskValueClass { task_id = i + 1, task_name = "t" + i, task_status = d }).ToList() });

        [Fact]
        public void ListShowsEachPathsPercentOrDoneExpandsAndRefreshes()
        {
            Profile();
            // Two of three tasks done shows 66%, cut down rather than rounded to 67.
            Path(1, "Learn", false, true, true, false);
            // A complete path shows the done label instead of a percent.
            Path(2, "Run", true, true);
            // A path with no tasks shows 0%.
            Path(4, "Cook");
            System.IO.File.WriteAllText(System.IO.Path.Combine(Data, "note1.fentefen"), "a note");
            Save("Day_2026-01-02.fentefen", new DailyTasksValueClass());
            string home = Phone.Start();
            Assert.Contains("TextView \"66%\"", home);
            Assert.Contains("It's done🎉", home);
            Assert.Contains("TextView \"0%\"", home);
            // Only the three path files become rows; the note and the day file are skipped even
            // though they share the extension, and the gap in ids does not matter.
            Assert.Equal(3, Phone.Screen().Split('\n').Count(l => l.Contains("textView_Name")));

            string open = Phone.Do("tap textView_Expand#1");
            Assert.Contains("textView_Expand#1 TextView \"Collapse\"", open);
            Assert.Contains("textView_description TextView", open);
            // Expand toggles: a second tap hides the description again.
            Assert.DoesNotContain("textView_description", Phone.Do("tap textView_Expand#1"));

            Path(5, "Swim");
            // A path file written after start shows only after a pull.
            Assert.Contains("\"Swim\"", Phone.Do("pull"));
        }

        [Fact]
        public void TutorialShowsOnceAndBackGoesHome()
        {
            Profile(tutorialSeen: false);
            string tutorial = Phone.Start();
            Assert.Contains("txt1 TextView \"Daily notification (new*)\"", tutorial);
            Assert.Contains("txt2 TextView \"You can receive your daily tasks", tutorial);
            Assert.Contains("img ImageView img=drop_down_image_", tutorial);
            // Showing the tutorial saves the seen flag at once, so it never appears again.
            Assert.True(Load<PersonalInfoClass>("personalinfo.fentefen").notifyTutorial);
            // The image view is kept so its animation can still be watched after the tutorial is
            // closed.
            var img = (Android.Widget.ImageView)global::Phone.Phone.View("img");
            Phone.Do("back");
            Assert.IsType<Activities.Home_Activity>(Device.Top);

            // The closed tutorial's animation ends with its cycle: its frame then stays for good.
            var still = System.Diagnostics.Stopwatch.StartNew();
            var run = System.Diagnostics.Stopwatch.StartNew();
            // The loop ends once the frame has stayed the same for 4 seconds, with 20 seconds as
            // the upper limit; each change of frame restarts the still timer.
            for (string frame = img.Image; still.Elapsed.TotalSeconds < 4 && run.Elapsed.TotalSeconds < 20; System.Threading.Thread.Sleep(20))
                if (img.Image != frame) { frame = img.Image; still.Restart(); }
            Assert.True(still.Elapsed.TotalSeconds >= 4);
        }

        [Fact]
        public void ShortMailAsksForAMailAndKeepsTheRestOfTheProfile()
        {
            // A stored mail this short sends start to the extra-info screen instead of Home.
            Profile(mail: "m@x");
            Assert.Contains("[GetMoreInfo_Acivity]", Phone.Start());
            var toasts = new List<string>();
            // Each try must raise exactly one toast: an empty field, a short address, a text
            // without "@", then a valid address.
            foreach (string mail in new[] { "", "a@b.com", "abcdefgh", "mary@example.com" })
            {
                Device.Toasts.Clear();
                Phone.Do("type editText1 " + mail);
                Phone.Do("tap button1");
                toasts.Add(Assert.Single(Device.Toasts));
            }
            Assert.Equal(new[] { "Please enter your mail address", "The entered email is incorrect", "The entered email is incorrect", "Your mail address registered" }, toasts);
            var info = Load<PersonalInfoClass>("personalinfo.fentefen");
            // Only the mail changes; every other profile field stays as saved.
            Assert.Equal(("Mary", "mary@example.com", "a4", "2026/01/02", true), (info.name, info.mail, info.avatarname, info.joindate, info.notifyTutorial));
            Assert.IsType<Activities.Home_Activity>(Device.Top);
        }

        [Fact]
        public void NewPathChecksItsFieldsTakesTheLowestFreeNumberAndOpensIt()
        {
            Profile();
            Path(1, "Learn");
            // Ids 1 and 3 are taken, so the new path must take 2.
            Path(3, "Run");
            Phone.Start();
            Phone.Do("tap nav");
            Assert.Contains("bottom_sheet", Phone.Do("tap pending_btn"));
            // Saving an empty form gives the first toast.
            Phone.Do("tap btnSavePath");
            Phone.Do("type Path_name Read");
            Phone.Do("type Path_label ab");
            // With a name and a two-letter label, the save is refused again.
            Phone.Do("tap btnSavePath");
            Assert.Equal(new[] { "Please enter the path name", "The path name is too short" }, Device.Toasts);
            Phone.Do("type Path_label Books");
            Phone.Do("type Path_description Ten books");
            Phone.Do("tap btnSavePath");

            var path = Load<PathValuesClass>("2.fentefen");
            Assert.Equal(("2", "Read", "Books", "Ten books"), (path.pathid, path.path_name, path.path_label, path.path_description));
            Assert.IsType<Activities.Path_Activity>(Device.Top);
            // The new path's screen gets its id in the "ID" extra.
            Assert.Equal("2", Device.Top.Intent.GetStringExtra("ID"));
        }

        [Fact]
        public void BackClosesTheDrawerThenTheSheetThenTheApp()
        {
            Profile();
            Phone.Start();
            Phone.Do("tap Home_addpath");
            // Either cancel button closes the sheet.
            Assert.DoesNotContain("bottom_sheet", Phone.Do("tap btnCancelPath"));
            Phone.Do("tap Home_addpath");
            Assert.DoesNotContain("bottom_sheet", Phone.Do("tap btnCancelPath1"));
            Phone.Do("tap Home_addpath");
            Phone.Do("tap nav");
            // Back closes the drawer first and leaves the sheet open; the next back closes the
            // sheet, and the last leaves the app.
            string back = Phone.Do("back");
            Assert.DoesNotContain("Home_navigation", back);
            Assert.Contains("bottom_sheet", back);
            Assert.DoesNotContain("bottom_sheet", Phone.Do("back"));
            Assert.Contains("[home screen]", Phone.Do("back"));
        }

        [Fact]
        public void DrawerRowsOpenTheirScreensAndAddresses()
        {
            Profile();
            Phone.Start();
            foreach (var (row, screen) in new[] { ("profile_btn", typeof(Activities.Account_Activity)), ("notebook_btn", typeof(Activities.Notes_Activity)),
                ("about_btn", typeof(Activities.About_Activity)), ("routine_btn", typeof(Activities.Daily_Activity)) })
            {
                Phone.Do("tap nav");
                Phone.Do("tap " + row);
                Assert.IsType(screen, Device.Top);
                // Opening a row leaves only that screen running, so back must bring Home up again.
                Assert.Single(Device.Activities);
                Phone.Do("back");
                Assert.IsType<Activities.Home_Activity>(Device.Top);
            }
            Phone.Do("tap user_avatar");
            Assert.IsType<Activities.Account_Activity>(Device.Top);
            Phone.Do("back");
            foreach (string row in new[] { "rate_btn", "visit_btn", "privacy_btn" })
            {
                Phone.Do("tap nav");
                // Outside links close the drawer and are recorded in Device.Opened in tap order.
                Assert.DoesNotContain("Home_navigation", Phone.Do("tap " + row));
            }
            Assert.Equal(new[] { "market://details?id=com.FENTEFEN.mypath", "https://developer.example/en", "https://developer.example/en/android/mypath/privacy-policy" }, Device.Opened);
        }
    }
}
