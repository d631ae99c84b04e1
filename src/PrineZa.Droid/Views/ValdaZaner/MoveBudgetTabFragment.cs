/*
 * Shows the move budget: a child pager with planned and actual budget tabs, a button that opens
 * the personal budget, and three totals taken from the view model's CurrentValdaZa. The totals are
 * redrawn whenever the view model reports that CurrentValdaZa changed. While it is null, the
 * totals are left as they are.
 */
using System.ComponentModel;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class MoveBudgetTabFragment : RBFragment<MyValdaZanerViewModel>
    {
        public MoveBudgetTabFragment() : base(Resource.Layout.ValdaZanerMoveBudgetTabFragment) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // ChildFragmentManager is used because the planned and actual tabs are fragments
            // nested inside this fragment.
            var adapter = new SimplePageAdapter(ChildFragmentManager);
            adapter.AddFragment("Planned", new PlannedBudgetFragment());
            adapter.AddFragment("Actual", new ActualBudgetFragment());
            var pager = view.FindViewById<ViewPager>(Resource.Id.move_planner_budget_pager);
            pager.Adapter = adapter;
            view.FindViewById<com.refractored.PagerSlidingTabStrip>(Resource.Id.move_planner_budget_tabs).SetViewPager(pager);
            // The button only runs the view-model command; navigation is left to the view model.
            view.FindViewById<Button>(Resource.Id.move_planer_move_budget_change_personal_budget).Click += (sender, e) => ViewModel.PersonalBudgetClickedCommand.Execute(null);

            return view;
        }

        public override void SetBinding(View v)
        {
            var valdaZa = ViewModel.CurrentValdaZa;
            if (valdaZa == null)
                return;

            v.FindViewById<TextView>(Resource.Id.move_planer_move_budget_lumpsum_amount).Text = valdaZa.LumpSumAmountDisplay;
            v.FindViewById<TextView>(Resource.Id.move_planer_move_budget_personal_budget).Text = valdaZa.PersonalBudgetAmountDisplay;
            // The total is formatted with the C format, so it uses the current culture's currency
            // symbol and separators, unlike the two display strings above, which arrive already
            // formatted.
            v.FindViewById<TextView>(Resource.Id.move_planer_move_budget_total_amount).Text = valdaZa.TotalAmountAvailable.ToString("C");
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of CurrentValdaZa redraws the totals; other property changes are
            // ignored.
            if (e.PropertyName == MyValdaZanerViewModel.CurrentValdaZaPropertyName)
                SetBinding(_view);
        }
    }
}
