/*
 * Shows a month calendar inside a ScrollView, starting at today's month, and lets the arrows step
 * one month back or forward. Each step updates the shared month and year fields, then LoadItems
 * rebuilds the grid from them. The grid has one inflated row per week, and each day cell goes into
 * the column for its weekday. Tapping a cell stores the selected date as yyyy/MM/dd, passes year,
 * month and day strings to the callback, and highlights that cell. The stored date outlives month
 * changes, so the cell is highlighted again whenever its month is rebuilt.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace MyPath.Activities.Daily
{
    public class DailyCalender_ViewControl
    {
        #region Variable

        /// <summary>
        /// Starts as "-", which never equals a built yyyy/MM/dd string, so no cell is highlighted
        /// before the first tap.
        /// </summary>
        private string selectedDate = "-";
        /// <summary>
        /// Receives the year, the two-digit month and the two-digit day of the tapped cell.
        /// </summary>
        private Action<string, string, string> dayClick;

        private ScrollView sclMain;
        private int day, month, year;

        private LinearLayout liList;
        private TextView LblMonth, LblYear;

        /// <summary>
        /// Holds the cell of every day in the month currently shown; LoadItems clears it, so the
        /// click handler resets only that month's cells.
        /// </summary>
        List<LinearLayout> myList;

        private Context _context;

        #endregion

        #region Constructor

        public DailyCalender_ViewControl(ScrollView scl_calender_view, Action<string, string, string> OnDayClick, Context context)
        {
            _context = context;

            dayClick = OnDayClick;
            sclMain = scl_calender_view;

            LblYear = sclMain.FindViewById<TextView>(Resource.Id.LblYear);
            LblMonth = sclMain.FindViewById<TextView>(Resource.Id.LblMonth);
            liList = sclMain.FindViewById<LinearLayout>(Resource.Id.liList);

            // Removing before adding keeps this instance's handler from being attached twice to
            // the same arrow.
            sclMain.FindViewById<ImageView>(Resource.Id.ivBackward).Click -= Backward_Click;
            sclMain.FindViewById<ImageView>(Resource.Id.ivBackward).Click += Backward_Click;

            sclMain.FindViewById<ImageView>(Resource.Id.ivForward).Click -= Forward_Click;
            sclMain.FindViewById<ImageView>(Resource.Id.ivForward).Click += Forward_Click;

            myList = new List<LinearLayout>();

            // The invariant culture with yyyy/MM/dd gives Gregorian numbers on any device culture;
            // for example "2024/03/07" splits into year 2024, month 3 and day 7.
            string[] date = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture).Split('/');
            day = int.Parse(date[2]);
            month = int.Parse(date[1]);
            year = int.Parse(date[0]);

            LoadItems();
        }

        #endregion

        #region Function

        private async void LoadItems()
        {
            LblMonth.Text = MonthName();
            LblYear.Text = year.ToString();

            // The empty task is awaited so the grid is rebuilt after a yield; the code after the
            // await clears liList and reads the month and year as they stand once it resumes, so
            // of two quick taps the later rebuild replaces the earlier one's rows.
            Task task = new Task(() =>
            {
                Thread.Sleep(0);
            });
            task.Start();

            await task;

            int dayItem = 1;
            liList.RemoveAllViews();
            myList.Clear();

            // Each pass builds one week row, and the inner loop fills cells until Friday is placed
            // or the month runs out. If the 1st is a Wednesday, the first row holds 1, 2 and 3 and
            // leaves the Saturday to Tuesday columns empty; the next row starts with Saturday the
            // 4th.
            while (dayItem <= DateTime.DaysInMonth(year, month))
            {
                View view = LayoutInflater.From(_context).Inflate(Resource.Layout.lst_calender_item, null, false);

                bool next = true;
                while (next)
                {
                    if (dayItem <= DateTime.DaysInMonth(year, month))
                    {
                        View item = LayoutInflater.From(_context).Inflate(Resource.Layout.lst_calender_item_detail, null, false);
                        item.FindViewById<TextView>(Resource.Id.LblDay).Text = dayItem.ToString();

                        myList.Add(item.FindViewById<LinearLayout>(Resource.Id.liItem));
                        // The day number kept here is the only way the click handler learns which
                        // day was tapped.
                        item.FindViewById<LinearLayout>(Resource.Id.liItem).TransitionName = dayItem.ToString();
                        item.FindViewById<LinearLayout>(Resource.Id.liItem).Click -= CalenderItemClick_Click;
                        item.FindViewById<LinearLayout>(Resource.Id.liItem).Click += CalenderItemClick_Click;

                        // Pads to two digits to match the format the click handler stores; month
                        // 3, day 7 in 2024 gives "2024/03/07".
                        string month_char = month.ToString().Length == 1 ? $"0{month}" : month.ToString();
                        string day_char = dayItem.ToString().Length == 1 ? $"0{dayItem}" : dayItem.ToString();

                        if (selectedDate == $"{year}/{month_char}/{day_char}")
                        {
                            item.FindViewById<LinearLayout>(Resource.Id.liItem).SetBackgroundResource(Resource.Drawable.calender_item);
                        }

                        // DayOfWeek.ToString() returns the enum name, such as "Saturday", whatever
                        // the culture, and ToLower makes it match these cases.
                        switch (new DateTime(year, month, dayItem).DayOfWeek.ToString().ToLower())
                        {
                            case "saturday":
                                view.FindViewById<LinearLayout>(Resource.Id.liSat).AddView(item);
                                break;

                            case "sunday":
                                view.FindViewById<LinearLayout>(Resource.Id.liSun).AddView(item);
                                break;

                            case "monday":
                                view.FindViewById<LinearLayout>(Resource.Id.liMon).AddView(item);
                                break;

                            case "tuesday":
                                view.FindViewById<LinearLayout>(Resource.Id.liTue).AddView(item);
                                break;

                            case "wednesday":
                                view.FindViewById<LinearLayout>(Resource.Id.liWed).AddView(item);
                                break;

                            case "thursday":
                                view.FindViewById<LinearLayout>(Resource.Id.liThu).AddView(item);
                                break;

                            case "friday":
                                view.FindViewById<LinearLayout>(Resource.Id.liFri).AddView(item);
                                // Friday closes the row, so each week runs from Saturday to
                                // Friday.
                                next = false;
                                break;
                        }

                        dayItem++;
                    }
                    else
                    {
                        // The month ended mid-week, so this last row stays partly filled.
                        next = false;
                    }
                }

                liList.AddView(view);
            }

            GC.Collect();
        }

        #endregion

        #region Event

        /// <summary>
        /// Pads the day taken from TransitionName, so "7" becomes "07". It then resets every cell
        /// to the touch drawable and gives the tapped cell the same drawable LoadItems uses for the
        /// selected date.
        /// </summary>
        private void CalenderItemClick_Click(object sender, EventArgs e)
        {
            string month_char = month.ToString().Length == 1 ? $"0{month}" : month.ToString();
            string day_char = (sender as LinearLayout).TransitionName.Length == 1 ? "0" + (sender as LinearLayout).TransitionName : (sender as LinearLayout).TransitionName;

            selectedDate = $"{year}/{month_char}/{day_char}";
            dayClick.Invoke(year.ToString(), month_char, day_char);

            foreach (var item in myList)
            {
                item.SetBackgroundResource(Resource.Drawable.calender_item_touch);
            }

            (sender as LinearLayout).SetBackgroundResource(Resource.Drawable.calender_item);
        }

        /// <summary>
        /// Wraps January back to December of the previous year; for example 2024/1 becomes 2023/12.
        /// </summary>
        private void Backward_Click(object sender, EventArgs e)
        {
            month -= 1;
            if (month < 1)
            {
                month = 12;
                year -= 1;
            }

            LoadItems();
        }

        /// <summary>
        /// Wraps December forward to January of the next year; for example 2024/12 becomes 2025/1.
        /// </summary>
        private void Forward_Click(object sender, EventArgs e)
        {
            month += 1;
            if (month > 12)
            {
                month = 1;
                year += 1;
            }

            LoadItems();
        }

        #endregion

        #region Method

        /// <summary>
        /// Maps the month number to its English name.
        /// </summary>
        private string MonthName()
        {
            switch (month)
            {
                case 1:
                    return "January";

                case 2:
                    return "February";

                case 3:
                    return "March";

                case 4:
                    return "April";

                case 5:
                    return "May";

                case 6:
                    return "June";

                case 7:
                    return "July";

                case 8:
                    return "August";

                case 9:
                    return "September";

                case 10:
                    return "October";

                case 11:
                    return "November";

                case 12:
                    return "December";
            }
            // Month stays between 1 and 12, because it starts from a real date and the arrow
            // handlers wrap it, so this empty result is not reached.
            return "";
        }

        #endregion
    }
}
