/*
 * A pop-up month calendar shown inside a caller's layout: LoadCalender reads a slash-separated
 * year/month/day string (or today), the arrow handlers step the month, and LoadItems rebuilds the
 * day grid each time. Tapping a day hands a zero-padded year/month/day string to the callback and
 * hides the calendar. The fields month, year, myDate and selectItem are the shared state that
 * every rebuild reads, so they must be set before LoadItems runs.
 */
using Android.Content;
using Android.Views;
using Android.Widget;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace MyPath.Activities
{
    public class Calender_ControlView
    {
        ScrollView sclmain;
        int day, month, year;
        string myDate;
        LinearLayout liList;
        TextView LblMonth, LblYear;
        bool selectItem;
        Action<string> sendDate;
        readonly Context _context;
        /// <summary>
        /// Looks up the calendar views under the given layout and wires the month arrows; the
        /// action is what later receives the picked date.
        /// </summary>
        public Calender_ControlView(LinearLayout task_controls_linearlayout, Context context, Action<string> action)
        {
            sclmain = task_controls_linearlayout.FindViewById<ScrollView>(Resource.Id.sclmain);
            _context = context;
            sendDate = action;
            LblYear = sclmain.FindViewById<TextView>(Resource.Id.LblYear);
            LblMonth = sclmain.FindViewById<TextView>(Resource.Id.LblMonth);
            liList = sclmain.FindViewById<LinearLayout>(Resource.Id.liList);
            sclmain.FindViewById<ImageView>(Resource.Id.Backward).Click -= Backward_Click;
            sclmain.FindViewById<ImageView>(Resource.Id.Backward).Click += Backward_Click;
            sclmain.FindViewById<ImageView>(Resource.Id.Forward).Click -= Forward_Click;
            sclmain.FindViewById<ImageView>(Resource.Id.Forward).Click += Forward_Click;
        }

        /// <summary>
        /// An empty string means "no selection": today's month is shown and nothing is highlighted.
        /// Otherwise the string must have at least three slash-separated numeric parts in year,
        /// month, day order, or the parsing below throws.
        /// </summary>
        public void LoadCalender(string date = "")
        {
            sclmain.Visibility = ViewStates.Visible;
            string[] d;
            if (date.Length < 1)
            {
                selectItem = false;
                d = DateTime.Now.ToString("yyyy/MM/dd", CultureInfo.InvariantCulture).Split('/');
            }
            else
            {
                selectItem = true;
                d = date.Split("/");
            }
            // Kept verbatim for the highlight test in LoadItems, which compares against a
            // zero-padded form, so a month or day under 10 is only highlighted if it was passed
            // with its leading zero.
            myDate = date;
            day = int.Parse(d[2]);
            month = int.Parse(d[1]);
            year = int.Parse(d[0]);
            LoadItems();
        }
        /// <summary>
        /// Returns false when the calendar was already hidden, true when this call hid it; the day
        /// views are cleared so a later load starts from an empty list.
        /// </summary>
        public bool CloseCalender()
        {
            if (sclmain.Visibility == ViewStates.Gone)
                return false;
            liList.RemoveAllViews();
            GC.Collect();
            sclmain.Visibility = ViewStates.Gone;
            return true;
        }
        /// <summary>
        /// Steps back one month, wrapping from 1 to 12 of the previous year, then redraws.
        /// </summary>
        void Backward_Click(object sender, EventArgs e)
        {
            month--;
            if (month < 1){

                month = 12;
                year--;
            }
            LoadItems();
        }
        /// <summary>
        /// Steps forward one month, wrapping from 12 to 1 of the next year, then redraws.
        /// </summary>
        void Forward_Click(object sender, EventArgs e)
        {
            month++;
            if (month > 12){

                month = 1;
                year++;
            }
            LoadItems();
        }

        async void LoadItems()
        {
            LblMonth.Text = MonthName();
            LblYear.Text = year.ToString();

            Task taskloading = new Task(() =>
            {
                System.Threading.Thread.Sleep(0);
            });
            taskloading.Start();
            await taskloading;
            liList.RemoveAllViews();

            // Each pass of this loop builds one week row; the row is only started while days
            // remain, so no empty trailing row is added.
            for (var i = 1; i <= DateTime.DaysInMonth(year, month);)
            {
                var linearWeek = LayoutInflater.From(_context).Inflate(Resource.Layout.CalenderView_Widget, null, false);
                bool write = true;
                while (write)
                {
                    if (i <= DateTime.DaysInMonth(year, month))
                    {
                        var layoutView = LayoutInflater.From(_context).Inflate(Resource.Layout.CalenderViewItem_Widget, null, false);
                        layoutView.FindViewById<TextView>(Resource.Id.LblDay).Text = i.ToString();
                        // The day number rides on the view's TransitionName so the shared click
                        // handler can tell which day was tapped.
                        layoutView.FindViewById<LinearLayout>(Resource.Id.mainItems).TransitionName = i.ToString();
                        layoutView.FindViewById<LinearLayout>(Resource.Id.mainItems).Click -= CalenderItemClick_Click;
                        layoutView.FindViewById<LinearLayout>(Resource.Id.mainItems).Click += CalenderItemClick_Click;
                        string xmonth = month.ToString().Length == 1 ? $"0{month}" : month.ToString();
                        string xday = i.ToString().Length == 1 ? $"0{i}" : i.ToString();
                        DateTime dateTime = new DateTime(year, month, i);
                        if (myDate == $"{year}/{xmonth}/{xday}" && selectItem)
                            layoutView.FindViewById<LinearLayout>(Resource.Id.mainItems).SetBackgroundResource(Resource.Drawable.selectedDate);
                        // DayOfWeek.ToString gives the English enum name regardless of culture, so
                        // these cases always match. Each day goes into its weekday column.
                        switch (dateTime.DayOfWeek.ToString().ToLower())
                        {
                            case "saturday":
                                linearWeek.FindViewById<LinearLayout>(Resource.Id.itemSaturday).AddView(layoutView);
                                break;
                            case "sunday":
                                linearWeek.FindViewById<LinearLayout>(Resource.Id.itemSunday).AddView(layoutView);
                                break;
                            case "monday":
                                linearWeek.FindViewById<LinearLayout>(Resource.Id.itemMonday).AddView(layoutView);
                                break;
                            case "tuesday":
                                linearWeek.FindViewById<LinearLayout>(Resource.Id.itemTuesday).AddView(layoutView);
                                break;
                            case "wednesday":
                                linearWeek.FindViewById<LinearLayout>(Resource.Id.itemWednesday).AddView(layoutView);
                                break;
                            case "thursday":
                                linearWeek.FindViewById<LinearLayout>(Resource.Id.itemThursday).AddView(layoutView);
                                break;
                            case "friday":
                                linearWeek.FindViewById<LinearLayout>(Resource.Id.itemFriday).AddView(layoutView);
                                // Friday closes the row, so weeks run Saturday to Friday: if day 1
                                // falls on a Wednesday, the first row holds days 1 to 3 and day 4
                                // opens the second row in the Saturday column.
                                write = false;
                                break;
                        }
                        i++;
                    }
                    else
                        write = false;
                }
                liList.AddView(linearWeek);
            }
            GC.Collect();
        }
        /// <summary>
        /// Rebuilds the date from the current month and year plus the tapped view's day, padding
        /// single digits, so day "7" of month 3 becomes year/03/07, then closes the calendar.
        /// </summary>
        void CalenderItemClick_Click(object sender, EventArgs e)
        {
            string tmonth = month.ToString().Length == 1 ? $"0{month}" : month.ToString();
            string tday = (sender as LinearLayout).TransitionName.Length == 1 ? $"0{(sender as LinearLayout).TransitionName}" : (sender as LinearLayout).TransitionName;
            sendDate($"{year}/{tmonth}/{tday}");
            CloseCalender();
        }

        /// <summary>
        /// English month label for the header; a month outside 1 to 12 gives an empty string.
        /// </summary>
        string MonthName()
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
                default:
                    return "";
            }
        }
    }
}
