/*
 * Shows one special offer from SpecialOfferViewModel.SpecialOffer: its name, category, expiry
 * date, description and supplier. The supplier name runs SupplierTappedCommand on tap, but only
 * when SupplierInListViewTappable is true at creation.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Services
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SpecialOfferDetailsActivity : RBLoadingNavigationActivity<SpecialOfferViewModel>
    {
        public SpecialOfferDetailsActivity() : base(Resource.Layout.SpecialOfferDetails) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var offer = ViewModel.SpecialOffer;
            FindViewById<TextView>(Resource.Id.special_offer_details_name).Text = offer.Name;
            FindViewById<TextView>(Resource.Id.special_offer_details_category).Text = offer.SupplierServiceName;
            // Uses the same day, short month and year format as the offer list rows.
            FindViewById<TextView>(Resource.Id.special_offer_details_expires).Text = $"Expires {offer.EndDate:dd MMM yyyy}";
            FindViewById<TextView>(Resource.Id.special_offer_details_details).Text = offer.Description;

            var supplier = FindViewById<TextView>(Resource.Id.special_offer_details_supplier);
            supplier.Text = offer.SupplierName;
            // Read once in OnCreate; later changes to the flag neither add nor remove the handler.
            if (ViewModel.SupplierInListViewTappable)
                supplier.Click += (a, b) => ViewModel.SupplierTappedCommand.Execute(null);
        }
    }
}
