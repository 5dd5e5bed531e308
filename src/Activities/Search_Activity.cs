using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MyPath.Class;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MyPath.Activities
{
    /// <summary>Home stays open under this screen, so Back (the default Finish) returns to it;
    /// a path opened from here finishes both.</summary>
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Search_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_search);
            FindViewById<RelativeLayout>(Resource.Id.btnback).Click += (o, s) => OnBackPressed();
            FindViewById<Button>(Resource.Id.search_btn).Click += Search_Click;
        }

        /// <summary>
        /// Lists the paths whose name or label holds the typed text, ignoring case; an empty field
        /// lists none. Path files are picked as Home's LoadList picks them.
        /// </summary>
        void Search_Click(object sender, EventArgs e)
        {
            string text = FindViewById<EditText>(Resource.Id.search_text).Text;
            LinearLayout list = FindViewById<LinearLayout>(Resource.Id.search_list);
            list.RemoveAllViews();
            if (text.Length < 1)
                return;

            foreach (FileInfo file in new DirectoryInfo(FileSystem.AppDataDirectory).GetFiles())
            {
                if (file.Name != "personalinfo.fentefen" && !file.Name.Contains("note") && !file.Name.Contains("Day_"))
                {
                    PathValuesClass path;
                    using (StreamReader sr = new StreamReader(file.FullName))
                    {
                        path = JsonConvert.DeserializeObject<PathValuesClass>(sr.ReadToEnd());
                        sr.Close();
                    }
                    if (path.path_name.ToLower().Contains(text.ToLower()) || path.path_label.ToLower().Contains(text.ToLower()))
                    {
                        View view = LayoutInflater.From(this).Inflate(Resource.Layout.search_item, null, false);
                        view.FindViewById<TextView>(Resource.Id.search_name).Text = path.path_name;
                        view.FindViewById<TextView>(Resource.Id.search_label).Text = path.path_label;
                        // The path id is carried in TransitionName, as on Home's rows.
                        view.TransitionName = path.pathid;
                        view.Click += Path_Click;
                        list.AddView(view);
                    }
                }
            }
        }

        void Path_Click(object sender, EventArgs e)
        {
            Intent intent = new Intent(this, typeof(Path_Activity));
            intent.PutExtra("ID", (sender as View).TransitionName);
            StartActivity(intent);
            // Path_Activity's Back starts a new Home, so the Home under this screen goes too.
            FinishAffinity();
        }
    }
}
