/*
 * Shows a single article. The list passes the tapped item in through static fields. An item with
 * an empty url is fetched as JSON by its id and drawn into a title, a date and a web view. An item
 * with a url is shown as its title and perex, with a button that opens the url in a browser.
 * newInstance must run before the fragment is created, because OnCreate and OnViewCreated read the
 * static fields it sets.
 */
using System;


using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Net;
using Newtonsoft.Json;
using Android.Net;
using Android.Webkit;
using static BP_Xamarin.ArtListFragment;

namespace BP_Xamarin
{
    /// <summary>
    /// Article data as received from the article JSON. Newtonsoft builds it through its only
    /// constructor, matching parameters to JSON properties by name, so a property missing from the
    /// answer becomes null.
    /// </summary>
    public class Article
    {
        public string title;
        public string id;
        public string text;
        public string perex;
        public string date;
        public string url;

        public Article(string title, string id, string text, string perex, string date, string url)
        {
            this.title = title;
            this.id = id;
            this.text = text;
            this.perex = perex;
            this.date = date;
            this.url = url;
        }
    }

    public class ArticleFragment : Fragment
    {

        /// <summary>
        /// Set by newInstance and read in OnCreate and OnViewCreated, so these hold whichever item
        /// was opened last, not data tied to this instance.
        /// </summary>
        public static string idArticle;
        public static ArticleList.ArticleItem articleOriginal;
        /// <summary>
        /// Built in OnCreate for a url item or in ParseAndDisplay for a downloaded one;
        /// OnViewCreated reads it for url items.
        /// </summary>
        private static Article article;

        private TextView tvTitle;
        private TextView tvDate;
        private TextView tvPerex;
        private WebView webview;
        private LinearLayout urlLayout;

        public ArticleFragment()
        {
        }

        public static ArticleFragment newInstance(string id, ArticleList.ArticleItem articleItem)
        {
            var fragment = new ArticleFragment();

            var args = new Bundle();
            // The bundle stays empty, but setting it makes Arguments non-null, which OnCreate and
            // OnViewCreated check before reading the static fields.
            fragment.Arguments = args;

            idArticle = id;
            articleOriginal = articleItem;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            if (Arguments != null)
            {
                    // An empty url marks an item whose body must be downloaded; its id is put into
                    // the path of the article request.
                    if (articleOriginal.url.Equals(""))
                    {
                        triggerDownload("http://www.news-portal.example/clanek/" + idArticle + "?vratmi=json");
                    }
                    else
                    {
                        // A url item needs no download, so text and date stay null and
                        // OnViewCreated shows only the title and perex.
                        article = new Article(articleOriginal.headline, idArticle, null, articleOriginal.perex, null, articleOriginal.url);
                    }
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view = inflater.Inflate(Resource.Layout.articleFragment_layout, container, false);
            return view;
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            Button openB = view.FindViewById<Button>(Resource.Id.openBrowser);
            openB.Click += delegate
            {
                // Uses the list item's url, not the url of the Article.
                var uri = Android.Net.Uri.Parse(articleOriginal.url);
                var intent = new Intent(Intent.ActionView, uri);
                StartActivity(intent);
            };

            tvTitle = view.FindViewById<TextView>(Resource.Id.tvHeadline);
            tvDate = view.FindViewById<TextView>(Resource.Id.tvDate);
            tvPerex = view.FindViewById<TextView>(Resource.Id.tvPerex);
            webview = view.FindViewById<WebView>(Resource.Id.webview);
            urlLayout = view.FindViewById<LinearLayout>(Resource.Id.urlLayout);

            if (Arguments != null)
            {
                // A downloaded article's views are filled by ParseAndDisplay when the answer
                // arrives, so nothing is set here.
                if (articleOriginal.url.Equals(""))
                {
                }
                else
                {
                    // Url items show the link layout and hide the date and the web view, which
                    // would stay empty because text and date are null.
                    urlLayout.Visibility = ViewStates.Visible;
                    tvDate.Visibility = ViewStates.Gone;
                    webview.Visibility = ViewStates.Gone;

                    tvTitle.Text = article.title;
                    tvPerex.Text = article.perex;
                }

            }
        }

       
        /// <summary>
        /// async void: a failed request or an answer that is not an article is caught here and
        /// only logged.
        /// </summary>
        private async void triggerDownload(string stringUrl)
        {
            // Only a connected active network starts the request; otherwise an alert with the
            // noInternet string is shown and the views stay unfilled.
            ConnectivityManager connMan = (ConnectivityManager)Activity.GetSystemService(Android.Content.Context.ConnectivityService);
            NetworkInfo netInfo = connMan.ActiveNetworkInfo;

            if (netInfo != null && netInfo.IsConnected)
            {
                try
                {
                    await DownloadArticle(stringUrl);
                }
                catch (Exception e) when (e is WebException || e is JsonException)
                {
                    Console.WriteLine("Error fetching data: {0}", e.Message);
                }
            }
            else
            {

                // Show error to the user
                AlertDialog.Builder alertBuilder = new AlertDialog.Builder(Activity);
                alertBuilder.SetMessage(Resource.String.noInternet);
                AlertDialog alertDialog = alertBuilder.Create();
                alertDialog.Show();

            }
        }

        private async System.Threading.Tasks.Task DownloadArticle(string url)
        {
            var request = WebRequest.Create(new System.Uri(url));
            request.ContentType = "application/json";
            request.Method = "GET";

            using (HttpWebResponse response = await request.GetResponseAsync() as HttpWebResponse)
            {
                // A status other than OK is only logged; the body is still read and parsed.
                if (response.StatusCode != HttpStatusCode.OK)
                    Console.WriteLine("Error fetching data. Server returned status code: {0}", response.StatusCode);

                using (var reader = new System.IO.StreamReader(response.GetResponseStream()))
                {
                    string content = reader.ReadToEnd();
                    ParseAndDisplay(content);

                }

            }
        }


        private void ParseAndDisplay(string json)
        {
            // The fragment is detached when the user left before the download ended.
            if (Activity == null)
                return;

            // The views are looked up again through the activity, since this runs after the await
            // rather than inside OnViewCreated.
            tvTitle = Activity.FindViewById<TextView>(Resource.Id.tvHeadline);
            tvDate = Activity.FindViewById<TextView>(Resource.Id.tvDate);
            webview = Activity.FindViewById<WebView>(Resource.Id.webview);

            // Replaces the shared static article; a JsonException thrown here passes up through
            // DownloadArticle to triggerDownload, which logs it.
            article = JsonConvert.DeserializeObject<Article>(json);

            tvTitle.Text = article.title;
            
            tvDate.Text = article.date;

            // The article text is HTML and is loaded into the web view as a UTF-8 page.
            webview.LoadData(article.text, "text/html; charset=UTF-8", "UTF-8");
        }
    }
}
