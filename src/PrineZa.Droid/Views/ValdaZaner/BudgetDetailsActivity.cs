/*
 * Lists budget items showing either their planned or their actual values, depending on the view
 * model's ShouldShowPlanned flag. The list adapter is rebuilt in OnResume from
 * ViewModel.BudgetItems, and the same list is kept in _items. A tapped row position therefore maps
 * straight back to the item passed to BudgetItemClickedCommand.
 */
using System.Collections.Generic;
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
    public class BudgetDetailsActivity : RBLoadingNavigationActivity<BudgetDetailsViewModel>
    {
        /// <summary>
        /// Shared by the click handler and the adapter; it is set in OnResume together with the
        /// adapter, so the list has no rows to tap until it is filled.
        /// </summary>
        List<BudgetItemBase> _items;

        public BudgetDetailsActivity() : base(Resource.Layout.ValdaZanerMoveBudgetBudgetDetails) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            FindViewById<ListView>(Resource.Id.budget_details_list).ItemClick += (sender, e) => ViewModel.BudgetItemClickedCommand.Execute(_items[e.Position]);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // Rebinding on every resume means the list reflects ViewModel.BudgetItems as it stands
            // each time the activity comes back to the foreground.
            _items = ViewModel.BudgetItems;
            FindViewById<ListView>(Resource.Id.budget_details_list).Adapter = new BudgetItemListAdapter(this, _items, ViewModel.ShouldShowPlanned);
        }

        class BudgetItemListAdapter : BaseAdapter<BudgetItemBase>
        {
            readonly Activity _context;
            readonly List<BudgetItemBase> _items;
            readonly bool _planned;

            public BudgetItemListAdapter(Activity context, List<BudgetItemBase> items, bool planned)
            {
                _context = context;
                _items = items;
                _planned = planned;
            }

            public override BudgetItemBase this[int position] => _items[position];

            public override int Count => _items.Count;

            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                // A recycled row is reused and only a missing row is inflated; all three text
                // fields are overwritten below, so no values from an earlier item remain.
                var view = convertView ?? _context.LayoutInflater.Inflate(Resource.Layout.BudgetItemListItem, null);
                var item = _items[position];
                view.FindViewById<TextView>(Resource.Id.budget_item_title).Text = item.Name;
                // _planned is fixed for the adapter's lifetime, and the same flag chooses both the
                // amount and the percentage, so a row never mixes planned and actual values.
                view.FindViewById<TextView>(Resource.Id.budget_item_dollar).Text = _planned ? item.PlannedPriceValueDisplay : item.ActualPriceValueDisplay;
                view.FindViewById<TextView>(Resource.Id.budget_item_percent).Text = _planned ? item.PlannedPercentageValueDisplay : item.ActualPercentageValueDisplay;
                return view;
            }
        }
    }
}
