using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace MyPath.Activities.Daily
{
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Daily_Calender_Activity : Activity
    {
        DailyCalender_List_ViewControl dayList;
        Task_ControlView task_ControlView;
        string year, month, day;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_daily_calender);

            task_ControlView = new Task_ControlView(FindViewById<LinearLayout>(Resource.Id.WallListContainer), this, RefreshList);
            // The screen's height starts the list slid off screen, under its handle.
            dayList = new DailyCalender_List_ViewControl(FindViewById<RelativeLayout>(Resource.Id.calender_day_list), this, Resources.DisplayMetrics.HeightPixels, GoToEdit);
            new DailyCalender_ViewControl(FindViewById<ScrollView>(Resource.Id.scl_calender_view), DayClick, this);
        }

        /// <summary>
        /// The tapped day ("yyyy", "MM", "dd") is kept for the list's refresh and the day file's name.
        /// </summary>
        void DayClick(string y, string m, string d)
        {
            year = y; month = m; day = d;
            RefreshList();
        }

        void RefreshList()
        {
            dayList.LoadList(year, month, day);
        }

        void GoToEdit(string data)
        {
            string[] d = data.Split('_');
            if (d[0] == "D")
            {
                task_ControlView.LoadDailyTaskEditor(int.Parse(d[1]), $"Day_{year}-{month}-{day}.fentefen");
            }
            else if (d[0] == "P")
            {
                task_ControlView.LoadEditPathTask(int.Parse(d[1]), d[2]);
            }
        }

        public override void OnBackPressed()
        {
            // Back closes the task panel first, then the day's list, then returns to Daily.
            if (!task_ControlView.ControlView_Back() && !dayList.OnBackPress())
            {
                StartActivity(new Intent(this, typeof(Daily_Activity)));
                Finish();
            }
        }
    }
}
