/*
 * Shows a map of places with a tabbed, pageable list of four categories beside it, all backed by
 * an ExploreLocationViewModel. OnCreateView starts the map, builds the four list fragments in a
 * pager, and hides the tabs while a list panel is expanded. It also hooks back presses in
 * MainActivity and requests restaurants when no items are loaded. When the view model reports a
 * new item list, markers are redrawn and the camera fits them; a selected item opens its marker.
 * Paging switches the current list and asks the view model for the matching tab, while tapping a
 * marker selects the item whose name it carries. The MapView's lifecycle calls are forwarded from
 * the fragment's own.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;

using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Platform.Views.Controls;
using com.refractored;




namespace PrineZa.Droid.Views.Location
{
	public class LocationFragment : RBFragment<ExploreLocationViewModel>, ViewPager.IOnPageChangeListener
	{
		/// <summary>
		/// Holds the four list fragments in page order 0 to 3, which the switch in OnPageSelected
		/// relies on.
		/// </summary>
		SimplePageAdapter _adapter;
		GoogleMap GMap;

		/// <summary>
		/// Static, so one flag covers every instance; the back-press callback only collapses a
		/// panel while it is true.
		/// </summary>
		public static bool ViewIsVisible { get; set; }

		public LocationFragment () : base (Resource.Layout.location)
		{
			

		}

		public MainActivity MyMainActivity { get; set; }

		public override View OnCreateView (LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var view = base.OnCreateView (inflater, container, savedInstanceState);
	
			var mapView = view.FindViewById<MapView> (Resource.Id.mapview);
			// MapView needs its lifecycle forwarded by hand; calling OnCreate and OnResume here
			// lets GMap be read right away.
			mapView.OnCreate (savedInstanceState);
			mapView.OnResume ();
			GMap = mapView.Map;


			RestaurantsListFragment = new BaseListFragment (ExploreLocationViewTabs.Restaurants);
			StoresListFragment = new BaseListFragment (ExploreLocationViewTabs.Stores);
			SchoolsListFragment = new BaseListFragment (ExploreLocationViewTabs.Schools);
			HospitalsListFragment = new BaseListFragment (ExploreLocationViewTabs.Hospitals);


			// The chained assignment gives all four fragments the same handlers, each looking up
			// the tab strip from the captured view when called.
			RestaurantsListFragment.PanelExpanded = StoresListFragment.PanelExpanded = SchoolsListFragment.PanelExpanded = HospitalsListFragment.PanelExpanded = 
				() => {
					view.FindViewById<com.refractored.PagerSlidingTabStrip> (Resource.Id.tabs).Visibility = ViewStates.Gone;
				};

			RestaurantsListFragment.PanelCollapsed = StoresListFragment.PanelCollapsed = SchoolsListFragment.PanelCollapsed = HospitalsListFragment.PanelCollapsed = 
				() => {
					view.FindViewById<com.refractored.PagerSlidingTabStrip> (Resource.Id.tabs).Visibility = ViewStates.Visible;
				};


			_adapter = new SimplePageAdapter (ChildFragmentManager);
			_adapter.AddFragment ("Restaurants", RestaurantsListFragment);
			_adapter.AddFragment ("Stores", StoresListFragment);
			_adapter.AddFragment ("Schools", SchoolsListFragment);
			_adapter.AddFragment ("Hospitals", HospitalsListFragment);

			var viewPager = view.FindViewById<ViewPager> (Resource.Id.viewpager);
			viewPager.Adapter = _adapter;
			// Page 0 is shown first, so the current fragment starts as restaurants before
			// OnPageSelected ever fires.
			CurrentListFragment = RestaurantsListFragment;
			viewPager.AddOnPageChangeListener (this);
		
			view.FindViewById<PagerSlidingTabStrip> (Resource.Id.tabs).SetViewPager (viewPager);


			// Loading only when there are no items means a recreated view reuses items already
			// loaded.
			if (ViewModel.ExploreLocationItems == null || ViewModel.ExploreLocationItems.Count == 0) {
				ViewModel.UpdateExploreLocationViewTabIdCommand.Execute (ExploreLocationViewTabs.Restaurants);
			}

			if (this.Activity is MainActivity) {
				
				this.MyMainActivity = this.Activity as MainActivity;

				// Returning false consumes the back press, collapsing an expanded panel on the
				// current tab instead; otherwise it returns true.
				this.MyMainActivity.AllowBackPress = () => {

					if (ViewIsVisible && this.CurrentListFragment != null && this.CurrentListFragment.Panel != null && this.CurrentListFragment.Panel.IsExpanded == true) {
						this.CurrentListFragment.Panel.CollapsePane ();
						return false;
					}

					return true;
				};

			}


			// Paired with the unsubscription in OnDestroy.
			GMap.MarkerClick += GMap_MarkerClick;

			return view;
		}

		public override void OnResume ()
		{
			base.OnResume ();
			_view.FindViewById<MapView> (Resource.Id.mapview).OnResume ();
		}

		public override void OnPause ()
		{
			base.OnPause ();
			_view.FindViewById<MapView> (Resource.Id.mapview).OnPause ();
		}

		public override void OnDestroy ()
		{
			base.OnDestroy ();

			GMap.MarkerClick -= GMap_MarkerClick;
			_view.FindViewById<MapView> (Resource.Id.mapview).OnDestroy ();

		}

		/// <summary>
		/// Markers carry only the item name as title, so with duplicate names the first matching
		/// item is selected.
		/// </summary>
		void GMap_MarkerClick (object sender, GoogleMap.MarkerClickEventArgs e)
		{
			var name = e.Marker.Title;

			var selected = ViewModel.ExploreLocationItems.FirstOrDefault (x => x.Name.Equals (name));

			if (selected != null) {
				ViewModel.ExploreLocationItemDetailSelectedCommand.Execute (selected);
			}

		}


		/// <summary>
		/// Keyed by item Id; rebuilt on every item list change and used to find the marker for a
		/// selected item.
		/// </summary>
		Dictionary<string, Marker> CurrentMarkers { get; set; }

		public override void HandleViewModelChanged ( object sender, PropertyChangedEventArgs e )
		{
			if (e.PropertyName == "ExploreLocationItems") {

				try {
				
					if (GMap != null) {
						

						// The map and dictionary are rebuilt together so markers never outlive the
						// list they came from.
						CurrentMarkers = new Dictionary<string, Marker> ();

						GMap.Clear ();

						LatLngBounds.Builder builder = new LatLngBounds.Builder ();


						foreach (var item in ViewModel.ExploreLocationItems) {
						
							MarkerOptions markerOptions = new MarkerOptions ();

							// The coordinates of the place represented by this marker.
							var position = new LatLng (item.Location.Latitude, item.Location.Longitude);

							// Every position widens the bounds so the camera move below frames all
							// markers.
							builder.Include (position);

							markerOptions.SetPosition (position);
							markerOptions.SetTitle (item.Name);

							// add the marker to the map
							var marker = GMap.AddMarker (markerOptions);

							// With duplicate Ids each item still gets a marker drawn, but only the
							// first is kept for lookup.
							if (!CurrentMarkers.ContainsKey (item.Id)) {
								CurrentMarkers.Add (item.Id, marker);
							}
						}


						// The 40 is padding in pixels between the outermost markers and the map
						// edge.
						GMap.MoveCamera (CameraUpdateFactory.NewLatLngBounds (builder.Build (), 40));
						GMap.CameraPosition.Zoom = GMap.CameraPosition.Zoom + 20;

					}
				} catch (Exception) { 
					
				}
			}

			// Only reacts when a marker was drawn for the selected Id; other selections leave the
			// map unchanged.
			if (e.PropertyName == "ExploreLocationItemSelected" && CurrentMarkers != null && CurrentMarkers.ContainsKey (ViewModel.ExploreLocationItemSelected.Id)) {
			

				CurrentMarkers [ViewModel.ExploreLocationItemSelected.Id].ShowInfoWindow ();
				GMap.AnimateCamera (CameraUpdateFactory.NewLatLngZoom (CurrentMarkers [ViewModel.ExploreLocationItemSelected.Id].Position, 12));

			}

		}


		BaseListFragment CurrentListFragment;
		BaseListFragment RestaurantsListFragment;
		BaseListFragment StoresListFragment;
		BaseListFragment SchoolsListFragment;
		BaseListFragment HospitalsListFragment;

		#region ViewPager change Events
		public void OnPageScrollStateChanged (int state) { }

		public void OnPageScrolled (int position, float positionOffset, int positionOffsetPixels) { }

		public void OnPageSelected (int position)
		{
			// Position 3, and any position above it, falls through to Hospitals by the default
			// case.
			ExploreLocationViewTabs selected;

			switch (position) {
			case 0:
				selected = ExploreLocationViewTabs.Restaurants;
				CurrentListFragment = RestaurantsListFragment;
				break;
			case 1:
				selected = ExploreLocationViewTabs.Stores;
				CurrentListFragment = StoresListFragment;
				break;
			case 2:
				selected = ExploreLocationViewTabs.Schools;
				CurrentListFragment = SchoolsListFragment;
				break;
			default:
				selected = ExploreLocationViewTabs.Hospitals;
				CurrentListFragment = HospitalsListFragment;
				break;
			}

			// only update if value has changed
			if (selected != ViewModel.ExploreLocationViewTabIdSelected) {
				ViewModel.UpdateExploreLocationViewTabIdCommand.Execute (selected);
			}
		
		}
		#endregion
	}
}
