// Plain stand-in for Android's API: context, intents, connectivity, bundles, resource ids.
using Android.App;

namespace Android
{
    /// <summary>Android's own resource ids.</summary>
    public static class Resource
    {
        public static class Id
        {
            public const int Content = 16908290;
            public const int List = 16908298;
            public const int Text1 = 16908308;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 17367043;
        }
    }
}

namespace Android.Content
{
    public class Context
    {
        public const string ConnectivityService = "connectivity";

        public object GetSystemService(string name) =>
            name == ConnectivityService ? new Net.ConnectivityManager() : null;

        /// <summary>No other app runs here: the intent goes to the device.</summary>
        public void StartActivity(Intent intent) => Device.Started = intent;
    }

    public class Intent
    {
        public const string ActionView = "android.intent.action.VIEW";

        public Intent(string action, Net.Uri uri)
        {
            Action = action;
            Data = uri;
        }

        public string Action { get; }
        public Net.Uri Data { get; }
    }
}

namespace Android.Net
{
    public class ConnectivityManager
    {
        /// <summary>Null while the device's network is off.</summary>
        public NetworkInfo ActiveNetworkInfo => Device.NetworkOn ? new NetworkInfo() : null;
    }

    public class NetworkInfo
    {
        /// <summary>
        /// True here whenever an info exists; off shows only as a null ActiveNetworkInfo, while
        /// Android's can also report false, as while connecting.
        /// </summary>
        public bool IsConnected => true;
    }

    public class Uri
    {
        private readonly string uriString;

        private Uri(string uriString) => this.uriString = uriString;

        public static Uri Parse(string uriString) => new Uri(uriString);

        public override string ToString() => uriString;
    }
}

namespace Android.OS
{
    public class Bundle { }
}

namespace Android.Runtime
{
    public static class ResourceIdManager
    {
        public static void UpdateIdValues() { }
    }
}

namespace Android.Util
{
    public static class Log { }
}

namespace Android.Text
{
    public static class Html { }
}

namespace Android.Preferences
{
    public static class PreferenceManager { }
}
