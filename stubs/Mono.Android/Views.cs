// Plain stand-in for Android's API: views, layout inflation from the app's Resources/layout,
// list rows and footers, the WebView.
using System.Xml.Linq;
using Android.App;

namespace Android.Views
{
    /// <summary>
    /// Android also has Invisible (4), hiding a view but keeping its space; a layout naming it
    /// fails in Enum.Parse here.
    /// </summary>
    public enum ViewStates { Visible = 0, Gone = 8 }

    public class View
    {
        public int Id { get; set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;

        public event EventHandler Click;

        public bool PerformClick()
        {
            Click?.Invoke(this, EventArgs.Empty);
            return Click != null;
        }

        public T FindViewById<T>(int id) where T : View => Find(id) as T;

        internal virtual View Find(int id) => Id == id ? this : null;
    }

    public class ViewGroup : View
    {
        private readonly List<View> children = new();

        public int ChildCount => children.Count;

        public View GetChildAt(int index) => children[index];

        public void AddView(View child) => children.Add(child);

        public void RemoveView(View view) => children.Remove(view);

        internal override View Find(int id) =>
            base.Find(id) ?? children.Select(child => child.Find(id)).FirstOrDefault(found => found != null);
    }

    /// <summary>Builds views from Resources/layout/NAME.axml, NAME being the layout id's name in the app's Resource class.</summary>
    public class LayoutInflater
    {
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(Device.ReadResource("layout/" + Device.GetName("Layout", resource) + ".axml").Root);
            if (!attachToRoot)
                return view;
            root.AddView(view);
            return root;
        }

        private static View Build(XElement element)
        {
            string Attribute(string name) => (string)element.Attributes().FirstOrDefault(a => a.Name.LocalName == name);

            // Android's inflater throws when a tag names no known view class; here such a tag
            // becomes a plain ViewGroup.
            var type = typeof(View).Assembly.GetTypes()
                .FirstOrDefault(t => t.Name == element.Name.LocalName && typeof(View).IsAssignableFrom(t)) ?? typeof(ViewGroup);
            var view = (View)Activator.CreateInstance(type);
            if (Attribute("id") is string id)
                view.Id = Device.GetId("Id", id.Substring(id.IndexOf('/') + 1));
            if (Attribute("text") is string text && view is Widget.TextView textView)
                textView.Text = text.StartsWith("@string/") ? Device.GetString(text.Substring(8)) : text;
            if (Attribute("visibility") is string visibility)
                view.Visibility = Enum.Parse<ViewStates>(visibility, true);
            foreach (var child in element.Elements())
                ((ViewGroup)view).AddView(Build(child));
            return view;
        }
    }
}

namespace Android.Widget
{
    using Android.Content;
    using Android.Views;

    public class TextView : View
    {
        public string Text { get; set; }
    }

    public class Button : TextView { }

    public class LinearLayout : ViewGroup { }

    public interface IListAdapter
    {
        int Count { get; }
        object GetItem(int position);
    }

    public class ArrayAdapter<T> : IListAdapter
    {
        private readonly T[] objects;

        /// <summary>Android's adapter takes its inflater from the context, so a null context throws.</summary>
        public ArrayAdapter(Context context, int resource, int textViewResourceId, T[] objects)
        {
            ArgumentNullException.ThrowIfNull(context);
            // resource and textViewResourceId are ignored: rows are the objects themselves, while
            // Android's adapter inflates that row layout and shows each item's ToString in it.
            this.objects = objects;
        }

        public int Count => objects.Length;

        public object GetItem(int position) => objects[position];
    }

    /// <summary>The adapter's items are its rows; footers are its child views, below the rows.</summary>
    public class ListView : ViewGroup
    {
        internal Action<int> ItemClick;
        private readonly List<bool> footerSelectable = new();

        public IListAdapter Adapter { get; set; }

        public void AddFooterView(View v, object data, bool isSelectable)
        {
            AddView(v);
            footerSelectable.Add(isSelectable);
        }

        /// <summary>A tap at the position; as on Android, one on a footer added not selectable reaches no listener.</summary>
        public bool PerformItemClick(View view, int position, long id)
        {
            if (position >= Adapter.Count && !footerSelectable[position - Adapter.Count])
                return false;
            ItemClick?.Invoke(position);
            return ItemClick != null;
        }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.View
    {
        /// <summary>The HTML last given to LoadData.</summary>
        public string Data { get; private set; }

        public void LoadData(string data, string mimeType, string encoding) => Data = data;
    }
}
