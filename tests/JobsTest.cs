using System.Net;
using System.Net.Sockets;
using Android.App;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using BP_Xamarin;
using NewsPortal;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>
/// One test a job, through MainActivity started as the example starts it, against the portal
/// replacement on a free loopback port. One class, so the tests run one at a time: the app keeps
/// static state.
/// </summary>
public class JobsTest
{
    static JobsTest()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Portal.Start(port);
        WebRequest.DefaultWebProxy = new WebProxy("127.0.0.1", port);
    }

    private readonly Activity activity;

    public JobsTest()
    {
        Device.NetworkOn = true;
        activity = Device.Start(typeof(MainActivity).Assembly);
    }

    private static string[] Titles(int skip, int take) =>
        Portal.Articles.Skip(skip).Take(take).Select(a => (string)a["title"]).ToArray();

    private string[] Rows()
    {
        var adapter = activity.FindViewById<ListView>(Android.Resource.Id.List).Adapter;
        return Enumerable.Range(0, adapter.Count).Select(i => (string)adapter.GetItem(i)).ToArray();
    }

    private void Tap(int id) => Device.Run(() => activity.FindViewById<Button>(id).PerformClick());

    private void TapRow(Func<JToken, bool> which)
    {
        int row = Portal.Articles.Take(20).ToList().FindIndex(a => which(a));
        Device.Run(() => activity.FindViewById<ListView>(Android.Resource.Id.List).PerformItemClick(null, row, row));
    }

    [Fact]
    public void StartShowsPageOneWithPreviousDisabled()
    {
        Assert.Equal(Titles(0, 20), Rows());
        Assert.False(activity.FindViewById<Button>(Resource.Id.previousB).Enabled);
        Assert.True(activity.FindViewById<Button>(Resource.Id.nextB).Enabled);
    }

    [Fact]
    public void NextAndPreviousPage()
    {
        Tap(Resource.Id.nextB);
        Assert.Equal(Titles(20, 20), Rows());
        Assert.True(activity.FindViewById<Button>(Resource.Id.previousB).Enabled);

        Tap(Resource.Id.previousB);
        Assert.Equal(Titles(0, 20), Rows());
        Assert.False(activity.FindViewById<Button>(Resource.Id.previousB).Enabled);
    }

    [Fact]
    public void FullArticleIsFetchedById()
    {
        TapRow(a => (string)a["url"] == "");
        var article = Portal.Articles.First(a => (string)a["url"] == "");
        Assert.Equal((string)article["title"], activity.FindViewById<TextView>(Resource.Id.tvHeadline).Text);
        Assert.Equal((string)article["date"], activity.FindViewById<TextView>(Resource.Id.tvDate).Text);
        Assert.Equal((string)article["text"], activity.FindViewById<WebView>(Resource.Id.webview).Data);
        Assert.Equal(ViewStates.Gone, activity.FindViewById<View>(Resource.Id.urlLayout).Visibility);
    }

    [Fact]
    public void LinkOnlyArticleOpensItsUrl()
    {
        TapRow(a => (string)a["url"] != "");
        var article = Portal.Articles.First(a => (string)a["url"] != "");
        Assert.Equal((string)article["title"], activity.FindViewById<TextView>(Resource.Id.tvHeadline).Text);
        Assert.Equal((string)article["perex"], activity.FindViewById<TextView>(Resource.Id.tvPerex).Text);
        Assert.Equal(ViewStates.Visible, activity.FindViewById<View>(Resource.Id.urlLayout).Visibility);
        Assert.Equal(ViewStates.Gone, activity.FindViewById<View>(Resource.Id.tvDate).Visibility);
        Assert.Equal(ViewStates.Gone, activity.FindViewById<View>(Resource.Id.webview).Visibility);

        Tap(Resource.Id.openBrowser);
        Assert.Equal(Android.Content.Intent.ActionView, Device.Started.Action);
        Assert.Equal((string)article["url"], Device.Started.Data.ToString());
    }

    [Fact]
    public void NoNetworkShowsAlertForListAndArticle()
    {
        Device.NetworkOn = false;
        TapRow(a => (string)a["url"] == "");
        Assert.Equal("No internet connection.", Device.Dialog);
        Assert.Null(activity.FindViewById<WebView>(Resource.Id.webview).Data);

        Device.Start(typeof(MainActivity).Assembly);
        Assert.Equal("No internet connection.", Device.Dialog);
    }
}
