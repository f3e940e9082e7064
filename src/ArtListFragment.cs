using System;
using System.Collections.Generic;

using Android.App;

using Android.OS;
using Android.Views;
using Android.Widget;
using Android.Net;
using Android.Text;
using System.Threading.Tasks;
using System.Net;
using System.Linq;
using Newtonsoft.Json;

namespace BP_Xamarin
{
    public class ArtListFragment : ListFragment
    {
        private OnFragmentInteractionListener mListener;

        /// <summary>
        /// Static, set by newInstance and read by the getters, so the activity can rebuild the
        /// fragment at the same page.
        /// </summary>
        static int page;
        static bool first;
        /// <summary>
        /// Tells ParseAndDisplay to have the activity rebuild the fragment with first = false,
        /// which shows ITEMS without downloading again.
        /// </summary>
        private static bool page_changed = false; //has page changed (if page changed, fragment doesnt need to be "recreated", just reloaded, because main layout doestnt change

        public ArtListFragment()
        {
        }


        public static ArtListFragment newInstance(int p, bool f)
        {
            var fragment = new ArtListFragment();

            var args = new Bundle();
            fragment.Arguments = args;

            page = p;
            first = f;

            return fragment;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            int numberOfArticles = 20; //number of newsArticles per page

            // Only the first instance downloads; a rebuilt one shows what ITEMS already holds.
            if (first)
            {
                triggerDownload("http://www.news-portal.example/dalsi-novinky?vratmi=json&page=" + page + "&pageSize=" + numberOfArticles);
            }
            else
            {

                var headlines = new string[ArticleList.ITEMS.Count];
                for (int i = 0; i < ArticleList.ITEMS.Count; i++)
                {
                    headlines[i] = ArticleList.ITEMS[i].toString();
                }

                ListAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, Android.Resource.Id.Text1, headlines);
            }

        }

        public override void OnViewCreated(View view, Bundle savedInstanceState)
        {
            base.OnViewCreated(view, savedInstanceState);

            // The adapter is set again here so the list also shows the current ITEMS after the
            // view is recreated.
            var headlines = new string[ArticleList.ITEMS.Count];
            for (int i = 0; i < ArticleList.ITEMS.Count; i++)
            {
                headlines[i] = ArticleList.ITEMS[i].toString();
            }

            ListAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, Android.Resource.Id.Text1, headlines);

            int numberOfArticles = 20;

            var inflater = Activity.LayoutInflater;
            // The next and previous buttons sit in a footer, so they stay below the last article;
            // it is not selectable, so a tap beside the buttons opens no article.
            var loaderLayout = inflater.Inflate(Resource.Layout.buttonsLayout_footer, null);
            ListView.AddFooterView(loaderLayout, null, false);

            Button nextB = view.FindViewById<Button>(Resource.Id.nextB);
            Button previousB = view.FindViewById<Button>(Resource.Id.previousB);

            // Both handlers change the page before the download and set page_changed, so the
            // fetched list is followed by a rebuild.
            nextB.Click += delegate
            {
                page++;
                page_changed = true;
                triggerDownload("http://www.news-portal.example/dalsi-novinky?vratmi=json&page=" + page+"&pageSize="+numberOfArticles);
            };

            previousB.Click += delegate
            {
                page--;
                page_changed = true;
                triggerDownload("http://www.news-portal.example/dalsi-novinky?vratmi=json&page="+page+"&pageSize="+numberOfArticles);
            };

            // Page 1 is the lowest page, so previous is disabled there; next is never disabled.
            if (page == 1)
            {
                view.FindViewById<Button>(Resource.Id.previousB).Enabled = false;
            }
        }

        public override void OnAttach(Activity activity)
        {
            base.OnAttach(activity);

            try
            {
                // A cast failure raises InvalidCastException, which is wrapped to name the host
                // that lacks the interface.
                mListener = (OnFragmentInteractionListener)Activity;
            }
            catch (Exception e)
            {
                throw new Exception(activity.ToString() + " must implement OnFragmentInteractionListener" + e);
            }
        }

        public override void OnListItemClick(ListView l, View v, int position, long id)
        {
            base.OnListItemClick(l, v, position, id);

            // The footer is not in ITEMS; it was added not selectable, so its clicks do not reach
            // this call and positions line up with ITEMS.
            if (mListener != null)
                mListener.loadArticleFragment(ArticleList.ITEMS.ElementAt(position).id, ArticleList.ITEMS.ElementAt(position));
        }

        public interface OnFragmentInteractionListener
        {
            void loadArticleFragment(string id, ArticleList.ArticleItem article);
            void reloadArtListFragment(int page, bool first);
        }

        public static int getPage()
        {
            return page;
        }

        public static bool isFirst()
        {
            return first;
        }



        private async void triggerDownload(string stringUrl)
        {
            ConnectivityManager connMan = (ConnectivityManager)Activity.GetSystemService(Android.Content.Context.ConnectivityService);
            NetworkInfo netInfo = connMan.ActiveNetworkInfo;

            if (netInfo != null && netInfo.IsConnected)
            {
                // A failed request or an answer that is not the list keeps the page shown.
                try
                {
                    await DownloadList(stringUrl);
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

        private async Task DownloadList(string url)
        {
            var request = WebRequest.Create(new System.Uri(url));
            request.ContentType = "application/json";
            request.Method = "GET";

            using (WebResponse response = await request.GetResponseAsync())
            {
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

            // Drops the first 10 characters and the last one of the response, so the JSON array
            // nested inside it remains; a response shorter than 11 characters throws.
            string articlesJson = json.Remove(0, 10);
            articlesJson = articlesJson.Remove(articlesJson.Length - 1);


            dynamic parsedJson = JsonConvert.DeserializeObject(articlesJson);

            // The old page is cleared once the answer parsed, so a parse error keeps it in ITEMS.
            ArticleList.clearArticlesList();
            for (int i = 0; i < parsedJson.Count; i++ )
            {
                var entry = parsedJson[i];
                string id_string = (string)entry.id_text;
                string headline = (string)entry.nazev;
                string perex = (string)entry.perex;
                string url = (string)entry.url;
                


                ArticleList.ArticleItem item = new ArticleList.ArticleItem(id_string, headline, perex, url);
                ArticleList.addArticleItem(item);

            } 

            // display the list
            if (first)
            {
                var headlines = new string[ArticleList.ITEMS.Count];
                for (int i = 0; i < ArticleList.ITEMS.Count; i++)
                {
                    headlines[i] = ArticleList.ITEMS[i].toString();
                }

                ListAdapter = new ArrayAdapter<string>(Activity, Android.Resource.Layout.SimpleListItem1, Android.Resource.Id.Text1, headlines);
            }

            if(page_changed)
                mListener.reloadArtListFragment(page, false);
               
        }



    }
}
