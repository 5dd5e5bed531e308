// The stand-in phone's screen and commands: prints each visible view of the screen on top (id, kind,
// text, checked, image), the home screen's widgets, toasts, notifications and opened addresses, and
// runs typed commands on the UI thread. The console program and the tests both drive the app here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Android.App;
using Android.Appwidget;
using Android.Views;
using Android.Widget;
using AndroidX.SwipeRefreshLayout.Widget;

namespace Phone
{
    public sealed class Phone : IDisposable
    {
        public const string Help =
@"Commands:
  tap ID[#N]          tap a view (the Nth shown one when a list repeats the id); tapping a box ticks it
  type ID[#N] TEXT    type into a field (replaces its text)
  tick ID[#N]         tick or untick a check box
  pull [ID]           pull down to refresh
  back                the Back button
  wait [SECONDS]      let the app run (default 1 second)
  screen              print the screen again
  launch              open the app from the home screen
  add-widget NAME     put a widget (Path_Widget, Daily_Widget, Create_Note_Widget) on the home screen
  widgets             show the home screen's widgets
  wtap W ID[#N]       tap a view or a list row of widget W
  help                this list
  quit                turn the phone off
";
        readonly StringBuilder output = new StringBuilder();

        /// <summary>How long the phone waits for work that keeps running (sleeps, animations) to come back.</summary>
        public int QuietMs { get; set; } = 1200;
        public int MaxMs { get; set; } = 5000;
        public string DataDirectory => Device.DataDirectory;
        /// <summary>Tests set it: a command on a view that is not on the screen throws instead of printing why.</summary>
        public bool Strict { get; set; }

        public Phone(string dataDirectory)
        {
            Device.Boot(typeof(MyPath.MainActivity).Assembly, dataDirectory);
            Device.Shown += Record;
        }

        void Record(string line) { lock (output) output.AppendLine(line); }

        public void Dispose()
        {
            Device.Shown -= Record;
            Device.Shutdown();
        }

        /// <summary>Starts the launcher activity: shows its first screen, then what follows once it settles.</summary>
        public string Start()
        {
            OnUi(() => Device.Application.StartActivity(new Android.Content.Intent(Device.Application, Device.Launcher)));
            Device.Looper.Settle(200, 1000);
            string first = Flush() + Screen();
            Device.Looper.Settle(MaxMs, 2 * MaxMs);
            return first + Flush() + Screen();
        }

        /// <summary>Runs one command and returns what the phone shows after it.</summary>
        public string Do(string command)
        {
            string[] words = command.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string arg(int i) => words.Length > i ? words[i] : null;
            try
            {
                switch (words[0])
                {
                    case "tap": OnTop(() => Clickable(View(arg(1))).PerformClick()); break;
                    case "tick": OnTop(() => View<CompoundButton>(arg(1)).PerformClick()); break;
                    case "type":
                        string text = string.Join(" ", words.Skip(2));
                        OnTop(() => { var field = View<EditText>(arg(1)); if (field.Enabled) field.Text = text; });
                        break;
                    case "pull":
                        OnTop(() => (arg(1) == null ? Shown().OfType<SwipeRefreshLayout>().First() : View<SwipeRefreshLayout>(arg(1))).Pull());
                        break;
                    case "back": OnTop(() => Device.Top?.OnBackPressed()); break;
                    case "wait": Device.Looper.Settle(int.MaxValue, (int)(double.Parse(arg(1) ?? "1") * 1000)); return Flush() + Screen();
                    case "screen": return Flush() + Screen();
                    case "launch": return Start();
                    case "add-widget":
                        Type provider = Device.App.GetTypes().FirstOrDefault(t => t.Name == arg(1) && typeof(AppWidgetProvider).IsAssignableFrom(t))
                            ?? throw new ArgumentException("No widget " + arg(1));
                        int id = 0;
                        OnUi(() => id = AppWidgetManager.Add(provider));
                        Settle();
                        return Flush() + "widget " + id + " added\n" + Widgets();
                    case "widgets": return Flush() + Widgets();
                    case "wtap":
                        OnUi(() =>
                        {
                            var taps = new Dictionary<View, Action>();
                            View root = AppWidgetManager.Render(int.Parse(arg(1)), taps) ?? throw new ArgumentException("No widget " + arg(1));
                            View v = Find(root, arg(2));
                            while (v != null && !taps.ContainsKey(v)) v = v.Parent as View;
                            if (v != null) taps[v]();
                        });
                        break;
                    case "help": return Help;
                    default: return "Unknown command. " + Help;
                }
            }
            catch (ArgumentException e) when (!Strict) { return Flush() + e.Message + "\n"; }
            Settle();
            return Flush() + Screen();
        }

        public void Settle() => Device.Looper.Settle(QuietMs, MaxMs);

        string Flush()
        {
            lock (output) { string s = output.ToString(); output.Clear(); return s; }
        }

        static void OnUi(Action work) => Device.Send(work);

        /// <summary>Runs work on the UI thread as part of the screen on top; a wrong address is reported.</summary>
        static void OnTop(Action work)
        {
            Exception error = null;
            Device.OnTop(() => { try { work(); } catch (ArgumentException e) { error = e; } });
            if (error != null) throw error;
        }

        /// <summary>A tap on a view that takes no clicks lands on the nearest parent that does, as on a phone.</summary>
        static View Clickable(View v)
        {
            for (View p = v; p != null; p = p.Parent as View)
                if (p.HasClickHandler || p is CompoundButton) return p;
            return v;
        }

        static IEnumerable<View> Shown() => Device.Top?.ContentView?.Tree().Where(v => v.IsShown) ?? Enumerable.Empty<View>();

        /// <summary>The shown view with the id (ID or ID#N), on the screen on top.</summary>
        public static View View(string address) => Find(Device.Top?.ContentView, address);
        static T View<T>(string address) where T : View => View(address) as T ?? throw new ArgumentException(address + " is not a " + typeof(T).Name);

        static View Find(View root, string address)
        {
            if (address == null || root == null) throw new ArgumentException("Which view?");
            string[] parts = address.Split('#');
            int n = parts.Length > 1 ? int.Parse(parts[1]) : 1;
            return root.Tree().Where(v => v.IsShown && v.Name == parts[0]).Skip(n - 1).FirstOrDefault()
                ?? throw new ArgumentException("No view " + address + " on the screen");
        }

        /// <summary>The screen on top, one shown view a line; the home screen when the app is closed.</summary>
        public string Screen()
        {
            string s = null;
            OnUi(() =>
            {
                Activity top = Device.Top;
                s = top == null ? "[home screen]\n" + Widgets() : "[" + top.GetType().Name + "]\n" + (top.ContentView == null ? "" : Print(top.ContentView));
            });
            return s;
        }

        /// <summary>Every widget on the home screen; runs inline when already on the UI thread.</summary>
        string Widgets()
        {
            string s = "";
            OnUi(() =>
            {
                foreach (var (id, provider) in AppWidgetManager.Widgets)
                {
                    View root = AppWidgetManager.Render(id, new Dictionary<View, Action>());
                    s += "widget " + id + " " + provider.Name + "\n" + (root == null ? "" : Print(root));
                }
            });
            return s == "" ? "(no widgets)\n" : s;
        }

        static string Print(View root)
        {
            var sb = new StringBuilder();
            var counts = root.Tree().Where(v => v.IsShown && v.Name != null).GroupBy(v => v.Name).ToDictionary(g => g.Key, g => g.Count());
            var seen = new Dictionary<string, int>();
            void walk(View v, int depth)
            {
                if (!v.IsShown) return;
                string line = Describe(v, counts, seen);
                if (line != null) sb.Append(new string(' ', 2 * depth)).Append(line).Append('\n');
                if (v is ViewGroup g)
                    for (int i = 0; i < g.ChildCount; i++) walk(g.GetChildAt(i), line != null ? depth + 1 : depth);
            }
            walk(root, 0);
            return sb.ToString();
        }

        static string Describe(View v, Dictionary<string, int> counts, Dictionary<string, int> seen)
        {
            var parts = new List<string>();
            if (v.Name != null)
            {
                seen[v.Name] = seen.TryGetValue(v.Name, out int k) ? k + 1 : 1;
                parts.Add(counts[v.Name] > 1 ? v.Name + "#" + seen[v.Name] : v.Name);
            }
            string text = (v as TextView)?.Text;
            string image = (v as ImageView)?.Image;
            if (v.Name == null && string.IsNullOrEmpty(text) && image == null) return null;
            parts.Add(v.GetType().Name);
            if (v is CompoundButton box) parts.Add(box.Checked ? "[x]" : "[ ]");
            if (!string.IsNullOrEmpty(text)) parts.Add("\"" + text.Replace("\n", "\\n") + "\"");
            else if (v is EditText edit && edit.Hint != null) parts.Add("(" + edit.Hint + ")");
            if (image != null) parts.Add("img=" + image);
            if (v is ProgressBar bar) parts.Add(bar.Progress + "/" + bar.Max);
            if (v.Background != null && !v.Background.StartsWith("#")) parts.Add("bg=" + v.Background);
            if (!v.Enabled) parts.Add("(disabled)");
            return string.Join(" ", parts);
        }
    }
}
