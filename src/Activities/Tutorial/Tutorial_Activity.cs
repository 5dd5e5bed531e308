/*
 * Shows tutorial cards in a portrait screen, stacked in one linear layout. The "tutorial" intent
 * extra names the cards to show, separated by underscores, and falls back to the notification
 * card. The back button and back press both lead to the home activity.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace MyPath.Activities.Tutorial
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, Theme = "@style/AppTheme_Daily")]

    public class Tutorial_Activity : Activity
    {
        /// <summary>
        /// Container that Tutorial fills; it is emptied first so only the requested cards appear.
        /// </summary>
        LinearLayout list;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_tutorial);

            SLVZ();
        }

        void SLVZ()
        {
            FindViewById<RelativeLayout>(Resource.Id.btnback).Click += (o, s) => OnBackPressed();
            list = FindViewById<LinearLayout>(Resource.Id.linear);
            list.RemoveAllViews();
            // The extra is read twice; a missing extra takes the default argument.
            if (Intent.GetStringExtra("tutorial") != null)
                Tutorial(Intent.GetStringExtra("tutorial"));
            else
                Tutorial();
        }

        /// <summary>
        /// The default "Notification_" splits into "Notification" and an empty string; only the
        /// first matches, giving one card. Unknown names are skipped, and a name repeated twice
        /// adds two cards, each with its own animation loop.
        /// </summary>
        void Tutorial(string kind = "Notification_")
        {
            string[] splt = kind.Split('_');
            foreach (string tutorial in splt)
                if (tutorial == "Notification")
                {
                    View view = LayoutInflater.From(this).Inflate(Resource.Layout.tutorial_notification, null, false);
                    list.AddView(view);
                    new Notification_Tutorial_ViewControl(view.FindViewById<LinearLayout>(Resource.Id.linear_notification));
                }
        }

        /// <summary>
        /// Opens a new home activity and finishes this one, rather than returning to whatever
        /// screen launched the tutorial.
        /// </summary>
        public override void OnBackPressed()
        {
            StartActivity(new Android.Content.Intent(this, typeof(Home_Activity)));
            Finish();
        }
    }
}
