// Stand-in for Android.Content, Android.Content.PM, Android.Content.Res, Android.Net and Android.OS:
// contexts, intents (explicit ones start activities or reach receivers, ACTION_VIEW ones are shown as
// the address they would open), the stand-in screen's metrics, bundles and URIs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method";
        public const string NotificationService = "notification";

        public virtual string PackageName => Device.PackageName;
        public virtual Context ApplicationContext => Device.Application;
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.System;

        /// <summary>
        /// Each call here builds a new manager, while Android hands back the same system service
        /// every time.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case InputMethodService: return new Android.Views.InputMethods.InputMethodManager();
                case NotificationService: return new NotificationManager();
            }
            return null;
        }

        /// <summary>An explicit intent starts its activity; an ACTION_VIEW intent opens its address.</summary>
        public virtual void StartActivity(Intent intent)
        {
            // Any other intent is dropped silently here; Android would resolve an implicit intent
            // or throw when no activity matches it.
            if (intent.Component != null) Device.Launch(intent);
            else if (intent.Action == Intent.ActionView && intent.Data != null)
            {
                Device.Opened.Add(intent.Data.ToString());
                Device.Show("opened: " + intent.Data);
            }
        }

        /// <summary>Delivers an explicit broadcast to a new instance of its receiver.</summary>
        public virtual void SendBroadcast(Intent intent)
        {
            // Only explicit broadcasts work here: a null Component makes Activator throw, while
            // Android delivers implicit broadcasts to matching receivers.
            Device.Application.Ui.Run(() =>
                ((BroadcastReceiver)Activator.CreateInstance(intent.Component)).OnReceive(Device.Application, intent));
        }
    }

    public class ContextWrapper : Context { }

    public enum IntentUriType { AndroidAppScheme = 2 }

    [Flags]
    public enum ActivityFlags { NewTask = 0x10000000 }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        readonly Dictionary<string, object> extras = new Dictionary<string, object>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(Context context, Type type) { Component = type; }
        public Intent(Intent other)
        {
            Action = other.Action; Component = other.Component; Data = other.Data;
            foreach (var e in other.extras) extras[e.Key] = e.Value;
        }

        public string Action { get; private set; }
        public Type Component { get; private set; }
        public Android.Net.Uri Data { get; private set; }

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; return this; }
        /// <summary>
        /// The flags are ignored in this stub; Android stores them on the intent.
        /// </summary>
        public Intent SetFlags(ActivityFlags flags) => this;
        public Intent SetPackage(string package) => this;
        public Intent PutExtra(string name, string value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int value) { extras[name] = value; return this; }
        public Intent PutExtra(string name, int[] value) { extras[name] = value; return this; }
        public string GetStringExtra(string name) => extras.TryGetValue(name, out object v) ? v as string : null;
        public int GetIntExtra(string name, int defaultValue) => extras.TryGetValue(name, out object v) && v is int i ? i : defaultValue;
        public int[] GetIntArrayExtra(string name) => extras.TryGetValue(name, out object v) ? v as int[] : null;

        /// <summary>Copies the fill-in's extras over this intent's, as a list row's tap does.</summary>
        public void FillIn(Intent other)
        {
            foreach (var e in other.extras) extras[e.Key] = e.Value;
        }

        public string ToUri(IntentUriType type) =>
            "intent:#Intent;" + (Component != null ? "component=" + Component.FullName + ";" : "")
            + string.Concat(extras.Select(e => e.Key + "=" + e.Value + ";")) + "end";
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Context context, Java.Lang.Class cls) { Type = cls.Type; }
        public Type Type { get; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        public abstract void OnReceive(Context context, Intent intent);
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Portrait = 1 }
    public enum Permission { Granted = 0 }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources System = new Resources();
        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();
    }
}

namespace Android.Util
{
    /// <summary>The stand-in screen: 720 x 1280 pixels.</summary>
    public class DisplayMetrics : Java.Lang.Object
    {
        public int WidthPixels { get; set; } = 720;
        public int HeightPixels { get; set; } = 1280;
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string text) => new Uri(text);
        public override string ToString() => text;
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    /// <summary>A window token; the stand-in has one window per screen.</summary>
    public interface IBinder { }
}
