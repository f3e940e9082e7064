/*
 * Hosts one fragment container: on a fresh start it adds the article list for page 1, and the list
 * calls back through the listener interface to swap in an article view or another list page.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Preferences;

namespace BP_Xamarin
{
    [Activity(Label = "BP_Xamarin", MainLauncher = true, Icon = "@drawable/icon")]
    public class MainActivity : Activity, ArtListFragment.OnFragmentInteractionListener
    {
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            SetContentView(Resource.Layout.Main);

            // On restore the framework re-adds the existing fragment, so adding only when there is
            // no saved state avoids stacking a duplicate list.
            if (savedInstanceState == null)
            {
                FragmentTransaction ft = FragmentManager.BeginTransaction();
                ArtListFragment artList = ArtListFragment.newInstance(1, true);
                ft.Add(Resource.Id.fragment_container, artList);
                ft.Commit();
            }
        }
        public void loadArticleFragment(String id, ArticleList.ArticleItem article)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            ArticleFragment artFragment = ArticleFragment.newInstance(id, article);
            // Nothing is added to the back stack, so Back does not return to the list.
            ft.Replace(Resource.Id.fragment_container, artFragment);
            ft.Commit();
        }

        public void reloadArtListFragment(int page, bool first)
        {
            FragmentTransaction ft = FragmentManager.BeginTransaction();
            ArtListFragment artList = ArtListFragment.newInstance(page, first);
            ft.Replace(Resource.Id.fragment_container, artList);
            ft.Commit();
        }
    }
}
