/*
 * Runs a multi-step signup screen in which four panels appear one at a time, the user picks one of
 * 21 avatars and enters a first name, last name and email. The "next" buttons go through
 * Next_Click, which hides the current panel and shows the following one. Avatar taps go through
 * Image_Click, which stores the chosen key in the image field and updates the large preview. The
 * finishing button runs Signup_Click, which checks the text fields, serializes a PersonalInfoClass
 * record as JSON into a file in the app data directory, then opens Home_Activity and closes this
 * screen. The image field is the state that avatar picking and saving share.
 */
using System;
using System.IO;
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using MyPath.Class;
using Xamarin.Essentials;
using Android.Content.PM;
using Android.Animation;
using Android.Content;
using System.Linq;
using Nancy.Json;
using Android.Views.InputMethods;

namespace MyPath.Activities
{
    [Activity(Theme = "@style/AppTheme_Splash_Screen", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Signup_Activity : Activity
    {
        ObjectAnimator animator;
        /// <summary>
        /// Starts as "a1", so a user who never taps an avatar is saved with the first avatar's key.
        /// </summary>
        string image = "a1";
        ImageView ImgMain;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.AvatarSecimi);

            // Panels 2 to 4 start hidden so that Next_Click can reveal them in order.
            FindViewById<LinearLayout>(Resource.Id.linear2).Visibility = ViewStates.Gone;
            FindViewById<LinearLayout>(Resource.Id.linear3).Visibility = ViewStates.Gone;
            FindViewById<LinearLayout>(Resource.Id.linear4).Visibility = ViewStates.Gone;

            // Each button passes the number of the panel it reveals, and Next_Click turns that
            // number into visibility changes.
            FindViewById<Button>(Resource.Id.btnSiradaki).Click += (o, s) =>
            {
                Next_Click('2');
            };
            FindViewById<Button>(Resource.Id.btnSonra2).Click += (o, s) =>
            {
                Next_Click('3');
            };
            FindViewById<Button>(Resource.Id.btnSonra3).Click += (o, s) =>
            {
                Next_Click('4');
            };
            FindViewById<Button>(Resource.Id.btnTamamla).Click += Signup_Click;


            ImgMain = FindViewById<ImageView>(Resource.Id.imgAvatarWhite);
            // The order of this array matters: index i receives key "a" + (i + 1), so img1 gets
            // "a1" and img21 gets "a21", matching the cases in Image_Click.
            var ImgList = new ImageView[]{
                FindViewById<ImageView>(Resource.Id.img1),
                FindViewById<ImageView>(Resource.Id.img2),
                FindViewById<ImageView>(Resource.Id.img3),
                FindViewById<ImageView>(Resource.Id.img4),
                FindViewById<ImageView>(Resource.Id.img5),
                FindViewById<ImageView>(Resource.Id.img6),
                FindViewById<ImageView>(Resource.Id.img7),
                FindViewById<ImageView>(Resource.Id.img8),
                FindViewById<ImageView>(Resource.Id.img9),
                FindViewById<ImageView>(Resource.Id.img10),
                FindViewById<ImageView>(Resource.Id.img11),
                FindViewById<ImageView>(Resource.Id.img12),
                FindViewById<ImageView>(Resource.Id.img13),
                FindViewById<ImageView>(Resource.Id.img14),
                FindViewById<ImageView>(Resource.Id.img15),
                FindViewById<ImageView>(Resource.Id.img16),
                FindViewById<ImageView>(Resource.Id.img17),
                FindViewById<ImageView>(Resource.Id.img18),
                FindViewById<ImageView>(Resource.Id.img19),
                FindViewById<ImageView>(Resource.Id.img20),
                FindViewById<ImageView>(Resource.Id.img21),
            };

            for (int i = 0; i < ImgList.Length; i++)
            {
                // TransitionName carries the avatar key here, and Image_Click reads it back; for
                // example, tapping img5 (index 4) yields "a5".
                ImgList[i].TransitionName = "a" + (i + 1);
                ImgList[i].Click += Image_Click;
            }


        }

        /// <summary>
        /// The checks run in order, and the first failing one shows a toast and returns, so nothing
        /// is written and the screen stays open.
        /// </summary>
        private void Signup_Click(object sender, EventArgs e)
        {
            string name = FindViewById<EditText>(Resource.Id.txtSignupName).Text;
            string lastname = FindViewById<EditText>(Resource.Id.txtSignupLastname).Text;
            string email = FindViewById<EditText>(Resource.Id.txtSignupMail).Text;

            if (name.Length < 1)
            {
                Toast.MakeText(this, "Please enter your first name", ToastLength.Short).Show();
                return;
            }
            // Only names of 1 or 2 characters get past the previous check and fail here; for
            // example, "Al" (length 2) is rejected and "Ali" (length 3) passes.
            if (name.Length < 3)
            {
                Toast.MakeText(this, "You have to enter a longer name\nIt should be longer than 3 word", ToastLength.Short).Show();
                return;
            }

            if (lastname.Length < 1)
            {
                Toast.MakeText(this, "Please enter your last name", ToastLength.Short).Show();
                return;
            }
            if (lastname.Length < 3)
            {
                Toast.MakeText(this, "You have to enter a longer last name\nIt should be longer than 3 word", ToastLength.Short).Show();
                return;
            }

            if (email.Length < 8)
            {
                Toast.MakeText(this, "The entered email is incorrect", ToastLength.Short).Show();
                return;
            }

            if (!email.Contains(".") || !email.Contains("@"))
            {
                Toast.MakeText(this, "The entered email is incorrect", ToastLength.Short).Show();
                return;
            }

            // Both names are re-cased by NameFormat, and the join date is the current local date
            // in yyyy/MM/dd form.
            PersonalInfoClass info = new PersonalInfoClass
            {
                avatarname = image,
                name = NameFormat(name),
                lastname = NameFormat(lastname),
                joindate = DateTime.Now.ToString("yyyy/MM/dd"),
                mail = email,
                notifyTutorial = true,
            };

            string jsonString = new JavaScriptSerializer().Serialize(info);
            // WriteAllText replaces any earlier file with the same name, so signing up again
            // overwrites the stored record.
            File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen"), jsonString);

            // Finish closes this activity after Home_Activity starts, so pressing back from the
            // home screen does not return to signup.
            StartActivity(new Intent(this, typeof(Home_Activity)));
            Finish();

        }

        void Next_Click(char ch)
        {
            // Each case hides only the panel before the one it reveals, so the steps rely on being
            // taken in order 2, 3, 4; any other character changes nothing.
            switch (ch)
            {
                case '2':
                    FindViewById<LinearLayout>(Resource.Id.linear1).Visibility = ViewStates.Gone;
                    FindViewById<LinearLayout>(Resource.Id.linear2).Visibility = ViewStates.Visible;
                    break;
                case '3':
                    FindViewById<LinearLayout>(Resource.Id.linear2).Visibility = ViewStates.Gone;
                    FindViewById<LinearLayout>(Resource.Id.linear3).Visibility = ViewStates.Visible;
                    break;
                case '4':
                    FindViewById<LinearLayout>(Resource.Id.linear3).Visibility = ViewStates.Gone;
                    FindViewById<LinearLayout>(Resource.Id.linear4).Visibility = ViewStates.Visible;
                    break;
            }
        }

        /// <summary>
        /// Upper-cases the first character and lower-cases the rest using the current culture; for
        /// example, "mARY" becomes "Mary", and an empty string returns "".
        /// </summary>
        string NameFormat(string text)
        {
            string formatted = "";
            for (int i = 0; i < text.Length; i++)
            {
                if (i == 0)
                {
                    formatted += text[i].ToString().ToUpper();
                }
                else
                {
                    formatted += text[i].ToString().ToLower();
                }
            }
            return formatted;
        }


        void Image_Click(object sender, EventArgs e)
        {
            // This handler is attached only to the 21 avatar images in OnCreate, so the sender is
            // one of those ImageViews.
            ImageView ImgClick = sender as ImageView;
            // The key is stored before the switch, so it is saved even when no case below matches
            // it.
            image = ImgClick.TransitionName;
            // Each key maps to the mipmap resource with the same number; a key with no matching
            // case leaves the preview unchanged.
            switch (ImgClick.TransitionName)
            {
                case "a1":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar1);
                    break;
                case "a2":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar2);
                    break;
                case "a3":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar3);
                    break;
                case "a4":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar4);
                    break;
                case "a5":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar5);
                    break;
                case "a6":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar6);
                    break;
                case "a7":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar7);
                    break;
                case "a8":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar8);
                    break;
                case "a9":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar9);
                    break;
                case "a10":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar10);
                    break;
                case "a11":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar11);
                    break;
                case "a12":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar12);
                    break;
                case "a13":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar13);
                    break;
                case "a14":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar14);
                    break;
                case "a15":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar15);
                    break;
                case "a16":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar16);
                    break;
                case "a17":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar17);
                    break;
                case "a18":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar18);
                    break;
                case "a19":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar19);
                    break;
                case "a20":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar20);
                    break;
                case "a21":
                    ImgMain.SetImageResource(Resource.Mipmap.avatar21);
                    break;
            }
        }
    }
}
