// Stand-in for Android.Views and Android.Views.InputMethods: views that keep their state (id, text,
// visibility, translation, background, enabled, click handlers), view groups searched by id, and a
// LayoutInflater that builds views from the app's Resources/layout/NAME.xml.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

    [Flags]
    public enum GravityFlags { Start = 8388611 }

    public interface IViewParent { }

    public class View : Java.Lang.Object, Android.OS.IBinder
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        /// <summary>The id's name, or a name the stand-in gives a view it made itself.</summary>
        public string Name { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public string TransitionName { get; set; }
        public float TranslationX { get; set; }
        public float TranslationY { get; set; }
        public float Rotation { get; set; }
        public string Background { get; private set; }
        public Android.OS.IBinder WindowToken => this;

        public event EventHandler Click;

        public void SetBackgroundColor(Android.Graphics.Color color) => Background = color.ToString();
        public void SetBackgroundResource(int resid) => Background = ResourceIdManager.Name(resid).name;

        /// <summary>A tap: an enabled view runs its click handlers.</summary>
        public virtual bool PerformClick()
        {
            // Android's PerformClick calls the listener even on a disabled view and returns true
            // only when a listener ran. This stub skips disabled views and returns true for any
            // enabled view, with or without a handler.
            if (!Enabled) return false;
            Click?.Invoke(this, EventArgs.Empty);
            return true;
        }
        public bool HasClickHandler => Click != null;

        public T FindViewById<T>(int id) where T : View => (T)Find(v => v.Id == id && id != 0);
        public View FindViewByName(string name) => Find(v => v.Name == name);

        internal virtual View Find(Func<View, bool> match) => match(this) ? this : null;

        /// <summary>The view and every view under it, in layout order.</summary>
        public virtual IEnumerable<View> Tree() { yield return this; }

        /// <summary>What a user sees of it: visible with all its parents, and not slid off the screen.</summary>
        public bool IsShown
        {
            // Android's IsShown checks only visibility up the tree and attachment to a window.
            // This stub also counts a view translated a full screen width or height away as
            // hidden, and lets each parent group hide a child through ShowsChild.
            get
            {
                var m = Context.Resources.DisplayMetrics;
                for (View v = this; v != null; v = v.Parent as View)
                {
                    if (v.Visibility != ViewStates.Visible) return false;
                    if (Math.Abs(v.TranslationX) >= m.WidthPixels || Math.Abs(v.TranslationY) >= m.HeightPixels) return false;
                    if (v.Parent is ViewGroup g && !g.ShowsChild(v)) return false;
                }
                return true;
            }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();
        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => children.Count;
        public View GetChildAt(int index) => children[index];

        public virtual void AddView(View child) => AddView(child, -1);
        /// <summary>
        /// Android throws when the child already has a parent. This stub silently detaches the
        /// child from its old group first.
        /// </summary>
        public virtual void AddView(View child, int index)
        {
            (child.Parent as ViewGroup)?.RemoveView(child);
            if (index < 0) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
        }
        public void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public void RemoveAllViews() { foreach (View c in children) c.Parent = null; children.Clear(); }

        internal virtual bool ShowsChild(View child) => true;

        internal override View Find(Func<View, bool> match) =>
            match(this) ? this : children.Select(c => c.Find(match)).FirstOrDefault(v => v != null);

        public override IEnumerable<View> Tree() => new[] { (View)this }.Concat(children.SelectMany(c => c.Tree()));
    }

    /// <summary>Builds views from Resources/layout/NAME.xml: ids, texts, visibility, images, includes.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace A = "http://schemas.android.com/apk/res/android";
        static readonly XNamespace App = "http://schemas.android.com/apk/res-auto";
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view = Build(ResourceIdManager.Name(resource).name);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        View Build(string layout)
        {
            string file = Path.Combine(Android.App.Device.ResourceDirectory, "layout", layout + ".xml");
            if (!File.Exists(file)) throw new InvalidOperationException("No layout " + layout);
            return Build(XDocument.Load(file).Root);
        }

        View Build(XElement e)
        {
            View view;
            if (e.Name.LocalName == "include")
                view = Build(Ref(e.Attribute("layout")?.Value));
            else
            {
                view = Create(e.Name.LocalName);
                if (view is ViewGroup group)
                    foreach (XElement child in e.Elements()) group.AddView(Build(child));
            }
            Apply(view, e);
            return view;
        }

        void Apply(View view, XElement e)
        {
            string id = Ref(e.Attribute(A + "id")?.Value);
            if (id != null) { view.Name = id; view.Id = ResourceIdManager.Id("id", id); }
            string visibility = e.Attribute(A + "visibility")?.Value;
            if (visibility != null) view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
            if (e.Attribute(A + "enabled")?.Value == "false") view.Enabled = false;
            if (view is Android.Widget.TextView text)
            {
                text.Text = ResourceIdManager.Text(e.Attribute(A + "text")?.Value) ?? text.Text;
                text.Hint = ResourceIdManager.Text(e.Attribute(A + "hint")?.Value) ?? text.Hint;
            }
            if (view is Android.Widget.CompoundButton box && e.Attribute(A + "checked")?.Value == "true") box.Checked = true;
            if (view is Android.Widget.ImageView image && e.Attribute(A + "src") != null)
                image.Image = Ref(e.Attribute(A + "src").Value);
            string header = Ref(e.Attribute(App + "headerLayout")?.Value);
            if (header != null && view is Google.Android.Material.Navigation.NavigationView nav)
                nav.AddHeaderView(Build(header));
        }

        /// <summary>"@+id/x", "@layout/x", "@drawable/x" give x.</summary>
        static string Ref(string value) => value?.Substring(value.IndexOf('/') + 1);

        /// <summary>
        /// An unknown tag throws InvalidOperationException here, where Android throws
        /// InflateException. Tags are matched only against view classes in this stub's assembly.
        /// </summary>
        View Create(string tag)
        {
            string wanted = tag.StartsWith("com.") ? tag.Substring(4) : tag;
            Type type = typeof(View).Assembly.GetTypes().FirstOrDefault(t => typeof(View).IsAssignableFrom(t) &&
                (tag.Contains('.') ? string.Equals(t.FullName, wanted, StringComparison.OrdinalIgnoreCase)
                                   : t.FullName == "Android.Widget." + tag || t.FullName == "Android.Views." + tag));
            if (type == null) throw new InvalidOperationException("No view class for <" + tag + ">");
            return (View)Activator.CreateInstance(type, context);
        }
    }
}

namespace Android.Views.InputMethods
{
    [Flags]
    public enum HideSoftInputFlags { None = 0 }

    /// <summary>The stand-in phone has no soft keyboard to hide.</summary>
    public class InputMethodManager : Java.Lang.Object
    {
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => true;
    }
}
