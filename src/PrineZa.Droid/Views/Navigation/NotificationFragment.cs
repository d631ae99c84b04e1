/*
 * Shows the notification list in a pull-to-refresh layout, with a second pull-to-refresh layout
 * for the empty state. OnViewCreated wires item taps and both refresh gestures to view model
 * commands, and LoadNotifications lets outside code ask the view model to load. New items reach
 * the screen only through a "NotificationItems" property change. That change is handled on the UI
 * thread by choosing which layout is visible, installing a fresh adapter and stopping any refresh
 * spinner. The view properties look the controls up in _view on every read.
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
    class NotificationFragment : RBFragment<NotificationsViewModel>
	{
        public NotificationFragment ()
            : base(Resource.Layout.fragment_notifications)
        {}

        public ListView NotificationListControl
        {
            get
            {
                return _view.FindViewById<ListView>(Resource.Id.NotificationList);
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

		public override void SetBinding (View v)
		{
			base.SetBinding (v);
		}
		
		public override void OnViewCreated (View view, Bundle savedInstanceState)
		{
            base.OnViewCreated(view, savedInstanceState);

            NotificationListControl.ItemClick += (sender, e) => 
            {
                // The adapter read here is the one HandleViewModelChanged installed last, so the
                // tapped position indexes into the current NotificationItems.
                var item = ((Controls.NotificationListAdapter)NotificationListControl.Adapter)[e.Position];
                ViewModel.NotificationItemTappedCommand.Execute (item);
            };

            SwipeRefreshLayout.SetColorSchemeColors(ContextCompat.GetColor(Activity, Resource.Color.AccentMaterial));
            SwipeRefreshLayout.Refresh += SwipeRefreshLayout_Refresh;

            // The empty-state layout shares the same handler, so pulling down on an empty screen
            // still triggers a refresh.
            SwipeRefreshLayoutEmpty.Refresh += SwipeRefreshLayout_Refresh;
        }

        public void LoadNotifications()
        {
            ViewModel.LoadNotificationItemsCommand.Execute(null);
        }

        void SwipeRefreshLayout_Refresh(object sender, EventArgs e)
        {
            ViewModel.RefreshNotificationItemsCommand.Execute(null);
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
		{
            switch (e.PropertyName)
            {
                case "NotificationItems":
                    // RunOnUiThread runs the view updates on the UI thread, whichever thread
                    // raised the property change.
                    Activity.RunOnUiThread(() =>
					{
                        HandleEmptyListView();

                        NotificationListControl.Adapter = new Controls.NotificationListAdapter(Activity, ViewModel.NotificationItems);
						// Both spinners are cleared, because either layout may have started the
						// refresh before the new items changed which one is visible.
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

        void HandleEmptyListView()
        {
            // A null list and an empty list both count as empty. With 0 items the list layout is
            // Gone and the empty layout Visible, and with 3 items it is the reverse, so exactly
            // one of the two is shown.
            var show = ViewModel.NotificationItems != null && ViewModel.NotificationItems.Count > 0;
            
            SwipeRefreshLayout.Visibility = show ? ViewStates.Visible : ViewStates.Gone;
            SwipeRefreshLayoutEmpty.Visibility = !show ? ViewStates.Visible : ViewStates.Gone;
        }

        void ChangeEmptyViewVisibility (bool show)
        {
        }

		public override void OnDestroy()
		{
			base.OnDestroy();

            SwipeRefreshLayout.Refresh -= SwipeRefreshLayout_Refresh;
            SwipeRefreshLayoutEmpty.Refresh -= SwipeRefreshLayout_Refresh;
        }
    }
}
