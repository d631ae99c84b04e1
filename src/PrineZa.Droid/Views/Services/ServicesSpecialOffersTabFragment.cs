/*
 * Special offers tab of ServicesViewModel. SetBinding asks the view model to load the offers, and
 * each later SpecialOffers change rebuilds the list and shows the empty-state text when there are
 * none. The category and supplier spinners are filled once, on the first non-null offers, from
 * SupplierCategoryNames and SupplierNames. Picking an entry in either spinner sends its text to
 * the matching filter command.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Services.Controls;

namespace PrineZa.Droid.Views.Services
{
    public class ServicesSpecialOffersTabFragment : RBFragment<ServicesViewModel>
    {
        public ServicesSpecialOffersTabFragment() : base(Resource.Layout.SpecialOffersFragment) { }

        ListView SpecialOfferListControl => _view.FindViewById<ListView>(Resource.Id.special_offers_list);

        Spinner CategoryFilterControl => _view.FindViewById<Spinner>(Resource.Id.special_offers_category_filter);

        Spinner SupplierFilterControl => _view.FindViewById<Spinner>(Resource.Id.special_offers_supplier_filter);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var v = base.OnCreateView(inflater, container, savedInstanceState);

            SpecialOfferListControl.ItemClick += (a, e) => ViewModel.SpecialOfferTappedCommand.Execute(ViewModel.SpecialOffers[e.Position]);
            // Android's Spinner also reports its initial selection once an adapter is set, so both
            // filter commands run once with the first entries.
            CategoryFilterControl.ItemSelected += (a, e) => ViewModel.SpecialOfferCategoryChangedCommand.Execute(CategoryFilterControl.SelectedItem.ToString());
            SupplierFilterControl.ItemSelected += (a, e) => ViewModel.SpecialOfferSupplierChanged.Execute(SupplierFilterControl.SelectedItem.ToString());

            return v;
        }

        public override void SetBinding(View v)
        {
            base.SetBinding(v);

            // Loading starts after base.SetBinding, and the result is handled in
            // HandleViewModelChanged.
            ViewModel.LoadSpecialOffersCommand.Execute(null);
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only non-null SpecialOffers changes matter; all other properties are ignored.
            if (e.PropertyName != ServicesViewModel.SpecialOffersPropertyName || ViewModel.SpecialOffers == null)
                return;

            // A null adapter marks the first load, so later offer changes, such as after
            // filtering, keep the spinners and their current selection instead of resetting them.
            if (CategoryFilterControl.Adapter == null)
            {
                CategoryFilterControl.Adapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, ViewModel.SupplierCategoryNames);
                SupplierFilterControl.Adapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, ViewModel.SupplierNames);
            }

            // Passing the supplier command makes each row's supplier name tappable.
            SpecialOfferListControl.Adapter = new SpecialOfferListAdapter(Activity, ViewModel.SpecialOffers, ViewModel.SpecialOfferSupplierTappedCommand);
            // The empty-state text shows only for zero offers and is hidden otherwise.
            _view.FindViewById<TextView>(Resource.Id.no_specialoffers).Visibility = ViewModel.SpecialOffers.Count == 0 ? ViewStates.Visible : ViewStates.Gone;
        }
    }
}
