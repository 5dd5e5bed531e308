/*
 * Supplies the rows of a collection app widget, one per path that is not marked complete. The
 * paths are read from JSON files in the app data directory. OnDataSetChanged rebuilds pathValues,
 * which Count and GetViewAt then read by position. Each row's click fill-in intent carries the
 * path id and the widget id.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Android.Content;
using Android.Widget;

using MyPath.Class;

using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MyPath.Activities.Widget
{
    public class ListProvider : Java.Lang.Object, RemoteViewsService.IRemoteViewsFactory
    {
        Context                         myContext = null;
        int                             widgetId;
        List<PathValuesClass>           pathValues;

        public ListProvider(Context context, Intent intent)
        {
            // A missing extra gives widget id 0.
            widgetId = intent.GetIntExtra("appWidgetId", 0);
            pathValues = new List<PathValuesClass>();

            // Runs before myContext is set, which works because the reload never uses the context;
            // GetViewAt does and needs it set.
            OnDataSetChanged();
            myContext = context;
        }

        public int Count {  get { return pathValues.Count; } }

        public bool HasStableIds {  get { return false; }}

        /// <summary>
        /// Returning null lets the widget host show its default loading view.
        /// </summary>
        public RemoteViews LoadingView {  get { return null; } }

        public int ViewTypeCount {  get {  return 1; } }

        /// <summary>
        /// Ids are row positions, which a reload can shift to other goals, so they are not stable.
        /// </summary>
        public long GetItemId(int position) { return position; }

        /// <summary>
        /// Position indexes pathValues as left by the latest reload, so it must be below Count.
        /// </summary>
        public RemoteViews GetViewAt(int position)
        {
            RemoteViews view = new RemoteViews(myContext.PackageName, Resource.Layout.widget_item);
            Intent fillInIntent = new Intent();

            fillInIntent.PutExtra("ID", pathValues[position].pathid);
            fillInIntent.PutExtra("appWidgetId", widgetId);
            view.SetOnClickFillInIntent(Resource.Id.item_layout, fillInIntent);

            view.SetTextViewText(Resource.Id.venue_name, pathValues[position].path_name);
            view.SetTextViewText(Resource.Id.relative_time, $"Last update : " + pathValues[position].last_change);

            // Rows with no tasks keep 0%, which also avoids dividing by zero.
            int countTasks = 0, countTasksSuccessful = 0, middleScore = 0;
            if (pathValues[position].tasks.Count() > 0)
            {
                countTasks = pathValues[position].tasks.Count();
                countTasksSuccessful = pathValues[position].tasks.FindAll(item => item.task_status).Count();
                // Integer division truncates: 3 of 7 tasks done gives 300 / 7 = 42.
                middleScore = countTasksSuccessful * 100 / countTasks;
            }
            // Max is 100 so the bar matches the percentage text, and the false flag keeps the bar
            // determinate.
            view.SetProgressBar(Resource.Id.percentBar, 100, middleScore, false);
            view.SetTextViewText(Resource.Id.textpercent, $"{middleScore}%");
            return view;
        }

        public void OnCreate() { }
        
        public void OnDataSetChanged()
        {
            // Only files directly in the directory are listed; subdirectories are not searched.
            DirectoryInfo directory = new DirectoryInfo(Path.Combine(FileSystem.AppDataDirectory));
            FileInfo[] files = directory.GetFiles();
            // Cleared before reloading so repeated calls do not duplicate rows. If a later file
            // fails to read or parse, the exception leaves the list empty, because rows are added
            // only after every file is read.
            pathValues.Clear();

            List<PathValuesClass> paths = new List<PathValuesClass>();

            // With no file, nothing is read and the widget shows an empty list.
            if (files.Count() > 0)
            {
                foreach (FileInfo item in files)
                {
                    // Every file not skipped here is parsed as one PathValuesClass JSON object.
                    if (item.Name == "personalinfo.fentefen" ||
                        item.Name.Contains("note") ||
                        item.Name.Contains("Day_"))
                        continue;

                    using (StreamReader read = new StreamReader(item.FullName))
                    {
                        string data = read.ReadToEnd();

                        paths.Add(JsonConvert.DeserializeObject<PathValuesClass>(data));
                        read.Close();
                    }
                }
            }

            // Completed paths are dropped; the rest keep the order in which the files were listed.
            foreach (PathValuesClass item in paths)
            {
                if (!item.complete)
                    pathValues.Add(item);
            }
        }

        public void OnDestroy() { }
    }
}
