using Android.App;
using Android.Content.PM;
using Android.OS;

namespace MyPath.Activities.Daily
{
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Daily_Calender_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
