/*
 * Hosts two child pages, a LocationFragment and a NeighborhoodFragment, in a ViewPager with a tab
 * strip above it. Each page change sets the static LocationFragment.ViewIsVisible flag according
 * to whether the location page is the one now showing. SetPage re-runs both tab update commands
 * when the places have been cleared after the pages were built.
 */
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using com.refractored;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Location
{
    /// <summary>
    /// The "Explore Location" page: the places on a map and the neighbourhood's reports, one tab each
    /// </summary>
    public class ExploreLocationFragment : RBFragment<ExploreLocationViewModel>
    {
        ViewPager _pager;

        public ExploreLocationFragment() : base(Resource.Layout.ExploreLocationFragment) { }

        /// <summary>
        /// True before the pager exists or while it shows the ExploreLocation page.
        /// </summary>
        public bool LocationFragmentWouldBeVisible => _pager == null || _pager.CurrentItem == (int)ExploreLocationTabs.ExploreLocation;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var adapter = new SimplePageAdapter(ChildFragmentManager);
            // The order of AddFragment calls sets the page positions that PageSelected and
            // LocationFragmentWouldBeVisible compare with ExploreLocationTabs.
            adapter.AddFragment("Explore Location", new LocationFragment());
            adapter.AddFragment("Neighbourhood", new NeighborhoodFragment());

            _pager = view.FindViewById<ViewPager>(Resource.Id.explore_location_pager);
            _pager.Adapter = adapter;
            _pager.PageSelected += (s, e) => LocationFragment.ViewIsVisible = e.Position == (int)ExploreLocationTabs.ExploreLocation;
            view.FindViewById<PagerSlidingTabStrip>(Resource.Id.explore_location_tabs).SetViewPager(_pager);

            return view;
        }

        // each visit: places cleared while the pages stand (a saved profile) are loaded again, with the report
        public override void SetPage(int page)
        {
            // ChildCount above zero means the pager has built its pages. Re-running both commands
            // with the ids already selected reloads the data without changing tabs.
            if (ViewModel.ExploreLocationItems == null && _pager.ChildCount > 0)
            {
                ViewModel.UpdateExploreLocationViewTabIdCommand.Execute(ViewModel.ExploreLocationViewTabIdSelected);
                ViewModel.UpdateNeighbourhoodTabIdCommand.Execute(ViewModel.NeighbourhoodTabIdSelected);
            }
        }
    }
}
