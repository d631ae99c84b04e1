/*
 * Shows one supplier's profile. On creation it asks the view model to load the supplier. When the
 * view model reports that the supplier property changed to a non-null value, it fills the
 * availability, language and rating views and rebuilds a three-tab pager. The nested TabAdapter
 * builds each tab's view on demand from the activity's view model: an HTML web view for details, a
 * list of services and a list of deals, with taps forwarded to view-model commands. The adapter
 * reads ViewModel.Supplier when a page is built, so the pager only gets an adapter after the
 * supplier has been loaded.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Services.Controls;
using PagerAdapter = Android.Support.V4.View.PagerAdapter;
using ViewPager = Android.Support.V4.View.ViewPager;

namespace PrineZa.Droid.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SupplierDetailsActivity : RBLoadingNavigationActivity<SupplierDetailsViewModel>
    {
        public SupplierDetailsActivity() : base(Resource.Layout.SupplierDetails) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // The load starts here and its result arrives later through HandleViewModelChanged,
            // which is why OnCreate fills no supplier views.
            ViewModel.LoadSupplierDetailCommand.Execute(null);
        }

        protected override void HandleViewModelChanged(string propertyName)
        {
            var supplier = ViewModel.Supplier;
            // Any other property change, or a supplier that is still null, leaves the views as
            // they are, because the tab pages below read the supplier's fields.
            if (propertyName != SupplierDetailsViewModel.SupplierPropertyName || supplier == null)
                return;

            FindViewById<TextView>(Resource.Id.supplier_details_available).Text = $"Available in {supplier.AvailableIn}";
            FindViewById<TextView>(Resource.Id.supplier_details_language).Text = $"Language: {supplier.Language}";
            // A missing average rating is set as zero stars, but the bar is then hidden and the
            // no-ratings text is shown instead, so exactly one of the two is visible.
            FindViewById<RatingBar>(Resource.Id.supplier_details_supplier_rating).Rating = (float)(supplier.SupplierAverageRating ?? 0);
            FindViewById<RatingBar>(Resource.Id.supplier_details_supplier_rating).Visibility = supplier.SupplierAverageRating.HasValue ? ViewStates.Visible : ViewStates.Gone;
            FindViewById<TextView>(Resource.Id.supplier_details_no_ratings).Visibility = supplier.SupplierAverageRating.HasValue ? ViewStates.Gone : ViewStates.Visible;

            var pager = FindViewById<ViewPager>(Resource.Id.supplier_details_pager);
            // The current page is read before the adapter is replaced so that a reload keeps the
            // user on the same tab; passing false to SetCurrentItem jumps there without animating.
            var page = pager.CurrentItem;
            pager.Adapter = new TabAdapter(this);
            pager.SetCurrentItem(page, false);
            // The tab strip is rebound after the new adapter is set, so its titles come from that
            // adapter.
            FindViewById<com.refractored.PagerSlidingTabStrip>(Resource.Id.supplier_details_tabs).SetViewPager(pager);
        }

        /// <summary>
        /// Pages are added to the container in InstantiateItem and removed in DestroyItem, and the
        /// page view itself is the key object, which is why IsViewFromObject compares by reference.
        /// </summary>
        class TabAdapter : PagerAdapter
        {
            static readonly string[] Titles = { "Details", "Services", "Special Offers" };
            readonly SupplierDetailsActivity _activity;

            public TabAdapter(SupplierDetailsActivity activity)
            {
                _activity = activity;
            }

            public override int Count => Titles.Length;

            public override Java.Lang.ICharSequence GetPageTitleFormatted(int position) => new Java.Lang.String(Titles[position]);

            public override bool IsViewFromObject(View view, Java.Lang.Object @object) => view == @object;

            public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => container.RemoveView((View)@object);

            public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
            {
                var vm = _activity.ViewModel;
                var supplier = vm.Supplier;
                View view;
                // Position 0 is details and 1 is services; any other position falls to special
                // offers, and Count keeps positions within 0 to 2.
                switch (position)
                {
                    case 0:
                        view = _activity.LayoutInflater.Inflate(Resource.Layout.DetailsDetailsTab, container, false);
                        ((WebView)view).LoadDataWithBaseURL(null, supplier.ProfilePageHtml, "text/html", "UTF-8", null);
                        break;
                    case 1:
                        var services = (ListView)_activity.LayoutInflater.Inflate(Resource.Layout.DetailsServicesTab, container, false);
                        services.Adapter = new ServiceListAdapter(_activity, supplier.SupplierServices, vm.WishlistItemTappedCommand, vm.AddToServicesTappedHanlder);
                        // The clicked row position indexes the supplier's services list, the same
                        // list and order that the ServiceListAdapter was given.
                        services.ItemClick += (a, e) => vm.SupplierServiceSelectedCommand.Execute(supplier.SupplierServices[e.Position]);
                        view = services;
                        break;
                    default:
                        var deals = (ListView)_activity.LayoutInflater.Inflate(Resource.Layout.DetailsSpecialOffersTab, container, false);
                        deals.Adapter = new SpecialOfferListAdapter(_activity, supplier.Deals);
                        deals.ItemClick += (a, e) => vm.SpecialOfferTappedCommand.Execute(supplier.Deals[e.Position]);
                        view = deals;
                        break;
                }
                container.AddView(view);
                return view;
            }
        }
    }
}
