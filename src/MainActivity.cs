/*
 * Shows the splash layout for a fixed pause, then opens the home screen if a saved personal-info
 * file exists in app data, otherwise the sign-up screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using AndroidX.AppCompat.App;
using Android.OS;
using Xamarin.Essentials;
using MyPath.Activities;
using System.IO;
using System.Threading.Tasks;

using Path = System.IO.Path;


namespace MyPath
{
    //Application Start-up activity - Show Splah-Screen Xml & Move to Next Activity After 2.5 Seconds
    [Activity(Theme = "@style/AppTheme_Splash_Screen", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait, MainLauncher = true)]
    public class MainActivity : AppCompatActivity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Xamarin.Essentials must be initialised before FileSystem.AppDataDirectory is read
            // after the pause.
            Platform.Init(this, savedInstanceState);
            SetContentView(Resource.Layout.activity_splash);

            // Not awaited, so OnCreate returns at once and the splash can draw during the wait.
            userwaitingtime();
        }
        private async void userwaitingtime()
        {
            //Waiting For 2.5 Seconds
            Task task = new Task(() => { System.Threading.Thread.Sleep(2500); });
            // The sleep blocks a thread-pool thread, not the UI thread; the await resumes on the
            // UI context where StartActivity runs.
            task.Start();
            await task;

            //Starting Relevant Activity
            if (File.Exists(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen")))
            {
                StartActivity(new Intent(this, typeof(Home_Activity)));
            }
            else
            {
                StartActivity(new Intent(this, typeof(Signup_Activity)));
            }
            // Closing the splash keeps Back from returning to it.
            Finish();
        }
    }
}
