/*
 * Supplies list rows for a list of services. Rows are inflated only when Android has no recycled
 * view to offer. Every bind sets the text, colour and visibility of each child view explicitly,
 * because a recycled row still carries whatever state the previous service left on it. Visibility
 * of the contact label and rating bar depends on the supplier name and the rating, and the price
 * fields or a no-financial-detail label depend on whether a budget exists.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.Res;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Core.Models;

namespace PrineZa.Droid.Views.ValdaZaner.Controls
{
    class ServiceListAdapter : BaseAdapter<MyService>
    {
        /// <summary>
        /// Kept as a sequence; the indexer and GetView copy it into a new list on each access, so a
        /// lookup costs time proportional to the number of services.
        /// </summary>
        IEnumerable<MyService> _services;
        Activity _context;

        public ServiceListAdapter(Activity context, IList<MyService> services)
        {
            _services = services;
            _context = context;
        }

        public override MyService this[int position]
        //  Required by BaseAdapter
        {
            // Throws ArgumentOutOfRangeException for a position outside 0 to Count minus 1.
            get { return _services.ToList()[position]; }
        }

        public override int Count
        //  Required by BaseAdapter
        {
            get { return _services.Count(); }
        }

        /// <summary>
        /// The id is just the position, so ids change when services are inserted or removed.
        /// </summary>
        public override long GetItemId(int position)
        //  Required by BaseAdapter… returns the selected item’s position
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        //  Required by BaseAdapter… returns the row view
        {
            View view = convertView;

            if (view == null) // no view to re-use, create new
            {
                // The click handler is attached only here, once per inflated row. It is not
                // reattached when the row is recycled.
                view = _context.LayoutInflater.Inflate(Resource.Layout.MyServiceListRowCell, null);
                view.FindViewById<TextView>(Resource.Id.ContactTextView).Click += (sender, e) => 
                {
                    // The position comes from the tag set on each bind, so a recycled row resolves
                    // to the service it currently shows, not the one it was inflated for.
                    MyService service = this[(int)view.FindViewById<TextView>(Resource.Id.ContactTextView).GetTag(Resource.Id.ContactTextView)];
                };
            }

            MyService myService = _services.ToList()[position];
            view.FindViewById<TextView>(Resource.Id.NameTextView).Text = myService.SupplierNameValue;
            // A missing supplier name hides the contact label but keeps its space (Invisible) and
            // greys the name. Otherwise the label is shown and the name is orange.
            if(string.IsNullOrEmpty(myService.SupplierName))
            {
                view.FindViewById<TextView>(Resource.Id.ContactTextView).Visibility = ViewStates.Invisible;
                view.FindViewById<TextView>(Resource.Id.NameTextView).SetTextColor(_context.Resources.GetColor(Resource.Color.grey));
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.ContactTextView).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.NameTextView).SetTextColor(_context.Resources.GetColor(Resource.Color.mx_orange));
            }
            // Refreshed on every bind so the contact click handler above always reads this row's
            // current position.
            view.FindViewById<TextView>(Resource.Id.ContactTextView).SetTag(Resource.Id.ContactTextView, position);
            view.FindViewById<TextView>(Resource.Id.PhoneTextView).Text = myService.SupplierServiceName;
            // Every branch sets both the contact label and the rating bar, so no visibility is
            // left over from a recycled row. For example, a row last bound to a service rated 4
            // and reused for an unrated service with a supplier name ends with the rating bar Gone
            // and the contact label Visible.
            if (myService.IsRated)
            {
                if (myService.Rating != null)
                {
                    // Gone, unlike Invisible, frees the contact label's space for the rating bar.
                    view.FindViewById<TextView>(Resource.Id.ContactTextView).Visibility = ViewStates.Gone;
                    view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Visible;
                    // Safe to cast here because Rating has just been checked for null.
                    view.FindViewById<RatingBar>(Resource.Id.ratingBar).Rating = (float)myService.Rating;
                }
                else
                {
                    view.FindViewById<TextView>(Resource.Id.ContactTextView).Visibility = string.IsNullOrEmpty(myService.SupplierName) ? ViewStates.Invisible : ViewStates.Visible;
                    view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Gone;
                }
            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.ContactTextView).Visibility = string.IsNullOrEmpty(myService.SupplierName) ? ViewStates.Invisible : ViewStates.Visible;
                view.FindViewById<RatingBar>(Resource.Id.ratingBar).Visibility = ViewStates.Gone;
            }
            // With a budget, the planned and actual values and their headers are shown and the
            // no-financial-detail label is removed. Without one, it is the reverse. Both sets are
            // written either way, for recycled rows.
            if (myService.Budget != null)
            {
                view.FindViewById<TextView>(Resource.Id.PlannedPriceTextViewValue).Text = myService.Budget.PlannedPriceValueDisplay;
                view.FindViewById<TextView>(Resource.Id.ActualPriceTextViewValue).Text = myService.Budget.ActualPriceValueDisplay;
                view.FindViewById<TextView>(Resource.Id.PlannedPriceTextViewValue).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.PlannedPriceTextViewValueHeader).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.ActualPriceTextViewValue).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.ActualPriceTextViewValueHeader).Visibility = ViewStates.Visible;
                view.FindViewById<TextView>(Resource.Id.NoFinancialDetailTextViewLabel).Visibility = ViewStates.Gone;

            }
            else
            {
                view.FindViewById<TextView>(Resource.Id.PlannedPriceTextViewValue).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.PlannedPriceTextViewValueHeader).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.ActualPriceTextViewValue).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.ActualPriceTextViewValueHeader).Visibility = ViewStates.Gone;
                view.FindViewById<TextView>(Resource.Id.NoFinancialDetailTextViewLabel).Visibility = ViewStates.Visible;
            }
            return view;
        }
    }
}
