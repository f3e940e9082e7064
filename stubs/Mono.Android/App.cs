// Plain stand-in for Android's API: activities, fragments, dialogs, and the device's part
// (starting the launcher activity, the main looper, the network switch).
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public string Icon { get; set; }
    }

    public class Activity : Context
    {
        private readonly ViewGroup content = new ViewGroup { Id = Resource.Id.Content };
        private FragmentManager fragmentManager;

        protected internal virtual void OnCreate(Bundle savedInstanceState) { }

        public void SetContentView(int layoutResID) => LayoutInflater.Inflate(layoutResID, content);

        public FragmentManager FragmentManager => fragmentManager ??= new FragmentManager(this);

        public LayoutInflater LayoutInflater { get; } = new LayoutInflater();

        public T FindViewById<T>(int id) where T : View => content.FindViewById<T>(id);

        /// <summary>With nothing on the back stack, Back finishes the activity: its fragments are detached.</summary>
        public virtual void OnBackPressed() => FragmentManager.Destroy();
    }

    public class Fragment
    {
        internal View view;

        public Bundle Arguments { get; set; }
        public Activity Activity { get; internal set; }

        public virtual void OnAttach(Activity activity) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }

    /// <summary>Its view is a ListView, whose row taps reach OnListItemClick.</summary>
    public class ListFragment : Fragment
    {
        private IListAdapter listAdapter;

        public ListView ListView { get; private set; }

        public IListAdapter ListAdapter
        {
            get => listAdapter;
            set { listAdapter = value; if (ListView != null) ListView.Adapter = value; }
        }

        /// <summary>
        /// Android's ListFragment builds a FrameLayout holding progress and empty views around a
        /// ListView with the list id; here the ListView itself is the fragment's view, and row taps
        /// pass a null view to OnListItemClick where Android passes the row's view.
        /// </summary>
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            ListView = new ListView { Id = Resource.Id.List, Adapter = listAdapter };
            ListView.ItemClick = position => OnListItemClick(ListView, null, position, position);
            return ListView;
        }

        public virtual void OnListItemClick(ListView l, View v, int position, long id) { }
    }

    public class FragmentManager
    {
        private readonly Activity activity;
        private readonly List<(int container, Fragment fragment)> added = new();
        internal bool Destroyed;

        internal FragmentManager(Activity activity) => this.activity = activity;

        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

        internal void Put(int containerId, Fragment fragment, bool replace)
        {
            var container = activity.FindViewById<ViewGroup>(containerId);
            foreach (var old in added.Where(a => replace && a.container == containerId).ToList())
            {
                container.RemoveView(old.fragment.view);
                old.fragment.Activity = null;
                added.Remove(old);
            }
            added.Add((containerId, fragment));
            fragment.Activity = activity;
            fragment.OnAttach(activity);
            fragment.OnCreate(null);
            fragment.view = fragment.OnCreateView(activity.LayoutInflater, container, null);
            fragment.OnViewCreated(fragment.view, null);
            container.AddView(fragment.view);
        }

        internal void Destroy()
        {
            Destroyed = true;
            added.ForEach(a => a.fragment.Activity = null);
            added.Clear();
        }
    }

    /// <summary>Commit runs the operations on the main looper, as Android does, and throws once the activity is destroyed.</summary>
    public class FragmentTransaction
    {
        private readonly FragmentManager manager;
        private readonly List<Action> operations = new();

        internal FragmentTransaction(FragmentManager manager) => this.manager = manager;

        public FragmentTransaction Add(int containerViewId, Fragment fragment)
        {
            operations.Add(() => manager.Put(containerViewId, fragment, false));
            return this;
        }

        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            operations.Add(() => manager.Put(containerViewId, fragment, true));
            return this;
        }

        public int Commit()
        {
            if (manager.Destroyed)
                throw new InvalidOperationException("Activity has been destroyed");
            Device.Looper.Post(_ => operations.ForEach(operation => operation()), null);
            // Android's commit returns a negative number for a transaction not added to the back
            // stack; this stub returns 0.
            return 0;
        }
    }

    public class AlertDialog
    {
        private readonly string message;

        private AlertDialog(string message) => this.message = message;

        /// <summary>
        /// Show only stores the message in Device.Dialog for the host to read; unlike Android's
        /// dialog, no window, title or buttons exist.
        /// </summary>
        public void Show() => Device.Dialog = message;

        public class Builder
        {
            private string message;

            /// <summary>
            /// The context is ignored here, whereas Android's builder uses it for the dialog's
            /// theme.
            /// </summary>
            public Builder(Context context) { }

            public Builder SetMessage(int messageId)
            {
                message = Device.GetString(messageId);
                return this;
            }

            public AlertDialog Create() => new AlertDialog(message);
        }
    }

    /// <summary>
    /// The device's side: starts the app's launcher activity, runs the main looper, holds the
    /// network switch, the shown dialog's message and the last started intent.
    /// </summary>
    public static class Device
    {
        public static bool NetworkOn = true;
        public static string Dialog;
        public static Intent Started;
        internal static MainLooper Looper = new MainLooper();
        private static Assembly app;

        public static Activity Start(Assembly appAssembly)
        {
            app = appAssembly;
            Looper = new MainLooper();
            Dialog = null;
            Started = null;
            var type = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var activity = (Activity)Activator.CreateInstance(type);
            Run(() => activity.OnCreate(null));
            return activity;
        }

        /// <summary>Runs the action on the main looper, then all work it posts, until none is left.</summary>
        public static void Run(Action action)
        {
            var previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(Looper);
            try
            {
                Looper.Post(_ => action(), null);
                Looper.Loop();
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        /// <summary>A value of the app's Resource class: the nested class kind, the field name.</summary>
        internal static int GetId(string kind, string name) =>
            (int)Resources(kind).GetField(name).GetRawConstantValue();

        internal static string GetName(string kind, int id) =>
            Resources(kind).GetFields().First(f => f.IsLiteral && (int)f.GetRawConstantValue() == id).Name;

        internal static string GetString(int id) => GetString(GetName("String", id));

        internal static string GetString(string name) =>
            (string)ReadResource("values/Strings.xml").Root.Elements("string").First(s => (string)s.Attribute("name") == name);

        internal static XDocument ReadResource(string path) =>
            XDocument.Load(Path.Combine(Path.GetDirectoryName(app.Location), "Resources", path));

        private static Type Resources(string kind) =>
            app.GetTypes().First(t => t.Name == "Resource" && t.DeclaringType == null).GetNestedType(kind);
    }

    /// <summary>
    /// The main thread's looper: awaits resume here; Loop runs until nothing is posted and no
    /// async void method is still running.
    /// </summary>
    internal sealed class MainLooper : SynchronizationContext
    {
        private readonly Queue<(SendOrPostCallback callback, object state)> queue = new();
        private int running;

        public override void Post(SendOrPostCallback d, object state)
        {
            lock (queue) { queue.Enqueue((d, state)); Monitor.Pulse(queue); }
        }

        public override void OperationStarted()
        {
            lock (queue) running++;
        }

        public override void OperationCompleted()
        {
            lock (queue) { running--; Monitor.Pulse(queue); }
        }

        public void Loop()
        {
            while (true)
            {
                (SendOrPostCallback callback, object state) work;
                lock (queue)
                {
                    while (queue.Count == 0 && running > 0) Monitor.Wait(queue);
                    if (queue.Count == 0) return;
                    work = queue.Dequeue();
                }
                work.callback(work.state);
            }
        }
    }
}
