/*
 * Checks which screen the app ends on at launch. With no saved profile, the splash screen comes
 * before signup. With a saved personalinfo file, the app lands on the home screen.
 */
using Android.App;
using MyPath.Class;
using Xunit;

namespace MyPath.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void EmptyDataFolderShowsSplashThenSignup()
        {
            string shown = Phone.Start();
            // Phone.Start returns the screens shown in order, so signup must appear after the
            // splash's position.
            int splash = shown.IndexOf("[MainActivity]");
            Assert.True(splash >= 0);
            Assert.True(shown.IndexOf("[Signup_Activity]") > splash);
            Assert.Contains("btnSiradaki", Phone.Screen());
        }

        [Fact]
        public void SavedProfileShowsSplashThenHome()
        {
            Save("personalinfo.fentefen", new PersonalInfoClass { name = "Mary", lastname = "Smith", mail = "mary@example.com", notifyTutorial = true });
            Phone.Start();
            Assert.IsType<Activities.Home_Activity>(Device.Top);
        }
    }
}
