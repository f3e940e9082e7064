/*
 * Builds three proxies once per test run and points WebRequest.DefaultWebProxy at one of them to
 * pick what the app's downloads meet: the portal replacement, a sign-in page that answers HTML to
 * everything, or a port where nothing listens. The constructor restores network on, the portal
 * proxy and a freshly started activity before each test. Taps go through Device.Run, so the app's
 * posted work and awaited downloads finish before the asserts read rows, views, Device.Dialog or
 * Device.Started. Row positions come from the first 20 articles, the list's page 1.
 */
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
/// The app's uses, then the failures they meet, through MainActivity started as the example
/// starts it, against the portal replacement on a free loopback port. One class, so the tests run
/// one at a time: the app keeps static state.
/// </summary>
public class MainActivityTest
{
    private static readonly WebProxy portal, signInPage, nowhere;

    static MainActivityTest()
    {
        portal = new WebProxy("127.0.0.1", FreePort());
        Portal.Start(portal.Address.Port);
        // Answers every request with an HTML page, as a network's sign-in page does.
        signInPage = new WebProxy("127.0.0.1", FreePort());
        // Never stopped: the listener and its loop live for the whole test run, answering each
        // request with the page below.
        var listener = new HttpListener();
        listener.Prefixes.Add("http://+:" + signInPage.Address.Port + "/");
        listener.Start();
        Task.Run(() =>
        {
            while (true)
            {
                var response = listener.GetContext().Response;
                response.OutputStream.Write("<html><body>Sign in to use this network.</body></html>"u8);
                response.Close();
            }
        });
        // FreePort released this port and nothing starts on it, so a download through this proxy
        // finds no server.
        nowhere = new WebProxy("127.0.0.1", FreePort());
    }

    private static int FreePort()
    {
        // Port 0 lets the system choose a free loopback port; stopping the probe releases it for
        // the proxies above.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    private readonly Activity activity;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts from this state whatever the
    /// last one changed; Device.Start also clears Dialog and Started and replaces the looper.
    /// </summary>
    public MainActivityTest()
    {
        Device.NetworkOn = true;
        WebRequest.DefaultWebProxy = portal;
        activity = Device.Start(typeof(MainActivity).Assembly);
    }

    /// <summary>
    /// A page is 20 titles: page 2 is Titles(20, 20), matching the portal's Skip((page - 1) *
    /// pageSize) with pageSize 20.
    /// </summary>
    private static string[] Titles(int skip, int take) =>
        Portal.Articles.Skip(skip).Take(take).Select(a => (string)a["title"]).ToArray();

    private string[] Rows()
    {
        var adapter = activity.FindViewById<ListView>(Android.Resource.Id.List).Adapter;
        return Enumerable.Range(0, adapter.Count).Select(i => (string)adapter.GetItem(i)).ToArray();
    }

    /// <summary>
    /// Device.Run returns only when the looper is empty and no async operation is running, so the
    /// click's download and screen update are done here.
    /// </summary>
    private void Tap(int id) => Device.Run(() => activity.FindViewById<Button>(id).PerformClick());

    /// <summary>The position of the first article on page 1 that matches.</summary>
    private static int Row(Func<JToken, bool> which) => Portal.Articles.Take(20).ToList().FindIndex(a => which(a));

    private void TapRow(Func<JToken, bool> which) => TapPosition(Row(which));

    /// <summary>
    /// A position at or past the adapter's Count addresses a footer, not a row: 20 is the first
    /// footer on page 1.
    /// </summary>
    private void TapPosition(int position) =>
        Device.Run(() => activity.FindViewById<ListView>(Android.Resource.Id.List).PerformItemClick(null, position, position));

    [Fact]
    public void StartShowsPageOneWithPreviousDisabled()
    {
        Assert.Equal(Titles(0, 20), Rows());
        Assert.False(activity.FindViewById<Button>(Resource.Id.previousB).Enabled);
        Assert.True(activity.FindViewById<Button>(Resource.Id.nextB).Enabled);

        // The footer, tapped beside its buttons, opens no article.
        TapPosition(20);
        Assert.Equal(Titles(0, 20), Rows());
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

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void FailedDownloadKeepsTheScreen(bool serverDown)
    {
        // false: the sign-in page answers HTML where JSON is expected; true: the connection itself
        // fails. Either way page 1 must stay on screen.
        WebRequest.DefaultWebProxy = serverDown ? nowhere : signInPage;
        Tap(Resource.Id.nextB);
        Assert.Equal(Titles(0, 20), Rows());

        // An empty url marks an article whose full text is downloaded by id, so a failure leaves
        // the WebView without data.
        TapRow(a => (string)a["url"] == "");
        Assert.Null(activity.FindViewById<WebView>(Resource.Id.webview).Data);
    }

    [Fact]
    public void BackWhileADownloadRuns()
    {
        // Back runs right after the click, inside the same Run, so the fragments are detached
        // while the next page's download is still pending; any exception from the work that
        // follows surfaces from Device.Run and fails the test.
        Device.Run(() =>
        {
            activity.FindViewById<Button>(Resource.Id.nextB).PerformClick();
            activity.OnBackPressed();
        });

        // A new start, as after finishing the activity, then the same race for the article's
        // download.
        var restarted = Device.Start(typeof(MainActivity).Assembly);
        int row = Row(a => (string)a["url"] == "");
        Device.Run(() =>
        {
            restarted.FindViewById<ListView>(Android.Resource.Id.List).PerformItemClick(null, row, row);
            // Once the article's screen is up, while its download runs.
            SynchronizationContext.Current.Post(_ => restarted.OnBackPressed(), null);
        });
    }

    [Fact]
    public void FullArticleIsFetchedById()
    {
        // Tapping an article with an empty url makes the app fetch /clanek/ID, whose date and text
        // fill the screen.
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
        // An article with a url gets no download: its perex is shown with the link section, and
        // the date and WebView are hidden.
        TapRow(a => (string)a["url"] != "");
        var article = Portal.Articles.First(a => (string)a["url"] != "");
        Assert.Equal((string)article["title"], activity.FindViewById<TextView>(Resource.Id.tvHeadline).Text);
        Assert.Equal((string)article["perex"], activity.FindViewById<TextView>(Resource.Id.tvPerex).Text);
        Assert.Equal(ViewStates.Visible, activity.FindViewById<View>(Resource.Id.urlLayout).Visibility);
        Assert.Equal(ViewStates.Gone, activity.FindViewById<View>(Resource.Id.tvDate).Visibility);
        Assert.Equal(ViewStates.Gone, activity.FindViewById<View>(Resource.Id.webview).Visibility);

        // No other app runs here, so the intent is only recorded in Device.Started.
        Tap(Resource.Id.openBrowser);
        Assert.Equal(Android.Content.Intent.ActionView, Device.Started.Action);
        Assert.Equal((string)article["url"], Device.Started.Data.ToString());
    }

    [Fact]
    public void NoNetworkShowsAlertForListAndArticle()
    {
        // With the network off, ActiveNetworkInfo is null, so the app alerts instead of
        // downloading.
        Device.NetworkOn = false;
        TapRow(a => (string)a["url"] == "");
        Assert.Equal("No internet connection.", Device.Dialog);
        Assert.Null(activity.FindViewById<WebView>(Resource.Id.webview).Data);

        // Device.Start clears Dialog first, so this alert comes from the new start's own list
        // download.
        Device.Start(typeof(MainActivity).Assembly);
        Assert.Equal("No internet connection.", Device.Dialog);
    }
}
