/*
 * Binds a caller-supplied list of notifications to Android list rows, showing each one's title,
 * summary and relative creation time. Row views are recycled, so the read button's click handler
 * is attached only when a row is first inflated. Every bind then stores the row's current position
 * in the button's tag. On a click, the handler reads that tag back and passes the matching
 * notification to the notifications view model's mark-as-read command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using System.Globalization;
using SymeFen;

namespace PrineZa.Droid.Views.Navigation.Controls
{
    class NotificationListAdapter : BaseAdapter<Notification>
    {
        Activity _context;
        /// <summary>
        /// Kept by reference rather than copied, so the adapter always reads the caller's current
        /// list.
        /// </summary>
        IList<Notification> _notifications;

        public NotificationListAdapter (Activity context, IList<Notification> notifications)
            : base()
        {
            _notifications = notifications;
            _context = context;
        }

        public override Notification this [int position]
        {
            get { return _notifications[position]; }
        }

        public override int Count
        {
            get { return _notifications.Count (); }
        }

        public override long GetItemId (int position)
        {
            // The position doubles as the item id, so ids follow the list order rather than
            // identifying a notification.
            return position;
        }

        public override View GetView (int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            // A recycled row already has its click handler; attaching another here would run the
            // command once per handler on each click.
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.simplenotificationitem, null);
                // The handler reads the tag instead of capturing position, because the same view
                // is later rebound to other positions.
                view.FindViewById<Button>(Resource.Id.notificationRead).Click += (sender, e) =>
                    SymeFen.App.Locator.GetViewModel<PrineZa.Core.ViewModels.NotificationsViewModel>().SetNotificationToReadClickedCommand.Execute(this[(int)((Button)sender).GetTag(Resource.Id.notificationRead)]);
            }

            var item = this[position];

            view.FindViewById<TextView>(Resource.Id.notificationTitle).Text = item.Title;
            view.FindViewById<TextView>(Resource.Id.notificationContent).Text = item.Summary;
            var timeStr = "";
            // If relative-time formatting throws NotSupportedException, the row falls back to
            // fixed text instead of failing the bind.
            try
            {
                timeStr = item.CreateDate.UtcDateTime.TimeAgo(DateTime.UtcNow, CultureInfo.CurrentUICulture);
            }
            catch (NotSupportedException)
            {
                timeStr = "Just Now";
            }
            view.FindViewById<TextView>(Resource.Id.notificationTime).Text = timeStr;
            // Refreshed on every bind so the click handler resolves the notification now shown in
            // this recycled row.
            view.FindViewById<Button>(Resource.Id.notificationRead).SetTag(Resource.Id.notificationRead, position);
            return view;
        }
    }
}
