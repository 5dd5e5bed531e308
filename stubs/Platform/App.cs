// Stand-in for Android.App and AndroidX.AppCompat.App: activities on one stack (start, pause, finish,
// back), the application context, services, pending intents, notifications and the manifest
// attributes the app's classes carry.
using System;
using System.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;

namespace Android.App
{
    public class Activity : ContextWrapper
    {
        View content;
        internal UiContext Ui;

        public Intent Intent { get; set; }
        public bool IsFinishing { get; private set; }
        public bool IsResumed { get; private set; }
        public bool IsDestroyed { get; internal set; }
        public View ContentView => content;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnResume() { }
        protected virtual void OnPause() { }

        internal void PerformCreate() { OnCreate(null); PerformResume(); }
        internal void PerformResume() { IsResumed = true; OnResume(); }
        internal void PerformPause() { IsResumed = false; OnPause(); }

        public void SetContentView(int layoutResID) => content = LayoutInflater.From(this).Inflate(layoutResID, null, false);

        public T FindViewById<T>(int id) where T : View => content?.FindViewById<T>(id);

        public virtual void OnBackPressed() => Finish();

        public virtual void Finish()
        {
            if (IsFinishing) return;
            IsFinishing = true;
            Device.Remove(this);
        }

        /// <summary>Finishes this activity and every one below it on the stack.</summary>
        public void FinishAffinity()
        {
            foreach (Activity below in Device.Activities.TakeWhile(a => a != this).ToList()) below.Finish();
            Finish();
        }

        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
    }

    public class Application : ContextWrapper
    {
        internal UiContext Ui;
        public static Context Context => Device.Application;
    }

    public abstract class Service : ContextWrapper { }

    [Flags]
    public enum PendingIntentFlags { }

    /// <summary>An intent to start an activity or to broadcast, sent later by the widget host.</summary>
    public class PendingIntent : Java.Lang.Object
    {
        readonly Intent intent;
        readonly bool broadcast;
        PendingIntent(Intent intent, bool broadcast) { this.intent = new Intent(intent); this.broadcast = broadcast; }

        /// <summary>
        /// In this stub requestCode and flags are ignored and every call makes a new PendingIntent.
        /// Android instead returns the existing one for an equal intent with the same request code.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, false);
        public static PendingIntent GetBroadcast(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent, true);

        /// <summary>Sends the intent, with a list row's fill-in merged in when there is one.</summary>
        public void Send(Intent fillIn = null)
        {
            var sent = new Intent(intent);
            if (fillIn != null) sent.FillIn(fillIn);
            if (broadcast) Device.Application.SendBroadcast(sent);
            else Device.Application.Ui.Run(() => Device.Application.StartActivity(sent));
        }
    }

    public enum NotificationImportance { Default = 3 }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// This stub registers nothing, unlike Android, which creates the channel so that
        /// notifications can be posted to it.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel) { }
    }

    /// <summary>A posted notification, as the phone shows it.</summary>
    public class Notification : Java.Lang.Object
    {
        public string Title { get; set; }
        public string Text { get; set; }
        public override string ToString() => Title + ": " + Text;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public string Permission { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public string Label { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Resource { get; set; }
    }
}

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        /// <summary>
        /// This stub does nothing, unlike AppCompat, which makes the toolbar the activity's action
        /// bar.
        /// </summary>
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { }
    }

    /// <summary>Puts a navigation button on the toolbar that opens the drawer.</summary>
    public class ActionBarDrawerToggle : Java.Lang.Object
    {
        readonly AndroidX.AppCompat.Widget.Toolbar toolbar;
        readonly AndroidX.DrawerLayout.Widget.DrawerLayout drawer;

        public ActionBarDrawerToggle(Android.App.Activity activity, AndroidX.DrawerLayout.Widget.DrawerLayout drawerLayout,
            AndroidX.AppCompat.Widget.Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            this.toolbar = toolbar;
            drawer = drawerLayout;
        }

        public void SyncState()
        {
            if (toolbar.FindViewByName("nav") != null) return;
            var nav = new Android.Widget.ImageButton(toolbar.Context) { Name = "nav" };
            // Here the button only opens the drawer, unlike the AndroidX toggle, which also closes
            // a drawer that is already open.
            nav.Click += (o, e) => drawer.OpenDrawer((int)Android.Views.GravityFlags.Start);
            toolbar.AddView(nav, 0);
        }
    }
}
