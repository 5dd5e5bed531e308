// Stand-in for the AndroidX and Material views and helpers the app uses: the drawer, pull to refresh,
// the toolbar, the navigation view with its header, and compat notifications (kept and shown by the
// phone).
using System;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace AndroidX.DrawerLayout.Widget
{
    /// <summary>The first child is the content; the others are drawers, shown only while open.</summary>
    public class DrawerLayout : ViewGroup
    {
        bool open;
        public DrawerLayout(Context context) : base(context) { }

        public void AddDrawerListener(Java.Lang.Object listener) { }
        public bool IsDrawerOpen(int gravity) => open;
        public void OpenDrawer(int gravity) => open = true;
        public void CloseDrawer(int gravity) => open = false;

        internal override bool ShowsChild(View child) => open || ChildCount == 0 || GetChildAt(0) == child;
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;

        /// <summary>The user pulls the list down.</summary>
        public void Pull()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup { public Toolbar(Context context) : base(context) { } }
}

namespace Google.Android.Material.Navigation
{
    /// <summary>A drawer's menu; its header layout is its first child.</summary>
    public class NavigationView : FrameLayout
    {
        public NavigationView(Context context) : base(context) { }
        int headers;
        public void AddHeaderView(View view) => AddView(view, headers++);
        public View GetHeaderView(int index) => GetChildAt(index);
    }
}

namespace AndroidX.Core.App
{
    public class NotificationCompat : Java.Lang.Object
    {
        public const int PriorityDefault = 0;

        public class Builder : Java.Lang.Object
        {
            readonly Notification notification = new Notification();
            public Builder(Context context, string channelId) { }
            public Builder SetSmallIcon(int icon) => this;
            public Builder SetColor(int argb) => this;
            public Builder SetContentTitle(string title) { notification.Title = title; return this; }
            public Builder SetContentText(string text) { notification.Text = text; return this; }
            public Builder SetStyle(Style style) { if (style is BigTextStyle big) notification.Text = big.Text; return this; }
            public Builder SetContentIntent(PendingIntent intent) => this;
            public Builder SetPriority(int priority) => this;
            public Notification Build() => notification;
        }

        public abstract class Style : Java.Lang.Object { }

        public class BigTextStyle : Style
        {
            internal string Text;
            public BigTextStyle BigText(string text) { Text = text; return this; }
        }
    }

    public class NotificationManagerCompat : Java.Lang.Object
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        /// <summary>Posts it; the same id replaces the earlier one.</summary>
        public void Notify(int id, Notification notification)
        {
            Device.Notifications[id] = notification;
            Device.Show("notification " + id + ": " + notification);
        }
    }
}
