/*
 * Holds the current page of article items in one static list, which the list fragment clears and
 * refills after each download and indexes by row position.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using Android.Util;


namespace BP_Xamarin
{
    /**
     * Feed helper class.
     */
    public class ArticleList
    {

        /// <summary>
        /// Static and shared: the list fragment fills it and gets the tapped item from it by
        /// position.
        /// </summary>
        public static List<ArticleItem> ITEMS = new List<ArticleItem>();


        public class ArticleItem
        {
            /// <summary>
            /// These attributes map the keys id_text and nazev whenever Newtonsoft reads or writes
            /// an item.
            /// </summary>
            [JsonProperty("id_text")]
            public string id;

            [JsonProperty("nazev")]
            public string headline;

            public string perex;

            public string url;

            public ArticleItem(string id, string headline, string perex, string url)
            {
                this.id = id;
                this.headline = headline;
                this.perex = perex;
                this.url = url;
            }

            /// <summary>
            /// Lowercase, so it does not override object.ToString; the list fragment calls it to
            /// get each row's text.
            /// </summary>
            public string toString()
            {
                return this.headline;
            }


            public string getId()
            {
                return id;
            }
        }


        public static void addArticleItem(ArticleItem item)
        {
            ITEMS.Add(item);
        }

        public static void clearArticlesList()
        {
            ITEMS.Clear();
        }

    }
}
