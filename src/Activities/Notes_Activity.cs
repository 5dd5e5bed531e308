/*
 * Lists the saved notes as inflated rows. A tapped row or the add button opens NoteEditor_Activity
 * through two intent extras, mode and filename. Every way of leaving finishes this screen, so Back
 * reopens Home instead of returning down the stack.
 */
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using Xamarin.Essentials;

namespace MyPath.Activities
{
    /// <summary>
    /// The saved notes, the last written first. A row opens its note in NoteEditor_Activity, the
    /// add button opens an empty one.
    /// </summary>
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Notes_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_notes);
            FindViewById<RelativeLayout>(Resource.Id.btnNotesBack).Click += (o, s) => OnBackPressed();
            FindViewById<RelativeLayout>(Resource.Id.btnAddNote).Click += (o, s) => OpenEditor("new", "");

            // Notes are the files whose name contains "note", the name every other list skips.
            LinearLayout list = FindViewById<LinearLayout>(Resource.Id.notesList);
            // Sorting by LastWriteTime in descending order puts the most recently saved note on
            // top; each row shows the file's whole text.
            foreach (FileInfo file in new DirectoryInfo(FileSystem.AppDataDirectory).GetFiles().Where(f => f.Name.Contains("note")).OrderByDescending(f => f.LastWriteTime))
            {
                View view = LayoutInflater.From(this).Inflate(Resource.Layout.note_item, null, false);
                view.FindViewById<TextView>(Resource.Id.noteText).Text = File.ReadAllText(file.FullName);
                // C# gives each foreach pass its own file variable, so each row's handler opens
                // its own note. The add button sends mode new with an empty filename instead.
                view.Click += (o, s) => OpenEditor("edit", file.Name);
                list.AddView(view);
            }
        }

        void OpenEditor(string mode, string filename)
        {
            Intent intent = new Intent(this, typeof(NoteEditor_Activity));
            intent.PutExtra("mode", mode);
            intent.PutExtra("filename", filename);
            StartActivity(intent);
            Finish();
        }

        public override void OnBackPressed()
        {
            StartActivity(new Intent(this, typeof(Home_Activity)));
            Finish();
        }
    }
}
