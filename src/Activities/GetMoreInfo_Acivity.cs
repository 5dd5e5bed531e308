/*
 * Asks the user for a mail address and saves it into the stored profile. OnCreate loads
 * personalinfo.fentefen into personalInfo, or opens Signup_Activity when the file is missing, and
 * then wires the button. On a valid address the whole profile is written back with the new mail,
 * and the user is sent to Home_Activity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using MyPath.Class;
using Nancy.Json;
using System;
using System.IO;
using Xamarin.Essentials;

namespace MyPath.Activities
{
    [Activity(Label = "", Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class GetMoreInfo_Acivity : Activity
    {
        /// <summary>
        /// Starts as an empty profile so the field is never null before the file is read.
        /// </summary>
        PersonalInfoClass personalInfo = new PersonalInfoClass();
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.signup_getinfo);
            ReadInfoFromFile();
            SetButtons();
        }
        void ReadInfoFromFile()
        {
            if (File.Exists(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen")))
            {
                using (StreamReader sr = new StreamReader(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen"))) { personalInfo = new PersonalInfoClass(); personalInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<PersonalInfoClass>(sr.ReadToEnd()); sr.Close(); }
            }
            else
            {
                // SetButtons still runs after this in OnCreate, because Finish does not stop the
                // method.
                StartActivity(new Intent(this, typeof(Signup_Activity)));
                Finish();
            }
        }
        void SetButtons()
        {
            FindViewById<Button>(Resource.Id.button1).Click += delegate {

                string mail = FindViewById<EditText>(Resource.Id.editText1).Text;

                if (mail.Length < 1)
                    Toast.MakeText(this, "Please enter your mail address", ToastLength.Short).Show();
                else if (mail.Length < 8)
                    Toast.MakeText(this, "The entered email is incorrect", ToastLength.Short).Show();
                else if (!mail.Contains(".") || !mail.Contains("@"))
                    Toast.MakeText(this, "The entered email is incorrect", ToastLength.Short).Show();
                else
                {
                    // The profile read in ReadInfoFromFile is saved with the new mail, so the rest
                    // of it is kept.
                    personalInfo.mail = mail;
                    // Overwrites the whole profile file.
                    File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen"), new JavaScriptSerializer().Serialize(personalInfo));
                    Toast.MakeText(this, "Your mail address registered", ToastLength.Short).Show();
                    StartActivity(new Intent(this, typeof(Home_Activity))); Finish();
                }
            };
        }

    }
}
