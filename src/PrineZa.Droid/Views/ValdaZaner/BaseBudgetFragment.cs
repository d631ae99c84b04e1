/*
 * Shows the current budget (the view model's CurrentValdaZa) as a total and a list of text rows,
 * one row per chart entry. A subclass fills the entries and labels through GetChartValues and
 * picks the planned or actual total through IsPlanned. The list is rebuilt whenever
 * HandleViewModelChanged sees a change of CurrentValdaZa.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using MikePhil.Charting.Data;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    // The budget's pie chart, its slices listed as text
    public abstract class BaseBudgetFragment : RBFragment<MyValdaZanerViewModel>
    {
        protected BaseBudgetFragment() : base(Resource.Layout.ValdaZanerActualBudgetFragment) { }

        public abstract List<BudgetItemBase> GetBudgetItems(bool sortByName);

        internal abstract void GetChartValues(ValdaZa valdaZa, List<Entry> yVals1, List<string> xVals, List<int> colors);

        internal abstract void ShowLedgend();

        protected abstract bool IsPlanned { get; }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            view.FindViewById<Button>(Resource.Id.move_planer_move_budget_show_ledgend).Click += (sender, e) => ShowLedgend();
            return view;
        }

        public override void SetBinding(View v)
        {
            var valdaZa = ViewModel.CurrentValdaZa;
            // With no budget selected nothing is bound, so the total and the list keep what they
            // showed before.
            if (valdaZa == null)
                return;

            var yVals1 = new List<Entry>();
            var xVals = new List<string>();
            GetChartValues(valdaZa, yVals1, xVals, new List<int>());

            v.FindViewById<TextView>(Resource.Id.move_planner_move_budget_total_cost).Text = (IsPlanned ? valdaZa.TotalPlannedAmount : valdaZa.TotalActualAmount).ToString("C");
            // Each entry's XIndex points into xVals, so a subclass must add one label for every
            // entry, in step. For example, an entry of 1200 at index 0 labelled Venue gives the
            // row "Venue: $1,200.00", in the current culture's currency format.
            v.FindViewById<ListView>(Resource.Id.chart).Adapter = new ArrayAdapter<string>(Activity, Resource.Layout.layout_spinner_item,
                yVals1.Select(y => $"{xVals[y.XIndex]}: {(decimal)y.Val:C}").ToList());
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property leave the view as it is.
            if (e.PropertyName == MyValdaZanerViewModel.CurrentValdaZaPropertyName)
                SetBinding(_view);
        }
    }
}
