/*
 * Builds a pager with six neighborhood category tabs, each a NeighborhoodTabFragment bound to one
 * NeighbourhoodTabId, and links it to a tab strip. The view model is told which category is
 * selected: Housing once the view is created, then whichever page the user settles on. The tab
 * fragments use that selection to decide which one loads its content.
 */
using System;

using Android.OS;
using Android.Support.V4.View;
using Android.Views;

using Android.Widget;

using PrineZa.Core.Models;
using PrineZa.Core.Services;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using com.refractored;


namespace PrineZa.Droid.Views.Location
{
    public class NeighborhoodFragment : RBFragment<ExploreLocationViewModel>, ViewPager.IOnPageChangeListener
	{
		/// <summary>
		/// Holds the tab fragments in the order they are added, and OnPageSelected relies on that
		/// order.
		/// </summary>
		SimplePageAdapter _adapter;


		public NeighborhoodFragment () : base (Resource.Layout.neighborhood_container)
		{
		}

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView (inflater, container, savedInstanceState);


			_adapter = new SimplePageAdapter (ChildFragmentManager);
			_adapter.AddFragment ("Housing", new NeighborhoodTabFragment (NeighbourhoodTabId.Housing));
			_adapter.AddFragment ("People", new NeighborhoodTabFragment (NeighbourhoodTabId.People));
			_adapter.AddFragment ("Economy", new NeighborhoodTabFragment (NeighbourhoodTabId.Economy));
			_adapter.AddFragment ("Schools", new NeighborhoodTabFragment (NeighbourhoodTabId.School));
			_adapter.AddFragment ("Environment", new NeighborhoodTabFragment (NeighbourhoodTabId.Environment));
			_adapter.AddFragment ("Quality of Life", new NeighborhoodTabFragment (NeighbourhoodTabId.QualityOfLife));


			var viewpager = view.FindViewById<ViewPager> (Resource.Id.viewpager);

			viewpager.Adapter = _adapter;

			// Lets this fragment receive page changes, so that OnPageSelected can update the view
			// model.
			viewpager.AddOnPageChangeListener (this);


			// hook the tabs up to the viewpager
			view.FindViewById<PagerSlidingTabStrip> (Resource.Id.tabs).SetViewPager (viewpager);

			// setting viewmodel to first tab in viewpager
			ViewModel.UpdateNeighbourhoodTabIdCommand.Execute (NeighbourhoodTabId.Housing);

			return view;
		}

		#region ViewPager change Events
		/// <summary>
		/// Scrolling and drag-state callbacks are not used. Only the page that ends up selected
		/// matters.
		/// </summary>
		public void OnPageScrollStateChanged (int state) { }

		public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels) { }

		/// <summary>
		/// Converts a page index back to its category. The cases must follow the AddFragment order
		/// in OnCreateView. For example, position 3 is the fourth tab, "Schools", which maps to
		/// NeighbourhoodTabId.School. The default case covers position 5, Quality of Life, and any
		/// index outside 0 to 4.
		/// </summary>
		public void OnPageSelected (int position)
		{

			NeighbourhoodTabId selected;
			switch (position) {
			case 0:
				selected = NeighbourhoodTabId.Housing;
				break;
			case 1:
				selected = NeighbourhoodTabId.People;
				break;
			case 2:
				selected = NeighbourhoodTabId.Economy;
				break;
			case 3:
				selected = NeighbourhoodTabId.School;	
				break;
			case 4:
				selected = NeighbourhoodTabId.Environment;
				break;
			default:
				selected = NeighbourhoodTabId.QualityOfLife;
				break;
			}


			// only update if value has changed
			if (selected != ViewModel.NeighbourhoodTabIdSelected) {
				ViewModel.UpdateNeighbourhoodTabIdCommand.Execute (selected);
			}

		}
		#endregion
	}
}
