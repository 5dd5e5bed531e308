// Stand-in for Android's app-widget host: AppWidgetManager keeps the home screen's widgets, RemoteViews
// records what a provider sets and is applied to a layout when the widget is shown, a list's
// RemoteViewsService factory supplies its rows, and a tapped row's fill-in intent is merged into the
// list's template and sent (a broadcast reaches the provider's OnReceive).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Android.Widget
{
    public class RemoteViews : Java.Lang.Object
    {
        readonly int layout;
        readonly List<Action<View, Dictionary<View, Action>, PendingIntent>> actions = new List<Action<View, Dictionary<View, Action>, PendingIntent>>();
        internal readonly Dictionary<int, Intent> Adapters = new Dictionary<int, Intent>();
        internal readonly Dictionary<int, PendingIntent> Templates = new Dictionary<int, PendingIntent>();

        /// <summary>
        /// packageName is ignored here, unlike Android, which inflates the layout from that
        /// package.
        /// </summary>
        public RemoteViews(string packageName, int layoutId) { layout = layoutId; }

        public void SetTextViewText(int viewId, string text) => actions.Add((root, taps, t) => root.FindViewById<TextView>(viewId).Text = text);
        public void SetImageViewResource(int viewId, int srcId) => actions.Add((root, taps, t) => root.FindViewById<ImageView>(viewId).SetImageResource(srcId));
        /// <summary>
        /// indeterminate is ignored in this stub, unlike Android, where true shows an indeterminate
        /// bar.
        /// </summary>
        public void SetProgressBar(int viewId, int max, int progress, bool indeterminate) =>
            actions.Add((root, taps, t) => { var bar = root.FindViewById<ProgressBar>(viewId); bar.Max = max; bar.Progress = progress; });
        public void SetOnClickPendingIntent(int viewId, PendingIntent pendingIntent) =>
            actions.Add((root, taps, t) => taps[root.FindViewById<View>(viewId)] = () => pendingIntent.Send());
        public void SetOnClickFillInIntent(int viewId, Intent fillInIntent) =>
            actions.Add((root, taps, template) => taps[root.FindViewById<View>(viewId)] = () => template?.Send(fillInIntent));
        public void SetRemoteAdapter(int viewId, Intent intent) => Adapters[viewId] = intent;
        public void SetPendingIntentTemplate(int viewId, PendingIntent pendingIntentTemplate) => Templates[viewId] = pendingIntentTemplate;

        internal View Apply(Dictionary<View, Action> taps, PendingIntent template)
        {
            View root = LayoutInflater.From(Device.Application).Inflate(layout, null, false);
            foreach (var action in actions) action(root, taps, template);
            return root;
        }
    }

    public abstract class RemoteViewsService : Service
    {
        public abstract IRemoteViewsFactory OnGetViewFactory(Intent intent);

        public interface IRemoteViewsFactory
        {
            int Count { get; }
            bool HasStableIds { get; }
            RemoteViews LoadingView { get; }
            int ViewTypeCount { get; }
            long GetItemId(int position);
            RemoteViews GetViewAt(int position);
            void OnCreate();
            void OnDataSetChanged();
            void OnDestroy();
        }
    }
}

namespace Android.Appwidget
{
    public abstract class AppWidgetProvider : BroadcastReceiver
    {
        public virtual void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds) { }

        /// <summary>
        /// Only the update action reaches a callback here. Android's provider also dispatches the
        /// deleted, enabled, disabled and options-changed broadcasts.
        /// </summary>
        public override void OnReceive(Context context, Intent intent)
        {
            if (intent.Action == AppWidgetManager.ActionAppwidgetUpdate)
                OnUpdate(context, AppWidgetManager.GetInstance(context), intent.GetIntArrayExtra(AppWidgetManager.ExtraAppwidgetIds));
        }
    }

    public class AppWidgetManager : Java.Lang.Object
    {
        public const string ExtraAppwidgetId = "appWidgetId";
        public const string ExtraAppwidgetIds = "appWidgetIds";
        public const string ActionAppwidgetUpdate = "android.appwidget.action.APPWIDGET_UPDATE";

        class Slot
        {
            public Type Provider;
            public RemoteViews Views;
            public readonly Dictionary<int, RemoteViewsService.IRemoteViewsFactory> Lists = new Dictionary<int, RemoteViewsService.IRemoteViewsFactory>();
        }

        static AppWidgetManager instance = new AppWidgetManager();
        readonly SortedDictionary<int, Slot> slots = new SortedDictionary<int, Slot>();

        internal static void Reset() => instance = new AppWidgetManager();
        public static AppWidgetManager GetInstance(Context context) => instance;

        public int[] GetAppWidgetIds(ComponentName provider) => slots.Where(s => s.Value.Provider == provider.Type).Select(s => s.Key).ToArray();

        /// <summary>Shows new views; a list gets its service's factory the first time.</summary>
        public void UpdateAppWidget(int appWidgetId, RemoteViews views)
        {
            if (!slots.TryGetValue(appWidgetId, out Slot slot)) return;
            slot.Views = views;
            foreach (var adapter in views.Adapters.Where(a => !slot.Lists.ContainsKey(a.Key)))
            {
                var service = (RemoteViewsService)Activator.CreateInstance(adapter.Value.Component);
                var factory = service.OnGetViewFactory(adapter.Value);
                factory.OnCreate();
                slot.Lists[adapter.Key] = factory;
            }
        }

        /// <summary>Reloads the list's rows, when viewId is a list of that widget.</summary>
        public void NotifyAppWidgetViewDataChanged(int appWidgetId, int viewId)
        {
            // Here the factory reloads at once on the caller's thread. On Android the host calls
            // OnDataSetChanged later, on the service's binder thread.
            if (slots.TryGetValue(appWidgetId, out Slot slot) && slot.Lists.TryGetValue(viewId, out var factory))
                factory.OnDataSetChanged();
        }

        public void NotifyAppWidgetViewDataChanged(int[] appWidgetIds, int viewId)
        {
            foreach (int id in appWidgetIds) NotifyAppWidgetViewDataChanged(id, viewId);
        }

        // The home screen's side (the console phone and the tests).

        public static IEnumerable<(int id, Type provider)> Widgets => instance.slots.Select(s => (s.Key, s.Value.Provider));

        /// <summary>Puts a widget of the provider on the home screen and sends it its first update.</summary>
        public static int Add(Type provider)
        {
            int id = instance.slots.Count == 0 ? 1 : instance.slots.Keys.Max() + 1;
            instance.slots[id] = new Slot { Provider = provider };
            var update = new Intent(Device.Application, provider).SetAction(ActionAppwidgetUpdate);
            update.PutExtra(ExtraAppwidgetIds, new[] { id });
            Device.Application.SendBroadcast(update);
            return id;
        }

        /// <summary>Builds what the widget shows now, and what each tappable view does. Runs on the UI thread.</summary>
        public static View Render(int appWidgetId, Dictionary<View, Action> taps)
        {
            if (!instance.slots.TryGetValue(appWidgetId, out Slot slot) || slot.Views == null) return null;
            View root = slot.Views.Apply(taps, null);
            foreach (var list in slot.Lists)
            {
                var group = root.FindViewById<ViewGroup>(list.Key);
                slot.Views.Templates.TryGetValue(list.Key, out PendingIntent template);
                for (int i = 0; i < list.Value.Count; i++)
                    group.AddView(list.Value.GetViewAt(i).Apply(taps, template));
            }
            return root;
        }
    }
}
