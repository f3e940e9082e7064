// The device's part, on the plain stand-in for Android's API: starts the app's launcher
// activity, prints the screen as text, and passes taps typed on stdin (a row's number, or an
// enabled button's text) until the end of input. --offline switches the network off.
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;

Device.NetworkOn = !args.Contains("--offline");
var activity = Device.Start(typeof(BP_Xamarin.MainActivity).Assembly);
Print();
string line;
while ((line = Console.ReadLine()) != null)
{
    var list = activity.FindViewById<ListView>(Android.Resource.Id.List);
    var button = Buttons(activity.FindViewById<View>(Android.Resource.Id.Content)).FirstOrDefault(b => b.Text == line.Trim());
    if (int.TryParse(line, out int row) && list != null && row >= 0 && row < list.Adapter.Count)
        Device.Run(() => list.PerformItemClick(null, row, row));
    else if (button != null)
        Device.Run(() => button.PerformClick());
    else
        Console.WriteLine("(nothing to tap: " + line + ")");
    Print();
}

IEnumerable<Button> Buttons(View view) => view.Visibility != ViewStates.Visible ? [] : view switch
{
    Button b when b.Enabled => [b],
    ViewGroup g => Enumerable.Range(0, g.ChildCount).SelectMany(i => Buttons(g.GetChildAt(i))),
    _ => [],
};

void Print()
{
    Console.WriteLine("----------------------------------------");
    Show(activity.FindViewById<View>(Android.Resource.Id.Content));
    if (Device.Dialog != null)
        Console.WriteLine("ALERT: " + Device.Dialog);
    if (Device.Started != null)
        Console.WriteLine("INTENT: " + Device.Started.Action + " " + Device.Started.Data);
    Device.Dialog = null;
    Device.Started = null;
}

void Show(View view)
{
    if (view.Visibility != ViewStates.Visible)
        return;
    if (view is ListView list)
        for (int i = 0; i < list.Adapter?.Count; i++)
            Console.WriteLine($"{i,3}. {list.Adapter.GetItem(i)}");
    if (view is Button button)
        Console.WriteLine($"[{button.Text}]" + (button.Enabled ? "" : " (disabled)"));
    else if (view is TextView text && !string.IsNullOrEmpty(text.Text))
        Console.WriteLine(text.Text);
    else if (view is WebView web && web.Data != null)
        Console.WriteLine(web.Data);
    else if (view is ViewGroup group)
        for (int i = 0; i < group.ChildCount; i++)
            Show(group.GetChildAt(i));
}
