/*
 * Shows the user's saved profile. It reads the profile file from app data, deserializes it with
 * Json.NET into PersonalInfoClass, and fills the avatar and the four text fields from it. Back
 * reopens Home and finishes this screen.
 */
using System.IO;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using MyPath.Activities.Home;
using MyPath.Class;
using Newtonsoft.Json;
using Xamarin.Essentials;

namespace MyPath.Activities
{
    [Activity(Theme = "@style/AppTheme_No_ActionBar", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Account_Activity : Activity
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_account);
            FindViewById<RelativeLayout>(Resource.Id.btnback).Click += (o, s) => OnBackPressed();

            // Home opens this screen only once the profile file exists.
            PersonalInfoClass personalInfo;
            // The whole file is read as one JSON object of PersonalInfoClass's properties before
            // any view is filled.
            using (StreamReader sr = new StreamReader(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen")))
            {
                personalInfo = JsonConvert.DeserializeObject<PersonalInfoClass>(sr.ReadToEnd());
                sr.Close();
            }

            ImageView avatar = FindViewById<ImageView>(Resource.Id.account_avatar);
            // The same ImageView goes into both of SetImage's image arguments, along with the
            // saved avatar name, which defaults to a1 when the file has none.
            new SetAvatarImageInHomeLayout().SetImage(avatar, avatar, personalInfo.avatarname);
            FindViewById<TextView>(Resource.Id.account_name).Text = personalInfo.name;
            FindViewById<TextView>(Resource.Id.account_lastname).Text = personalInfo.lastname;
            FindViewById<TextView>(Resource.Id.account_mail).Text = personalInfo.mail;
            // joindate is shown just as stored; a file without it shows the class default, -.
            FindViewById<TextView>(Resource.Id.account_joindate).Text = personalInfo.joindate;
        }

        /// <summary>Home finished when it opened this screen, so Back opens it again.</summary>
        public override void OnBackPressed()
        {
            StartActivity(new Intent(this, typeof(Home_Activity)));
            Finish();
        }
    }
}
