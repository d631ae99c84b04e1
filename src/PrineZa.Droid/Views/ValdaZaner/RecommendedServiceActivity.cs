/*
 * Lists recommended services grouped by category. On creation it asks the view model to load them.
 * When the view model reports that the recommended services changed, the category dictionary is
 * flattened into one row list, with each category header followed by its services, and a new
 * adapter is built. Each service row shows its wish-list state and, unless the service is already
 * among the user's services, offers wish-list and add actions that forward to view-model commands.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class RecommendedServiceActivity : RBLoadingNavigationActivity<RecommendedServicesViewModel>
    {
        public RecommendedServiceActivity() : base(Resource.Layout.ValdaZanerMyServicesRecommendedLayout) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            ViewModel.LoadRecommendedServicesCommand.Execute(null);
        }

        protected override void HandleViewModelChanged(string propertyName)
        {
            if (propertyName == RecommendedServicesViewModel.RecommendedServicesPropertyName)
            {
                // For example, category A with 2 services and category B with 1 become the rows A,
                // s1, s2, B, s3; the order of the dictionary's entries sets the order of the
                // groups.
                var rows = ViewModel.RecommnededServicesAsDictionary.SelectMany(c => new object[] { c.Key }.Concat(c.Value)).ToList();
                FindViewById<ListView>(Resource.Id.recommended_service_list).Adapter = new RecommendedServiceListAdapter(this, rows);
            }
        }

        // Each category as a header, followed by its services
        class RecommendedServiceListAdapter : BaseAdapter<object>
        {
            readonly RecommendedServiceActivity _context;
            readonly List<object> _rows;

            public RecommendedServiceListAdapter(RecommendedServiceActivity context, List<object> rows)
            {
                _context = context;
                _rows = rows;
            }

            public override object this[int position] => _rows[position];

            public override int Count => _rows.Count;

            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // Rows are told apart by type: a category produces a header, and anything else is
                // cast to SupplierService.
                var category = _rows[position] as SupplierServiceCategory;
                if (category != null)
                {
                    var header = _context.LayoutInflater.Inflate(Resource.Layout.ValdaZanerMyServicesRecommendedListHeader, null);
                    header.FindViewById<TextView>(Resource.Id.recommended_list_header_text).Text = category.Name;
                    return header;
                }

                var service = (SupplierService)_rows[position];
                // Every service row is inflated fresh, so the click handlers attached below belong
                // to a new view each time.
                var view = _context.LayoutInflater.Inflate(Resource.Layout.ValdaZanerMyServicesRecommendedListItem, null);
                view.FindViewById<TextView>(Resource.Id.recommended_list_name).Text = service.Name;
                view.FindViewById<TextView>(Resource.Id.recommended_list_description).Text = service.Description;
                var favorite = view.FindViewById<TextView>(Resource.Id.recommended_list_favorite);
                // The label reflects the service's current wish-list flag; the list only changes
                // when a new adapter is built after a view-model change.
                favorite.Text = service.IsInWishList ? "On wish list" : "Add to wish list";
                // Services already among the user's services hide both the wish-list text and the
                // add button and show the on-list marker instead; all other services show the
                // reverse.
                favorite.Visibility = service.IsInMyServices ? ViewStates.Gone : ViewStates.Visible;
                favorite.Click += (sender, e) => _context.ViewModel.WishlistItemTappedCommand.Execute(service);
                var add = view.FindViewById<Button>(Resource.Id.recommended_list_button);
                add.Visibility = service.IsInMyServices ? ViewStates.Gone : ViewStates.Visible;
                // The lambda captures this row's service, so a tap acts on the service shown in
                // that row.
                add.Click += (sender, e) => _context.ViewModel.AddToServicesTappedHanlder.Execute(service);
                view.FindViewById<View>(Resource.Id.recommended_list_on_list).Visibility = service.IsInMyServices ? ViewStates.Visible : ViewStates.Gone;
                return view;
            }
        }
    }
}
