using System;
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Xamarin.Essentials;

namespace MyPath.Activities
{
    /// <summary>
    /// Writes a note: extra "mode" is "new" or "edit", extra "filename" the note's file when
    /// editing. The file holds the note's text and nothing else.
    /// </summary>
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class NoteEditor_Activity : Activity
    {
        string filename;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_note_editor);
            FindViewById<RelativeLayout>(Resource.Id.btnEditorBack).Click += (o, s) => OnBackPressed();
            FindViewById<Button>(Resource.Id.btnSaveNote).Click += Save_Click;

            filename = Intent.GetStringExtra("filename");
            if (Intent.GetStringExtra("mode") == "edit")
                FindViewById<EditText>(Resource.Id.txtNote).Text = File.ReadAllText(Path.Combine(FileSystem.AppDataDirectory, filename));
        }

        void Save_Click(object sender, EventArgs e)
        {
            string text = FindViewById<EditText>(Resource.Id.txtNote).Text;
            if (text.Length < 1)
            {
                Toast.MakeText(this, "Please write your note", ToastLength.Short).Show();
                return;
            }

            // A new note takes the lowest free number, as a new path does on Home.
            if (Intent.GetStringExtra("mode") == "new")
            {
                int n = 1;
                while (File.Exists(Path.Combine(FileSystem.AppDataDirectory, "note" + n + ".fentefen")))
                    n++;
                filename = "note" + n + ".fentefen";
            }
            File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, filename), text);
            OnBackPressed();
        }

        /// <summary>
        /// Saving and Back both return to the notes.
        /// </summary>
        public override void OnBackPressed()
        {
            StartActivity(new Intent(this, typeof(Notes_Activity)));
            Finish();
        }
    }
}
