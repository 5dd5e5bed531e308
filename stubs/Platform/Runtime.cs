// Stand-in for Android's runtime on a machine without Android: the main looper thread (one UI thread
// with a SynchronizationContext), the activity stack, the app's resource table, and what the system
// shows the user (toasts, notifications, opened addresses). The console phone and the tests drive it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;

namespace Android.OS
{
    /// <summary>The UI thread: runs posted work one item at a time, each under its owner's context.</summary>
    public sealed class Looper
    {
        readonly object gate = new object();
        readonly Queue<(UiContext ctx, Action work)> queue = new Queue<(UiContext, Action)>();
        readonly Thread thread;
        bool busy, stopped;
        DateTime lastWork;

        internal Looper()
        {
            thread = new Thread(Loop) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        public bool IsCurrentThread => Thread.CurrentThread == thread;

        internal void Post(UiContext ctx, Action work)
        {
            lock (gate)
            {
                if (stopped) return;
                queue.Enqueue((ctx, work));
                Monitor.PulseAll(gate);
            }
        }

        internal void Stop()
        {
            lock (gate) { stopped = true; queue.Clear(); Monitor.PulseAll(gate); }
        }

        void Loop()
        {
            while (true)
            {
                (UiContext ctx, Action work) item;
                lock (gate)
                {
                    while (queue.Count == 0 && !stopped) Monitor.Wait(gate);
                    if (stopped) return;
                    item = queue.Dequeue();
                    busy = true;
                }
                SynchronizationContext.SetSynchronizationContext(item.ctx);
                try { item.work(); }
                catch (Exception e) { Device.Crash(e); }
                finally
                {
                    SynchronizationContext.SetSynchronizationContext(null);
                    lock (gate)
                    {
                        busy = false;
                        if (Device.Counts(item.ctx)) lastWork = DateTime.UtcNow;
                        Monitor.PulseAll(gate);
                    }
                }
            }
        }

        /// <summary>
        /// Lets the app work until it is idle: nothing queued and no async work of the app or of the
        /// screen on top still running. Work that keeps running (a long sleep, an endless animation)
        /// ends the wait once nothing has come back for quietMs, or after maxMs in all.
        /// </summary>
        public void Settle(int quietMs, int maxMs)
        {
            DateTime start = DateTime.UtcNow;
            lock (gate)
            {
                lastWork = start;
                while (true)
                {
                    if (stopped) return;
                    DateTime now = DateTime.UtcNow;
                    bool empty = queue.Count == 0 && !busy;
                    if (empty && Device.Outstanding() == 0) return;
                    if (empty && (now - lastWork).TotalMilliseconds >= quietMs) return;
                    if ((now - start).TotalMilliseconds >= maxMs) return;
                    Monitor.Wait(gate, 10);
                }
            }
        }

        internal void Pulse() { lock (gate) Monitor.PulseAll(gate); }
    }

    /// <summary>The SynchronizationContext of one activity (or of the app): awaits come back to the looper.</summary>
    public sealed class UiContext : SynchronizationContext
    {
        internal int outstanding;
        readonly Looper looper;
        internal UiContext(Looper looper) { this.looper = looper; }

        public override void Post(SendOrPostCallback d, object state) => looper.Post(this, () => d(state));
        public override void Send(SendOrPostCallback d, object state)
        {
            if (looper.IsCurrentThread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                looper.Post(this, () => { try { d(state); } finally { done.Set(); } });
                done.Wait();
            }
        }
        public override void OperationStarted() => Interlocked.Increment(ref outstanding);
        public override void OperationCompleted() { Interlocked.Decrement(ref outstanding); looper.Pulse(); }
        public override SynchronizationContext CreateCopy() => this;

        /// <summary>Runs work on the looper under this context.</summary>
        public void Run(Action work) => looper.Post(this, work);
    }
}

namespace Android.App
{
    using Android.OS;

    /// <summary>The stand-in phone's state: one app, its data folder, its screens and what it showed.</summary>
    public static class Device
    {
        public static Looper Looper { get; private set; }
        public static Assembly App { get; private set; }
        public static string DataDirectory { get; private set; }
        public static string ResourceDirectory { get; private set; }
        public static Application Application { get; private set; }
        public static string PackageName { get; private set; }
        public static readonly List<Activity> Activities = new List<Activity>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<string> Opened = new List<string>();
        public static readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();
        public static readonly List<Exception> Crashes = new List<Exception>();
        public static event Action<string> Shown;

        public static Activity Top => Activities.LastOrDefault(a => !a.IsFinishing) ?? Activities.LastOrDefault();

        /// <summary>Boots the stand-in for the app in the given assembly, with a data folder of its own.</summary>
        public static void Boot(Assembly app, string dataDirectory)
        {
            Looper?.Stop();
            // The app sleeps on pool threads (waits of up to 150 s); enough threads keep one sleep
            // from holding up another's wake-up.
            ThreadPool.SetMinThreads(200, 200);
            Looper = new Looper();
            App = app;
            DataDirectory = Path.GetFullPath(dataDirectory);
            Directory.CreateDirectory(DataDirectory);
            ResourceDirectory = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            Activities.Clear(); Toasts.Clear(); Opened.Clear(); Notifications.Clear(); Crashes.Clear();
            Android.Runtime.ResourceIdManager.Load(app);
            string manifest = Path.Combine(ResourceDirectory, "AndroidManifest.xml");
            PackageName = File.Exists(manifest)
                ? System.Xml.Linq.XDocument.Load(manifest).Root.Attribute("package")?.Value : app.GetName().Name;
            Application = new Application();
            Application.Ui = new UiContext(Looper);
            Android.Appwidget.AppWidgetManager.Reset();
        }

        /// <summary>The activity marked MainLauncher = true.</summary>
        public static Type Launcher => App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);

        internal static void Show(string line)
        {
            Shown?.Invoke(line);
        }

        internal static void Crash(Exception e)
        {
            Crashes.Add(e);
            Show("CRASH: " + e);
        }

        internal static bool Counts(UiContext ctx) => ctx == Application?.Ui || ctx == Top?.Ui;
        internal static int Outstanding() => (Application?.Ui.outstanding ?? 0) + (Top?.Ui.outstanding ?? 0);

        /// <summary>Runs work on the UI thread for the app and waits for it (the home screen, the printout).</summary>
        public static void Send(Action work) => Application.Ui.Send(_ => work(), null);

        /// <summary>Turns the phone off: its UI thread runs nothing more.</summary>
        public static void Shutdown() => Looper?.Stop();

        /// <summary>Runs work on the UI thread as part of the screen on top (a tap, a typed text), and waits for it.</summary>
        public static void OnTop(Action work) => (Top?.Ui ?? Application.Ui).Send(_ => work(), null);

        internal static void Launch(Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(intent.Component);
            activity.Intent = intent;
            activity.Ui = new UiContext(Looper);
            activity.Ui.Run(() =>
            {
                Activity previous = Activities.LastOrDefault(a => a.IsResumed);
                previous?.Ui.Within(previous.PerformPause);
                Activities.Add(activity);
                activity.PerformCreate();
            });
        }

        internal static void Remove(Activity activity)
        {
            Application.Ui.Run(() =>
            {
                if (!Activities.Contains(activity)) return;
                if (activity.IsResumed) activity.Ui.Within(activity.PerformPause);
                Activities.Remove(activity);
                activity.IsDestroyed = true;
                Activity top = Activities.LastOrDefault();
                if (top != null && !top.IsResumed && !top.IsFinishing) top.Ui.Within(top.PerformResume);
            });
        }

        static void Within(this UiContext ctx, Action work)
        {
            var old = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(ctx);
            try { work(); } finally { SynchronizationContext.SetSynchronizationContext(old); }
        }
    }
}

namespace Android.Runtime
{
    /// <summary>The app's resource table, read from the ids the build wrote into its Resource class.</summary>
    public static class ResourceIdManager
    {
        static readonly Dictionary<int, (string kind, string name)> byId = new Dictionary<int, (string, string)>();
        static readonly Dictionary<(string, string), int> byName = new Dictionary<(string, string), int>();

        public static void UpdateIdValues() { }

        internal static void Load(Assembly app)
        {
            byId.Clear(); byName.Clear();
            foreach (Type kind in app.GetTypes().Where(t => t.DeclaringType?.Name == "Resource"))
                foreach (FieldInfo f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    int id = (int)f.GetValue(null);
                    byId[id] = (kind.Name.ToLowerInvariant(), f.Name);
                    byName[(kind.Name.ToLowerInvariant(), f.Name)] = id;
                }
        }

        /// <summary>"layout", "id", "string", "drawable" or "mipmap", and the name, of a resource id.</summary>
        public static (string kind, string name) Name(int id) => byId.TryGetValue(id, out var n) ? n : (null, null);
        public static int Id(string kind, string name) => byName.TryGetValue((kind, name), out int id) ? id : 0;

        /// <summary>Resolves "@string/x" in a layout to the text of values/strings.xml.</summary>
        public static string Text(string value)
        {
            if (value == null || !value.StartsWith("@string/")) return value;
            string file = Path.Combine(Device.ResourceDirectory, "values", "strings.xml");
            return System.Xml.Linq.XDocument.Load(file).Root.Elements("string")
                .FirstOrDefault(e => (string)e.Attribute("name") == value.Substring(8))?.Value ?? value;
        }
    }
}
