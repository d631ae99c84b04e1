/*
 * Binds a caller-supplied list of wish-list items to rows built from a service-list layout,
 * showing each item's supplier service name and description. The coupon and image elements of that
 * layout are hidden on every bind. Row views are recycled, so each inflated row gets one add
 * button handler, which captures the wishlist view model. Every bind stores the row's current
 * position in the button tag. On a click, the handler reads the tag and passes that item to the
 * view model's add-to-services command.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Droid.Views.ValdaZaner;
using PrineZa.Core;
using PrineZa.Core.ViewModels;

namespace PrineZa.Droid.Views.Navigation.Controls
{
    class WishListAdapter : BaseAdapter<WishListItem>
    {
        Activity _context;
        IList<WishListItem> _wishListItems;

        public WishListAdapter(Activity context, IList<WishListItem> wishListItems)
            : base()
        {
            // Stored by reference; Count and the indexer read this list live on every call.
            _wishListItems = wishListItems;
            _context = context;
        }

        public override WishListItem this[int position]
        {
            get { return _wishListItems[position]; }
        }

        public override int Count
        {
            get { return _wishListItems.Count(); }
        }

        public override long GetItemId(int position)
        {
            // Ids are positions, so they change whenever items are inserted or removed.
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.simpleservicelist, null);

                // Looked up once per newly inflated row and captured by that row's handler for all
                // later rebinds.
                var vm = SymeFen.App.Locator.GetViewModel<WishlistViewModel>();
                view.FindViewById<Button>(Resource.Id.addToValdaZaBtn).Click += (sender, e) =>
                    {
                        // The tag, not a captured position, identifies the item, since this view
                        // is rebound to other positions as the list scrolls.
                        var pos = (int)((Button)sender).GetTag(Resource.Id.addToValdaZaBtn);
                        vm.AddToServicesTappedHanlder.Execute(this[pos]);
                    };
            }

            WishListItem item = this[position];

            view.FindViewById<TextView>(Resource.Id.supplierServiceNameTxt).Text = item.SupplierServiceName;
            view.FindViewById<TextView>(Resource.Id.supplierServiceDescTxt).Text = item.SupplierServiceDescription;
            // These coupon and image elements are hidden on every bind, whether the view is new or
            // recycled.
            view.FindViewById<TextView>(Resource.Id.appliedCouponTxt).Visibility = ViewStates.Gone;
            view.FindViewById<TextView>(Resource.Id.suppliercouponTxt).Visibility = ViewStates.Gone;
            view.FindViewById<ImageView>(Resource.Id.btnResourceImg).Visibility = ViewStates.Gone;
            // Must be set on each bind; otherwise a recycled row would add the item it showed
            // before.
            view.FindViewById<Button>(Resource.Id.addToValdaZaBtn).SetTag(Resource.Id.addToValdaZaBtn, position);
            view.FindViewById<ImageView>(Resource.Id.btnResource).Visibility = ViewStates.Gone;
            return view;
        }
    }
}
