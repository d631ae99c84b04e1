/*
 * Binds Deal items to rows that show the name, supplier, category, expiry and description.
 * Supplier taps are optional. With a supplierTapped command, each inflated row gets one handler on
 * the supplier text that resolves the deal from the row's position tag. Without one, the supplier
 * text has no handler.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Command;
using PrineZa.Core.Models;

namespace PrineZa.Droid.Views.Services.Controls
{
    public class SpecialOfferListAdapter : BaseAdapter<Deal>
    {
        readonly Activity _context;
        readonly List<Deal> _offers;
        readonly RelayCommand<Deal> _supplierTapped;

        public SpecialOfferListAdapter(Activity context, List<Deal> offers, RelayCommand<Deal> supplierTapped = null)
        {
            _context = context;
            _offers = offers;
            _supplierTapped = supplierTapped;
        }

        public override Deal this[int position] => _offers[position];

        public override int Count => _offers.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.SpecialOffersListItem, null);
                // Attached only at inflation, since recycled rows keep their handler and adding
                // another would run the command twice.
                if (_supplierTapped != null)
                    view.FindViewById<TextView>(Resource.Id.special_offer_list_supplier).Click += (sender, e) =>
                        _supplierTapped.Execute(this[(int)((View)sender).GetTag(Resource.Id.special_offer_list_supplier)]);
            }

            var item = this[position];
            view.FindViewById<TextView>(Resource.Id.special_offer_list_name).Text = item.Name;
            view.FindViewById<TextView>(Resource.Id.special_offer_list_supplier).Text = item.SupplierName;
            // Refreshed on every bind so a recycled row's handler resolves the deal the row shows
            // now.
            view.FindViewById<TextView>(Resource.Id.special_offer_list_supplier).SetTag(Resource.Id.special_offer_list_supplier, position);
            view.FindViewById<TextView>(Resource.Id.special_offer_list_category).Text = item.SupplierServiceName;
            // Two-digit day, abbreviated month name and four-digit year, formatted in the current
            // culture.
            view.FindViewById<TextView>(Resource.Id.special_offer_list_expires).Text = $"Expires {item.EndDate:dd MMM yyyy}";
            view.FindViewById<TextView>(Resource.Id.special_offer_list_description).Text = item.Description;
            return view;
        }
    }
}
