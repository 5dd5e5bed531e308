/*
 * Drives the app through Phone text commands over seeded JSON data files and checks the screen
 * text each command returns. StartHome seeds the personal info and makes sure the app opens on
 * Home. Each test then goes from Home to Account, About or Search and checks what is shown and
 * where back leads. Device.Top gives the activity on top, so a test can read the intent it was
 * started with.
 */
using Android.App;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    /// <summary>Account, About and Search.</summary>
    public class AccountTests : AppTest
    {
        void StartHome()
        {
            // Every field here comes back on the Account screen; avatarname a7 is expected as the
            // image avatar7.
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Ada", lastname = "Lovelace", mail = "ada@example.com", avatarname = "a7", joindate = "2024/03/05", notifyTutorial = true });
            Assert.Contains("[Home_Activity]", Phone.Start());
        }

        [Fact]
        public void AvatarOpensTheProfileAndBackGoesHome()
        {
            StartHome();
            Phone.Do("tap user_avatar");
            string shown = Phone.Screen();
            Assert.StartsWith("[Account_Activity]", shown);
            Assert.Contains("account_avatar ImageView img=avatar7", shown);
            Assert.Contains("account_name TextView \"Ada\"", shown);
            Assert.Contains("account_lastname TextView \"Lovelace\"", shown);
            Assert.Contains("account_mail TextView \"ada@example.com\"", shown);
            Assert.Contains("account_joindate TextView \"2024/03/05\"", shown);
            Assert.StartsWith("[Home_Activity]", Phone.Do("back"));
        }

        [Fact]
        public void DrawerOpensAboutWithTheVersionAndBackGoesHome()
        {
            StartHome();
            Phone.Do("tap nav");
            string shown = Phone.Do("tap about_btn");
            Assert.StartsWith("[About_Activity]", shown);
            Assert.Contains("Version 1.0", shown);
            // About's own back button, not the system back, returns to Home.
            Assert.StartsWith("[Home_Activity]", Phone.Do("tap btnback"));
        }

        [Fact]
        public void SearchListsPathsByNameOrLabelIgnoringCaseAndOpensOne()
        {
            Save("1.fentefen", new PathValuesClass { pathid = "1", path_name = "Learn French", path_label = "Languages" });
            Save("2.fentefen", new PathValuesClass { pathid = "2", path_name = "Run a marathon", path_label = "Sport" });
            // A note is no path: reading it as one would crash.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Data, "note1.fentefen"), "a note");
            StartHome();

            Phone.Do("tap Home_search");
            // With nothing typed, the search lists no rows.
            Assert.DoesNotContain("search_item", Phone.Do("tap search_btn"));

            // AGE matches only path 1's label, Languages, so labels are searched and case is
            // ignored; MARA then matches only path 2's name.
            Phone.Do("type search_text AGE");
            string shown = Phone.Do("tap search_btn");
            Assert.Contains("\"Learn French\"", shown);
            Assert.DoesNotContain("marathon", shown);

            Phone.Do("type search_text MARA");
            shown = Phone.Do("tap search_btn");
            Assert.Contains("\"Run a marathon\"", shown);
            Assert.DoesNotContain("French", shown);

            Assert.StartsWith("[Home_Activity]", Phone.Do("back"));

            Phone.Do("tap Home_search");
            Phone.Do("type search_text french");
            Phone.Do("tap search_btn");
            // The one french match is path 1, and its id reaches Path_Activity as the string extra
            // ID.
            Phone.Do("tap search_item");
            Assert.IsType<MyPath.Activities.Path_Activity>(Device.Top);
            Assert.Equal("1", Device.Top.Intent.GetStringExtra("ID"));
            // The Home that Search was opened over went with it.
            Assert.StartsWith("[Home_Activity]", Phone.Do("back"));
            // Only one Home is left below, so the next back leaves the app.
            Assert.StartsWith("[home screen]", Phone.Do("back"));
        }
    }
}
