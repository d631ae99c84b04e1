/*
 * Binds SupplierService items to rows that hold a name, a description, a wishlist checkbox and an
 * add button. Click handlers are attached once, when a row is first inflated. Each bind stores the
 * row's current position as a tag on both controls, and the handlers read that tag back on click,
 * so recycled rows act on the item they now show. Commands not passed in default to those of the
 * ServicesViewModel from the locator.
 */
using System.Collections.Generic;
using Android.App;
using Android.Views;
using Android.Widget;
using GalaSoft.MvvmLight.Command;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;

namespace PrineZa.Droid.Views.Services.Controls
{
    public class ServiceListAdapter : BaseAdapter<SupplierService>
    {
        readonly Activity _context;
        readonly List<SupplierService> _services;
        readonly RelayCommand<SupplierService> _wishlistTapped;
        readonly RelayCommand<SupplierService> _addTapped;

        public ServiceListAdapter(Activity context, List<SupplierService> services, RelayCommand<SupplierService> wishlistTapped = null, RelayCommand<SupplierService> addTapped = null)
        {
            _context = context;
            _services = services;
            // Fetched even when both commands are supplied, since it is needed only for the ??
            // fallbacks.
            var vm = SymeFen.App.Locator.GetViewModel<ServicesViewModel>();
            _wishlistTapped = wishlistTapped ?? vm.WishlistItemTappedCommand;
            _addTapped = addTapped ?? vm.AddToServicesTappedHanlder;
        }

        public override SupplierService this[int position] => _services[position];

        public override int Count => _services.Count;

        public override long GetItemId(int position) => position;

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            if (view == null)
            {
                view = _context.LayoutInflater.Inflate(Resource.Layout.simpleservicelist, null);
                // Handlers go only on newly inflated rows because recycled rows already carry
                // theirs; attaching them on every bind would run a command several times per tap.
                view.FindViewById<CheckBox>(Resource.Id.supplierServiceWishListChk).Click += (sender, e) =>
                    _wishlistTapped.Execute(this[(int)((View)sender).GetTag(Resource.Id.supplierServiceWishListChk)]);
                view.FindViewById<Button>(Resource.Id.addToValdaZaBtn).Click += (sender, e) =>
                    _addTapped.Execute(this[(int)((View)sender).GetTag(Resource.Id.addToValdaZaBtn)]);
            }

            var item = this[position];
            view.FindViewById<TextView>(Resource.Id.supplierServiceNameTxt).Text = item.Name;
            view.FindViewById<TextView>(Resource.Id.supplierServiceDescTxt).Text = item.Description;

            var wishlist = view.FindViewById<CheckBox>(Resource.Id.supplierServiceWishListChk);
            // A service already in My Services hides the wishlist box and disables the add button,
            // whose text changes to "In My Services".
            wishlist.Visibility = item.IsInMyServices ? ViewStates.Gone : ViewStates.Visible;
            wishlist.Checked = item.IsInWishList;
            // Re-tagged on every bind: a row built for position 0 and later reused for position 7
            // then sends item 7.
            wishlist.SetTag(Resource.Id.supplierServiceWishListChk, position);

            var add = view.FindViewById<Button>(Resource.Id.addToValdaZaBtn);
            add.Enabled = !item.IsInMyServices;
            add.Text = item.IsInMyServices ? "In My Services" : "Add to My Services";
            add.SetTag(Resource.Id.addToValdaZaBtn, position);
            return view;
        }
    }
}
