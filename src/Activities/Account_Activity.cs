using Android.App;
using Android.Content.PM;
using Android.OS;

namespace MyPath.Activities
{
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Account_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
    }
}
