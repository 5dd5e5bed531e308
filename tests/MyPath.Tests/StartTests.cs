using Xunit;

namespace MyPath.Tests
{
    public class StartTests : AppTest
    {
        [Fact]
        public void EmptyDataFolderShowsSplashThenSignup()
        {
            string shown = Phone.Start();
            int splash = shown.IndexOf("[MainActivity]");
            Assert.True(splash >= 0);
            Assert.True(shown.IndexOf("[Signup_Activity]") > splash);
            Assert.Contains("btnSiradaki", Phone.Screen());
        }
    }
}
