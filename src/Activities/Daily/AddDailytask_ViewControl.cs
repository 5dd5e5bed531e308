using System;
using Android.Widget;

namespace MyPath.Activities.Daily
{
    public class AddDailytask_ViewControl
    {
        public AddDailytask_ViewControl(LinearLayout panel, Action refresh)
        {
        }

        public void ShowAddTask()
        {
        }

        public bool OnBackPress()
        {
            return false;
        }
    }
}
