using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MyPath.Activities.Widget;

namespace MyPath.Activities.Daily
{
    /// <summary>
    /// The daily widget's add screen: the add-task panel opened at once; a saved task refreshes the
    /// widget's list and closes the screen.
    /// </summary>
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class AddDailtTask_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_add_daily_task);

            new AddDailytask_ViewControl(FindViewById<LinearLayout>(Resource.Id.dailyViewControl), Saved).ShowAddTask();
            FindViewById<Button>(Resource.Id.btnAddDailyCancel).Click += (o, s) => Finish();
        }

        void Saved()
        {
            AppWidgetManager manager = AppWidgetManager.GetInstance(this);
            foreach (int id in manager.GetAppWidgetIds(new ComponentName(this, Java.Lang.Class.FromType(typeof(Daily_Widget)))))
                manager.NotifyAppWidgetViewDataChanged(id, Resource.Id.listView1);
            Finish();
        }
    }
}
