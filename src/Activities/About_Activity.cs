/*
 * Shows the about screen, and both its own back button and the system Back reopen Home and finish
 * this screen.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace MyPath.Activities
{
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class About_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_about);
            // The header's back button goes through OnBackPressed, so every way out of this screen
            // lands on Home.
            FindViewById<RelativeLayout>(Resource.Id.btnback).Click += (o, s) => OnBackPressed();
        }

        /// <summary>Home finished when it opened this screen, so Back opens it again.</summary>
        public override void OnBackPressed()
        {
            StartActivity(new Intent(this, typeof(Home_Activity)));
            Finish();
        }
    }
}
