/*
 * Shows wishlist items in a pull-to-refresh list, with a second pull-to-refresh layout used when
 * there are none. OnCreateView starts a load at once and wires both refresh gestures, item taps
 * and the subtitle text, and Reload lets other code start the load again. New items arrive only as
 * a "WishlistItems" property change. That change is handled on the UI thread by switching the
 * visible layout, installing a new WishListAdapter and stopping any refresh spinner.
 */
using System;
using System.ComponentModel;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Widget;
using Android.OS;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Navigation
{
    class WishlistFragment : RBFragment<WishlistViewModel>
	{
        public WishlistFragment ()
            : base(Resource.Layout.fragment_wishlist)
        { }

        public ListView WishListListControl
        {
            get
            {
                return _view.FindViewById<ListView>(Resource.Id.WishListList);
            }
        }

        public SwipeRefreshLayout SwipeRefreshLayout
        {
            get
            {
                return _view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefresher);
            }
        }

        public SwipeRefreshLayout SwipeRefreshLayoutEmpty
        {
            get
            {
                return _view.FindViewById<SwipeRefreshLayout>(Resource.Id.swipeRefresherEmpty);
            }
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // The control lookups below all go through _view, so they come after the base call.
            var view = base.OnCreateView(inflater, container, savedInstanceState);

                // The load starts before any handler is wired, and its result is shown through
                // HandleViewModelChanged, not through anything returned here.
                ViewModel.LoadWishListItemsCommand.Execute(null);

                SwipeRefreshLayout.SetColorSchemeColors(ContextCompat.GetColor(Activity, Resource.Color.AccentMaterial));
                SwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

                // The empty-state layout shares the refresh handler, so a pull on the empty screen
                // refreshes too.
                SwipeRefreshLayoutEmpty.Refresh += SwipeRefreshLayout_Refresh;
                // The tapped position indexes into the adapter most recently installed by
                // HandleViewModelChanged, which wraps the current WishlistItems.
                WishListListControl.ItemClick += (sender, e) => ViewModel.WishlistItemTappedCommand.Execute(((Controls.WishListAdapter)WishListListControl.Adapter)[e.Position]);

                _view.FindViewById<TextView>(Resource.Id.hubWishListText).Text = ViewModel.GetResourceString("lblSubText");

                return view;
            }

		public override void OnDestroy()
		{
			base.OnDestroy();

            SwipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            SwipeRefreshLayoutEmpty.Refresh -= SwipeRefreshLayout_Refresh;
        }

        internal void Reload()
        {
            ViewModel.LoadWishListItemsCommand.Execute(null);
        }

        void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            // Pull-to-refresh runs the refresh command, while OnCreateView and Reload run the load
            // command.
            ViewModel.RefreshWishListItemsCommand.Execute(null);
        }

        void HandleEmptyListView()
        {
            // Null and zero items both count as empty. For example, 2 items show the list and hide
            // the empty layout, and 0 items do the opposite.
            var show = ViewModel.WishlistItems != null && ViewModel.WishlistItems.Count > 0;
            
            SwipeRefreshLayout.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            SwipeRefreshLayoutEmpty.Visibility = !show ? ViewStates.Visible : ViewStates.Gone;
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
		{
            switch (e.PropertyName)
            {
                case "WishlistItems":
                    // RunOnUiThread keeps the control updates on the UI thread, whichever thread
                    // raised the change.
                    Activity.RunOnUiThread(() =>
                    {
                        HandleEmptyListView();
                        WishListListControl.Adapter = new Controls.WishListAdapter(Activity, ViewModel.WishlistItems);
                        // Either layout may have started the refresh, so both spinners are cleared
                        // once the new items are bound.
                        if (SwipeRefreshLayout.Refreshing)
                        {
                            SwipeRefreshLayout.Refreshing = false;
                        }
                        if (SwipeRefreshLayoutEmpty.Refreshing)
                        {
                            SwipeRefreshLayoutEmpty.Refreshing = false;
                        }
                    });
                    break;
            }
        }
    }
}
