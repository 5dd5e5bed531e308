/*
 * Walks the four-page sign-up: avatar, first name, last name and mail. The tests check that the
 * saved profile is formatted and opens Home, and that each failed check stops the finish with its
 * own single toast and writes no profile file.
 */
using System;
using Android.App;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class SignupTests : AppTest
    {
        [Fact]
        public void FourPagesSaveTheFormattedProfileWithTheAvatarAndOpenHome()
        {
            Phone.Start();
            // Choosing avatar 7 shows it at once; it is stored as "a7".
            Assert.Contains("img=avatar7", Phone.Do("tap img7"));
            Assert.Contains("txtSignupName", Phone.Do("tap btnSiradaki"));
            Phone.Do("type txtSignupName mARY");
            Assert.Contains("txtSignupLastname", Phone.Do("tap btnSonra2"));
            Phone.Do("type txtSignupLastname smITH");
            Assert.Contains("txtSignupMail", Phone.Do("tap btnSonra3"));
            Phone.Do("type txtSignupMail mary@example.com");
            string home = Phone.Do("tap btnTamamla");

            var info = Load<PersonalInfoClass>("personalinfo.fentefen");
            // Names are saved with a capital first letter and the rest in lower case ("mARY"
            // becomes "Mary"), and the tutorial is marked as seen.
            Assert.Equal(("Mary", "Smith", "mary@example.com", "a7", true), (info.name, info.lastname, info.mail, info.avatarname, info.notifyTutorial));
            Assert.Equal(DateTime.Now.ToString("yyyy/MM/dd"), info.joindate);
            Assert.Contains("[Home_Activity]", home);
            Assert.Contains("You have no path yet", home);
            Assert.Contains("user_avatar ImageView img=avatar7", home);
            string drawer = Phone.Do("tap nav");
            Assert.Contains("Home_username TextView \"Mary Smith\"", drawer);
            Assert.Contains("Home_usergmail TextView \"mary@example.com\"", drawer);
            Assert.Contains("NavigationAvatarImage ImageView img=avatar7", drawer);
        }

        [Theory]
        [InlineData("", "", "", "Please enter your first name")]
        [InlineData("Al", "", "", "You have to enter a longer name\nIt should be longer than 3 word")]
        [InlineData("Ali", "", "", "Please enter your last name")]
        [InlineData("Ali", "Oz", "", "You have to enter a longer last name\nIt should be longer than 3 word")]
        [InlineData("Ali", "Ozt", "a@b.com", "The entered email is incorrect")]
        [InlineData("Ali", "Ozt", "ali@bcdef", "The entered email is incorrect")]
        public void EachCheckStopsSignupWithItsToast(string name, string lastname, string mail, string toast)
        {
            Phone.Start();
            Phone.Do("tap btnSiradaki");
            Phone.Do("type txtSignupName " + name);
            Phone.Do("tap btnSonra2");
            Phone.Do("type txtSignupLastname " + lastname);
            Phone.Do("tap btnSonra3");
            Phone.Do("type txtSignupMail " + mail);
            Phone.Do("tap btnTamamla");
            // Only the earliest failing field raises a toast, and the app stays on sign-up.
            Assert.Equal(toast, Assert.Single(Device.Toasts));
            Assert.IsType<Activities.Signup_Activity>(Device.Top);
            Assert.False(System.IO.File.Exists(System.IO.Path.Combine(Data, "personalinfo.fentefen")));
        }
    }
}
