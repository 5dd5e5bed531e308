/*
 * Home screen of the app. On create it reads the saved personal-info JSON from app data and either
 * sends the user to signup, the tutorial or the more-info screen, or sets up the drawer and
 * toolbar and builds a list of paths from the other JSON files in app data. All drawer entries
 * share one click handler, which tells them apart by TransitionName codes "1" to "8". List rows
 * carry their path id in TransitionName, so List_Click can hand it to Path_Activity. A bottom
 * sheet under FilterLayout collects a new path and saves it as the next free numbered file.
 * LoadingProgress slides a progress panel in and out for both loading and saving, and OnPause asks
 * the home-screen widgets to reload their lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.Animation;
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidX.AppCompat.App;
using AndroidX.DrawerLayout.Widget;
using AndroidX.SwipeRefreshLayout.Widget;
using Google.Android.Material.Navigation;
using MyPath.Activities.Home;
using MyPath.Activities.Tutorial;
using MyPath.Activities.Widget;
using MyPath.Class;
using Nancy.Json;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Path = System.IO.Path;


namespace MyPath.Activities
{
    /// <summary>
    /// Orientation is fixed to portrait, so the activity is not recreated by rotating the device.
    /// </summary>
    [Activity(Label = "", Theme = "@style/AppTheme_Home", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Home_Activity : AppCompatActivity
    {
        /// <summary>
        /// Loaded by PersonalInformation; SetNavigation reads name, lastname, mail and avatarname
        /// from it, so it must be filled before SetNavigation runs.
        /// </summary>
        PersonalInfoClass personalInfo;
        /// <summary>
        /// Container that LoadList clears and refills with either one row per path or the
        /// empty-list layout.
        /// </summary>
        LinearLayout LiHomeMain;
        /// <summary>
        /// Shared by every animation in the class; each new animation replaces the reference, while
        /// animations already started keep running.
        /// </summary>
        ObjectAnimator animator;
        /// <summary>
        /// Load counter: each LoadList call bumps it and keeps its own number to compare after
        /// every await.
        /// </summary>
        int listLoads;
        /// <summary>
        /// True while the panel is meant to be visible; the hide branch of LoadingProgress checks
        /// it after its 500 ms wait, so a show in between keeps the panel up.
        /// </summary>
        bool progressShown;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Xamarin.Essentials needs Platform.Init before FileSystem and Browser are used later
            // in this class.
            Platform.Init(this, savedInstanceState);
            SetContentView(Resource.Layout.Home_Layout);

            AndroidX.AppCompat.Widget.Toolbar HomeToolbar = FindViewById<AndroidX.AppCompat.Widget.Toolbar>(Resource.Id.Home_toolbar);
            SetSupportActionBar(HomeToolbar);
            DrawerLayout drawerlayout = FindViewById<DrawerLayout>(Resource.Id.Home_drawer);
            // The toggle ties the toolbar's drawer icon to the drawer, and SyncState makes the
            // icon match the drawer's current open or closed state.
            AndroidX.AppCompat.App.ActionBarDrawerToggle toggle = new AndroidX.AppCompat.App.ActionBarDrawerToggle(this, drawerlayout, HomeToolbar, Resource.String.DrawerOpen, Resource.String.DrawerClose);
            drawerlayout.AddDrawerListener(toggle);
            toggle.SyncState();

            LiHomeMain = FindViewById<LinearLayout>(Resource.Id.Home_linear);
            FindViewById<LinearLayout>(Resource.Id.FilterLayout).SetBackgroundColor(Android.Graphics.Color.Argb(170, 0, 0, 0));
            // Removing before adding keeps at most one Refresh subscription of this handler.
            FindViewById<SwipeRefreshLayout>(Resource.Id.Home_swipe).Refresh -= Home_Activity_Refresh;
            FindViewById<SwipeRefreshLayout>(Resource.Id.Home_swipe).Refresh += Home_Activity_Refresh;

            // PersonalInformation runs first because it may redirect away and because
            // SetNavigation and SetToolbar depend on personalInfo.
            PersonalInformation();
            LoadList();
        }

        /// <summary>
        /// Each widget type is notified in its own try block, so a failure for Path_Widget does not
        /// skip Daily_Widget; exceptions are ignored in both.
        /// </summary>
        protected override void OnPause()
        {
            try
            {
                AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(this);
                // Returns the id of every placed instance of this provider; with none placed the
                // array is empty and the loop does nothing.
                int[] ids = appWidgetManager.GetAppWidgetIds(new ComponentName(this, Java.Lang.Class.FromType(typeof(Path_Widget))));
                foreach (int item in ids)
                {
                    // Marks the collection behind listView2 as changed so that widget instance
                    // reloads its list data.
                    appWidgetManager.NotifyAppWidgetViewDataChanged(item, Resource.Id.listView2);
                }
            }
            catch { }

            try
            {
                AppWidgetManager appWidgetManager = AppWidgetManager.GetInstance(this);
                int[] ids = appWidgetManager.GetAppWidgetIds(new ComponentName(this, Java.Lang.Class.FromType(typeof(Daily_Widget))));
                foreach (int item in ids)
                {
                    appWidgetManager.NotifyAppWidgetViewDataChanged(item, Resource.Id.listView1);
                }
            }
            catch { }
            base.OnPause();
        }

        /// <summary>
        /// LoadList is async void and returns at its first await, so the spinner is cleared at once
        /// while rows may still be added; the sliding progress panel covers the rest of the load.
        /// </summary>
        void Home_Activity_Refresh(object sender, EventArgs e)
        {
            LoadList();
            (sender as SwipeRefreshLayout).Refreshing = false;
        }

        /// <summary>
        /// Three outcomes: no info file leads to Signup_Activity; a file whose notifyTutorial is
        /// false leads to Tutorial_Activity; otherwise the drawer and toolbar are set up and a mail
        /// shorter than five characters leads to GetMoreInfo_Acivity. Each redirect finishes this
        /// activity.
        /// </summary>
        void PersonalInformation()
        {
            if (File.Exists(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen")))
            {
                using (var streamReader = new StreamReader(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen")))
                {
                    personalInfo = new PersonalInfoClass();
                    personalInfo = JsonConvert.DeserializeObject<PersonalInfoClass>(streamReader.ReadToEnd());
                    streamReader.Close();
                }

                if (!personalInfo.notifyTutorial)
                {
                    // The flag is saved before leaving, so the next time this screen opens the
                    // tutorial is skipped.
                    personalInfo.notifyTutorial = true;
                    File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, "personalinfo.fentefen"), new JavaScriptSerializer().Serialize(personalInfo));
                    StartActivity(new Intent(this, typeof(Tutorial_Activity)));
                    Finish();
                    return;
                }
                else
                {
                    // Navigation and toolbar are wired before the mail check below, so they are
                    // set up even when that check redirects.
                    SetNavigation();
                    SetToolbar();
                }

                // Length below 5 redirects: a 4-character mail goes to GetMoreInfo_Acivity, a
                // 5-character one stays here.
                if (personalInfo.mail.Length < 5)
                {
                    StartActivity(new Intent(this, typeof(GetMoreInfo_Acivity)));
                    Finish();
                    return;
                }
            }
            else
            {
                // Without the info file the user is sent to signup and this activity finishes.
                StartActivity(new Intent(this, typeof(Signup_Activity)));
                Finish();
            }
        }

        /// <summary>
        /// The header view at index 0 holds the user's name, mail, avatar and menu buttons. Each
        /// button's TransitionName is used as a tag: 1 new path sheet, 2 account, 3 notes, 4 about,
        /// 5 daily, 6 store listing, 7 website, 8 privacy page, all handled by
        /// NavigationButton_Click.
        /// </summary>
        void SetNavigation()
        {
            NavigationView nav = FindViewById<NavigationView>(Resource.Id.Home_navigation);
            View navigationView = nav.GetHeaderView(0);
            navigationView.FindViewById<TextView>(Resource.Id.Home_username).Text = personalInfo.name + " " + personalInfo.lastname;
            navigationView.FindViewById<TextView>(Resource.Id.Home_usergmail).Text = personalInfo.mail;
            navigationView.FindViewById<LinearLayout>(Resource.Id.pending_btn).TransitionName = "1";
            navigationView.FindViewById<LinearLayout>(Resource.Id.pending_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.pending_btn).Click += NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.profile_btn).TransitionName = "2";
            navigationView.FindViewById<LinearLayout>(Resource.Id.profile_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.profile_btn).Click += NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.notebook_btn).TransitionName = "3";
            navigationView.FindViewById<LinearLayout>(Resource.Id.notebook_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.notebook_btn).Click += NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.about_btn).TransitionName = "4";
            navigationView.FindViewById<LinearLayout>(Resource.Id.about_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.about_btn).Click += NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.routine_btn).TransitionName = "5";
            navigationView.FindViewById<LinearLayout>(Resource.Id.routine_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.routine_btn).Click += NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.rate_btn).TransitionName = "6";
            navigationView.FindViewById<LinearLayout>(Resource.Id.rate_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.rate_btn).Click += NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.visit_btn).TransitionName = "7";
            navigationView.FindViewById<LinearLayout>(Resource.Id.visit_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.visit_btn).Click += NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.privacy_btn).TransitionName = "8";
            navigationView.FindViewById<LinearLayout>(Resource.Id.privacy_btn).Click -= NavigationButton_Click;
            navigationView.FindViewById<LinearLayout>(Resource.Id.privacy_btn).Click += NavigationButton_Click;

            // Tapping the toolbar avatar opens Account_Activity, the same as drawer code "2".
            FindViewById<ImageView>(Resource.Id.user_avatar).Click += ((o, s) =>
            {
                StartActivity(new Intent(this, typeof(Account_Activity)));
                Finish();
                return;
            });

            // One call fills both the toolbar avatar and the drawer avatar from the saved avatar
            // name.
            new SetAvatarImageInHomeLayout().SetImage(FindViewById<ImageView>(Resource.Id.user_avatar), navigationView.FindViewById<ImageView>(Resource.Id.NavigationAvatarImage), personalInfo.avatarname);
        }

        /// <summary>
        /// The codes are distinct, so only one branch runs per click. The method is async void so
        /// it can await the browser, and after any branch the drawer is closed, even when another
        /// activity was started.
        /// </summary>
        async void NavigationButton_Click(object sender, EventArgs eventArgs)
        {
            LinearLayout btn = sender as LinearLayout;
            if (btn.TransitionName == "1")
            {
                FindViewById<LinearLayout>(Resource.Id.FilterLayout).Visibility = ViewStates.Visible;
                // Clearing the fields keeps an earlier unsaved draft from showing up in a new
                // sheet.
                FindViewById<EditText>(Resource.Id.Path_name).Text = "";
                FindViewById<EditText>(Resource.Id.Path_label).Text = "";
                FindViewById<EditText>(Resource.Id.Path_description).Text = "";
                // The sheet jumps 100 px down instantly (duration 0) and then slides back to 0
                // over 300 ms, which gives a slide-up effect.
                animator = ObjectAnimator.OfFloat(FindViewById<LinearLayout>(Resource.Id.bottom_sheet), "translationY", 100f);
                animator.SetDuration(0);
                animator.Start();
                animator = ObjectAnimator.OfFloat(FindViewById<LinearLayout>(Resource.Id.bottom_sheet), "translationY", 0f);
                animator.SetDuration(300);
                animator.Start();
            }

            if (btn.TransitionName == "2")
            {
                StartActivity(new Intent(this, typeof(Account_Activity)));
                Finish();
            }

            if (btn.TransitionName == "3")
            {
                StartActivity(new Intent(this, typeof(Notes_Activity)));
                Finish();
            }

            if (btn.TransitionName == "4")
            {
                StartActivity(new Intent(this, typeof(About_Activity)));
                Finish();
            }

            if (btn.TransitionName == "5")
            {
                StartActivity(new Intent(this, typeof(Daily_Activity)));
                Finish();
            }

            if (btn.TransitionName == "6")
            {
                // Opens the app's store listing through a market: URI with ACTION_VIEW; this
                // activity stays open.
                Intent intent = new Intent(Intent.ActionView);
                intent.SetData(Android.Net.Uri.Parse("market://details?id=com.FENTEFEN.mypath"));
                StartActivity(intent);
            }

            if (btn.TransitionName == "7")
            {
                // Opens the page in the system-preferred in-app browser with a white toolbar; any
                // failure to open is ignored.
                try { await Browser.OpenAsync("https://developer.example/en", new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred, TitleMode = BrowserTitleMode.Show, PreferredToolbarColor = System.Drawing.Color.White }); }
                catch { }
            }

            if (btn.TransitionName == "8")
            {
                try { await Browser.OpenAsync("https://developer.example/en/android/mypath/privacy-policy", new BrowserLaunchOptions { LaunchMode = BrowserLaunchMode.SystemPreferred, TitleMode = BrowserTitleMode.Show, PreferredToolbarColor = System.Drawing.Color.White }); }
                catch { }
            }
            FindViewById<DrawerLayout>(Resource.Id.Home_drawer).CloseDrawer((int)GravityFlags.Start);
        }

        /// <summary>
        /// Called once from PersonalInformation; handlers here are added with += only, so each runs
        /// once per click.
        /// </summary>
        void SetToolbar()
        {
            FindViewById<ImageView>(Resource.Id.Home_search).Click += ((o, s) =>
            {
                // Search does not finish this activity, so going back returns to the home list.
                StartActivity(new Intent(this, typeof(Search_Activity)));
                return;
            });

            FindViewById<ImageView>(Resource.Id.Home_addpath).Click += ((s, o) =>
            {
                // Same sheet opening sequence as drawer code "1": show overlay, clear fields, jump
                // down 100 px, slide up over 300 ms.
                FindViewById<LinearLayout>(Resource.Id.FilterLayout).Visibility = ViewStates.Visible;
                FindViewById<EditText>(Resource.Id.Path_name).Text = "";
                FindViewById<EditText>(Resource.Id.Path_label).Text = "";
                FindViewById<EditText>(Resource.Id.Path_description).Text = "";
                animator = ObjectAnimator.OfFloat(FindViewById<LinearLayout>(Resource.Id.bottom_sheet), "translationY", 100f);
                animator.SetDuration(0);
                animator.Start();
                animator = ObjectAnimator.OfFloat(FindViewById<LinearLayout>(Resource.Id.bottom_sheet), "translationY", 0f);
                animator.SetDuration(300);
                animator.Start();
            });

            // Tapping the dimmed overlay only hides the keyboard for the three fields; the sheet
            // stays open.
            FindViewById<LinearLayout>(Resource.Id.FilterLayout).Click += ((s, o) =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_name).WindowToken, 0);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_label).WindowToken, 0);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_description).WindowToken, 0);
            });

            FindViewById<Button>(Resource.Id.btnCancelPath).Click += ((o, s) =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_name).WindowToken, 0);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_label).WindowToken, 0);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_description).WindowToken, 0);
                // OnBackPressed hides FilterLayout when the drawer is closed, which dismisses the
                // sheet.
                OnBackPressed();
            });

            FindViewById<ImageView>(Resource.Id.btnCancelPath1).Click += ((o, s) =>
            {
                InputMethodManager imm = (InputMethodManager)GetSystemService(InputMethodService);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_name).WindowToken, 0);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_label).WindowToken, 0);
                imm.HideSoftInputFromWindow(FindViewById<EditText>(Resource.Id.Path_description).WindowToken, 0);
                OnBackPressed();
            });

            // Shows the panel, yields once, checks the input, writes the next free numbered file
            // and opens Path_Activity for it.
            FindViewById<Button>(Resource.Id.btnSavePath).Click += async (o, s) =>
            {
                LoadingProgress(true);
                // Awaiting a started Task resumes on the UI thread through a posted continuation,
                // which gives the progress panel a chance to draw before the checks run.
                Task waitforvisibleprogress2 = new Task(() => { Java.Lang.Thread.Sleep(0); });
                waitforvisibleprogress2.Start();
                await waitforvisibleprogress2;

                // The name must be non-empty; each failed check shows a toast, hides the panel and
                // leaves the sheet open for editing.
                if (FindViewById<EditText>(Resource.Id.Path_name).Text.Length < 1)
                {
                    Toast.MakeText(this, "Please enter the path name", ToastLength.Short).Show();
                    LoadingProgress(false);
                    return;
                }

                // The label needs at least 3 characters, so "ab" is rejected.
                if (FindViewById<EditText>(Resource.Id.Path_label).Text.Length < 3)
                {
                    Toast.MakeText(this, "The path name is too short", ToastLength.Short).Show();
                    LoadingProgress(false);
                    return;
                }

                if (FindViewById<EditText>(Resource.Id.Path_label).Text.Length < 1)
                {
                    Toast.MakeText(this, "Please enter the path name", ToastLength.Short).Show();
                    LoadingProgress(false);
                    return;
                }

                // pathid and created_date are set inside the loop below, once a free number is
                // found.
                PathValuesClass pathValues = new PathValuesClass();
                pathValues.path_name = FindViewById<EditText>(Resource.Id.Path_name).Text;
                pathValues.path_label = FindViewById<EditText>(Resource.Id.Path_label).Text;
                pathValues.path_description = FindViewById<EditText>(Resource.Id.Path_description).Text;

                // Takes the lowest positive number that has no "<n>.fentefen" file. For example, if
                // 1 and 2 exist and 4 exists, the new path becomes 3, so numbers freed by deleted
                // files are reused.
                var createPath = 1;
                while (true)
                {
                    if (!File.Exists(Path.Combine(FileSystem.AppDataDirectory, createPath + ".fentefen")))
                    {
                        pathValues.pathid = createPath.ToString();
                        // The format gives year/month/day, two spaces, then 24-hour time.
                        pathValues.created_date = DateTime.Now.ToString("yyyy/MM/dd  HH:mm");
                        var serializjsontask = new JavaScriptSerializer().Serialize(pathValues);
                        File.WriteAllText(Path.Combine(FileSystem.AppDataDirectory, createPath + ".fentefen"), serializjsontask);
                        break;
                    }
                    else
                    {
                        createPath++;
                        // Each number already taken adds a 20 ms pause, so ten taken numbers delay
                        // the write by about 200 ms.
                        Task waitforvisibleprogress11 = new Task(() => { Java.Lang.Thread.Sleep(20); });
                        waitforvisibleprogress11.Start();
                        await waitforvisibleprogress11;
                    }
                }

                LoadingProgress(false);
                Task waitforvisibleprogress1 = new Task(() => { Java.Lang.Thread.Sleep(0); });
                waitforvisibleprogress1.Start();
                await waitforvisibleprogress1;
                Intent intent = new Intent(this, typeof(Path_Activity));
                // The ID extra is the file number as a string, the same key List_Click uses.
                intent.PutExtra("ID", createPath.ToString());
                StartActivity(intent);
                Finish();
            };
        }

        /// <summary>
        /// Rebuilds the home list from the app data folder. Every file except personalinfo.fentefen
        /// and names containing "note" or "Day_" is parsed as a path JSON, so any other file placed
        /// here must not use those names.
        /// </summary>
        async void LoadList()
        {
            // A newer load (a pull while rows are still being added) takes the list over; this one
            // stops before it next clears or adds.
            int load = ++listLoads;
            DirectoryInfo filedir = new DirectoryInfo(Path.Combine(FileSystem.AppDataDirectory));
            FileInfo[] Files = filedir.GetFiles();
            // At most one file, normally only the personal info, goes straight to the empty layout
            // without showing the progress panel.
            if (Files.Count() > 1)
            {
                LoadingProgress(true);
                // A 1 ms yield lets the panel start sliding in before the files are read.
                Task waitforvisibleprogress = new Task(() => { Java.Lang.Thread.Sleep(1); });
                waitforvisibleprogress.Start();
                await waitforvisibleprogress;

                List<PathValuesClass> pathValues = new List<PathValuesClass>();
                foreach (FileInfo file in Files)
                {
                    // Example: "3.fentefen" is parsed, while any name containing "note" or "Day_"
                    // anywhere is skipped.
                    if (file.Name != "personalinfo.fentefen" && !file.Name.Contains("note") && !file.Name.Contains("Day_"))
                    {
                        using (var streamReader = new StreamReader(file.FullName))
                        {
                            // Rows follow the order GetFiles returns, which is not guaranteed to
                            // be sorted by path number.
                            pathValues.Add(JsonConvert.DeserializeObject<PathValuesClass>(streamReader.ReadToEnd()));
                            streamReader.Close();
                        }
                    }
                }

                Task waitforvisibleprogress2 = new Task(() => { Java.Lang.Thread.Sleep(1); });
                waitforvisibleprogress2.Start();
                await waitforvisibleprogress2;
                // The check comes before RemoveAllViews, so a superseded load never clears rows a
                // newer load has added.
                if (load != listLoads) return;

                if (pathValues.Count() > 0)
                {
                    // The list is cleared only once at least one path has been read.
                    LiHomeMain.RemoveAllViews();

                    foreach (PathValuesClass item in pathValues)
                    {
                        View view = LayoutInflater.From(this).Inflate(Resource.Layout.listitem_path, null, false);
                        // The row's TransitionName holds pathid, which List_Click passes on as the
                        // ID extra.
                        view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutItem).TransitionName = item.pathid;
                        view.FindViewById<LinearLayout>(Resource.Id.LinearLayoutItem).Click += List_Click;
                        view.FindViewById<TextView>(Resource.Id.textView_Name).Text = item.path_name;
                        view.FindViewById<TextView>(Resource.Id.textView_Summary).Text = "Created date : " + item.created_date + "\nLast update : " + item.last_change;
                        view.FindViewById<TextView>(Resource.Id.textView_Expand).Text = "Expand";
                        view.FindViewById<TextView>(Resource.Id.textView_description).Text = item.path_description;
                        // The expand control is the parent of the Expand text; Expand_Click climbs
                        // one more level from it to find the description and arrow.
                        LinearLayout expandbtn = (LinearLayout)view.FindViewById<TextView>(Resource.Id.textView_Expand).Parent;
                        expandbtn.Click -= Expand_Click;
                        expandbtn.Click += Expand_Click;
                        // A completed path shows the check image and hides the percentage and
                        // progress bar.
                        if (item.complete)
                        {
                            view.FindViewById<ImageView>(Resource.Id.imageView_Score).Visibility = ViewStates.Visible;
                            view.FindViewById<ProgressBar>(Resource.Id.progressBar_Score).Visibility = ViewStates.Gone;
                            view.FindViewById<TextView>(Resource.Id.textView_Score).Visibility = ViewStates.Gone;
                            view.FindViewById<TextView>(Resource.Id.textView_Summary).Text = "It's done🎉\nCreated date : " + item.created_date + "\nLast update : " + item.last_change;
                        }
                        else
                        {
                            // Integer percent of finished tasks: 3 of 7 gives 300 / 7 = 42. With
                            // no tasks the score stays 0, so no division by zero happens.
                            int countTasks = 0;
                            int countTasksSuccessful = 0;
                            int middleScore = 0;
                            if (item.tasks.Count() > 0)
                            {
                                countTasks = item.tasks.Count();
                                countTasksSuccessful = item.tasks.FindAll(task => task.task_status).Count();
                                middleScore = countTasksSuccessful * 100 / countTasks;
                            }
                            view.FindViewById<ImageView>(Resource.Id.imageView_Score).Visibility = ViewStates.Gone;
                            view.FindViewById<ProgressBar>(Resource.Id.progressBar_Score).Visibility = ViewStates.Visible;
                            view.FindViewById<TextView>(Resource.Id.textView_Score).Visibility = ViewStates.Visible;
                            view.FindViewById<TextView>(Resource.Id.textView_Score).Text = middleScore + "%";
                            view.FindViewById<ProgressBar>(Resource.Id.progressBar_Score).Progress = middleScore;
                        }

                        // Rows are added one at a time with a short yield in between, so they
                        // appear gradually and a newer load can take over between rows.
                        LiHomeMain.AddView(view);
                        Task waitforvisibleprogress1 = new Task(() => { Java.Lang.Thread.Sleep(1); });
                        waitforvisibleprogress1.Start();
                        await waitforvisibleprogress1;
                        if (load != listLoads) return;
                    }
                }
                else
                {
                    // Files were present but none was a path, so the empty layout is shown.
                    View view = LayoutInflater.From(this).Inflate(Resource.Layout.list_of_empty, null, false);
                    LiHomeMain.RemoveAllViews();
                    LiHomeMain.AddView(view);
                }

                // Reached only by a load that was not superseded; a superseded load leaves hiding
                // the panel to the newer one.
                LoadingProgress(false);
                Task waitforvisibleprogress11 = new Task(() => { Java.Lang.Thread.Sleep(1); });
                waitforvisibleprogress11.Start();
                await waitforvisibleprogress11;
            }
            else
            {
                // The panel was never shown on this branch, so it is not hidden here.
                View view = LayoutInflater.From(this).Inflate(Resource.Layout.list_of_empty, null, false);
                LiHomeMain.RemoveAllViews();
                LiHomeMain.AddView(view);
            }
        }

        /// <summary>
        /// Opens the tapped path by the id stored in the row's TransitionName and finishes the home
        /// screen.
        /// </summary>
        void List_Click(object sender, EventArgs e)
        {
            LinearLayout ll = sender as LinearLayout;
            Intent intent = new Intent(this, typeof(Path_Activity));
            intent.PutExtra("ID", ll.TransitionName);
            StartActivity(intent);
            Finish();
        }

        /// <summary>
        /// The row's state is read from the description's visibility, so the layout's starting
        /// visibility decides what the first click does. Expanding turns the arrow from 0 to 270
        /// degrees over 800 ms, and collapsing turns it back.
        /// </summary>
        void Expand_Click(object sender, EventArgs eventArgs)
        {
            LinearLayout btn = sender as LinearLayout;
            LinearLayout line = (LinearLayout)btn.Parent;
            if (line.FindViewById<TextView>(Resource.Id.textView_description).Visibility == ViewStates.Visible)
            {
                line.FindViewById<TextView>(Resource.Id.textView_Expand).Text = "Expand";
                line.FindViewById<TextView>(Resource.Id.textView_description).Visibility = ViewStates.Gone;
                animator = ObjectAnimator.OfFloat(line.FindViewById<ImageView>(Resource.Id.imageView_Expand), "rotation", 270f, 0f);
                animator.SetDuration(800);
                animator.Start();
            }
            else
            {
                line.FindViewById<TextView>(Resource.Id.textView_Expand).Text = "Collapse";
                line.FindViewById<TextView>(Resource.Id.textView_description).Visibility = ViewStates.Visible;
                animator = ObjectAnimator.OfFloat(line.FindViewById<ImageView>(Resource.Id.imageView_Expand), "rotation", 0f, 270f);
                animator.SetDuration(800);
                animator.Start();
            }
        }

        /// <summary>
        /// Back first closes an open drawer, then hides the new-path overlay without animation, and
        /// only then finishes the activity.
        /// </summary>
        public override void OnBackPressed()
        {
            DrawerLayout drawerlayout = FindViewById<DrawerLayout>(Resource.Id.Home_drawer);
            if (drawerlayout.IsDrawerOpen((int)GravityFlags.Start))
            {
                drawerlayout.CloseDrawer((int)GravityFlags.Start);
                return;
            }

            if (FindViewById<LinearLayout>(Resource.Id.FilterLayout).Visibility == ViewStates.Visible)
            {
                FindViewById<LinearLayout>(Resource.Id.FilterLayout).Visibility = ViewStates.Gone;
                return;
            }

            Finish();
        }

        public override void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults)
        {
            // Passes permission results to Xamarin.Essentials so its pending permission requests
            // can complete.
            Platform.OnRequestPermissionsResult(requestCode, permissions, grantResults);
            base.OnRequestPermissionsResult(requestCode, permissions, grantResults);
        }

        /// <summary>
        /// async void so the hide branch can wait for the slide-out before hiding the container;
        /// callers do not wait for it.
        /// </summary>
        async void LoadingProgress(bool state)
        {
            if (state)
            {
                // Skipping when the panel is already shown keeps a second call from restarting
                // the slide-in; a panel still sliding out is shown again.
                if (!progressShown)
                {
                    progressShown = true;
                    FindViewById<LinearLayout>(Resource.Id.linearprogress).Visibility = ViewStates.Visible;
                    // The panel jumps 800 px to the left instantly and then slides back to 0 over
                    // 500 ms.
                    animator = ObjectAnimator.OfFloat(FindViewById<RelativeLayout>(Resource.Id.LoadingProgress), "translationX", -800f);
                    animator.SetDuration(0);
                    animator.Start();
                    animator = ObjectAnimator.OfFloat(FindViewById<RelativeLayout>(Resource.Id.LoadingProgress), "translationX", 0f);
                    animator.SetDuration(500);
                    animator.Start();
                }
            }
            else
            {
                progressShown = false;
                animator = ObjectAnimator.OfFloat(FindViewById<RelativeLayout>(Resource.Id.LoadingProgress), "translationX", -800f);
                animator.SetDuration(500);
                animator.Start();
                // The 500 ms wait matches the slide-out, so the container is hidden once the panel
                // is off screen.
                Task waitforvisibleprogress1 = new Task(() => { Java.Lang.Thread.Sleep(500); });
                waitforvisibleprogress1.Start();
                await waitforvisibleprogress1;
                if (!progressShown)
                    FindViewById<LinearLayout>(Resource.Id.linearprogress).Visibility = ViewStates.Gone;
            }
        }
    }
}
