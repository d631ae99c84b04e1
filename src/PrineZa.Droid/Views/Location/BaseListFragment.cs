/*
 * Shows one tab's places from ExploreLocationViewModel in a list inside a SlidingUpPanelLayout,
 * with a details block for the selected place. OnCreateView wires up the panel and the list, then
 * fills the list. After that, HandleViewModelChanged rebuilds the list or the details only while
 * this fragment's Tab is the selected tab. Panel expand and collapse events are passed on to the
 * PanelExpanded and PanelCollapsed actions that the owner sets.
 */
using System;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Controls.SlidingUpPanel;

namespace PrineZa.Droid.Views.Location
{
    /// <summary>
    /// The places of one category in a sliding panel under the map, with the details of the place selected
    /// </summary>
    public class BaseListFragment : RBFragment<ExploreLocationViewModel>
    {
        /// <summary>
        /// Tab fixes which category this instance answers to; several instances can share one view
        /// model.
        /// </summary>
        public BaseListFragment(ExploreLocationViewTabs tab) : base(Resource.Layout.ExploreLocationListFragment)
        {
            Tab = tab;
        }

        public ExploreLocationViewTabs Tab { get; }

        public Action PanelExpanded { get; set; }

        public Action PanelCollapsed { get; set; }

        public SlidingUpPanelLayout Panel { get; private set; }

        /// <summary>
        /// Looked up in _view on each access rather than cached.
        /// </summary>
        ListView ListControl => _view.FindViewById<ListView>(Resource.Id.explore_location_list);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            Panel = view.FindViewById<SlidingUpPanelLayout>(Resource.Id.explore_location_panel);
            Panel.DragView = view.FindViewById<LinearLayout>(Resource.Id.explore_location_drag_view);
            // The lambdas read the actions when the event fires, so actions assigned after the
            // view is created still run, and null ones are skipped.
            Panel.PanelExpanded += (s, e) => PanelExpanded?.Invoke();
            Panel.PanelCollapsed += (s, e) => PanelCollapsed?.Invoke();

            // The tapped position indexes ExploreLocationItems directly, which lines up with the
            // rows because ShowItems builds the adapter from that same collection.
            ListControl.ItemClick += (s, e) => ViewModel.ExploreLocationItemDetailSelectedCommand.Execute(ViewModel.ExploreLocationItems[e.Position]);

            ShowItems();
            return view;
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Ignores changes before the view exists and while another tab is selected, so
            // fragments for other categories don't overwrite their lists with this tab's data.
            if (_view == null || ViewModel.ExploreLocationViewTabIdSelected != Tab)
                return;

            if (e.PropertyName == "ExploreLocationItems")
                ShowItems();
            else if (e.PropertyName == "ExploreLocationItemSelected")
                ShowDetails(ViewModel.ExploreLocationItemSelected);
        }

        void ShowItems()
        {
            // Null covers both cases, another tab selected or no items loaded yet, and either way
            // the list keeps what it showed.
            var items = ViewModel.ExploreLocationViewTabIdSelected == Tab ? ViewModel.ExploreLocationItems : null;
            if (items == null)
                return;

            ListControl.Adapter = new ArrayAdapter<ExploreLocationItem>(Activity, Resource.Layout.SImpleTextRow, items);
            // Tab is formatted by its enum name, so 3 items give "3 <name> nearby".
            _view.FindViewById<TextView>(Resource.Id.explore_location_count).Text = string.Format("{0} {1} nearby", items.Count, Tab);
            // Rebuilding the list hides the details of any earlier selection.
            _view.FindViewById<View>(Resource.Id.explore_location_details).Visibility = ViewStates.Gone;
        }

        void ShowDetails(ExploreLocationItem item)
        {
            _view.FindViewById<TextView>(Resource.Id.explore_location_details_name).Text = item.Name;
            _view.FindViewById<TextView>(Resource.Id.explore_location_details_address).Text = item.Address;
            _view.FindViewById<TextView>(Resource.Id.explore_location_details_phone).Text = item.Phone;
            // The open or closed line comes first, and TrimEnd drops the trailing newline when
            // HoursText is empty or null, e.g. OpenNow true with no hours gives just "Open now".
            _view.FindViewById<TextView>(Resource.Id.explore_location_details_hours).Text = ((item.OpenNow ? "Open now\n" : "Closed now\n") + item.HoursText).TrimEnd();
            _view.FindViewById<TextView>(Resource.Id.explore_location_details_rating).Text = "Rating: " + item.Rating;
            _view.FindViewById<TextView>(Resource.Id.explore_location_details_website).Text = item.Website;
            _view.FindViewById<View>(Resource.Id.explore_location_details).Visibility = ViewStates.Visible;
        }
    }
}
