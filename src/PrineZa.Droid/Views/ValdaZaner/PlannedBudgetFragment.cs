/*
 * Fills the budget chart with planned amounts. Each budget item with a positive planned price
 * becomes a slice, and a Remainder slice is added when some planned amount is left. It also writes
 * the payment status and the remaining planned amount into the fragment's view.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Widget;
using MikePhil.Charting.Data;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class PlannedBudgetFragment : BaseBudgetFragment
    {
        public override List<BudgetItemBase> GetBudgetItems(bool sortByName)
        {
            return ViewModel.GetBudgetItems(true, sortByName);
        }

        internal override void GetChartValues(ValdaZa valdaZa, List<Entry> yVals1, List<string> xVals, List<int> colors)
        {
            // This writes to _view directly, so it needs the fragment's view to exist, as it does
            // when called from SetBinding.
            _view.FindViewById<TextView>(Resource.Id.ActualPriceTxt).Text = valdaZa.PaymentStatusValue;
            _view.FindViewById<TextView>(Resource.Id.AmmountRemainingTxt).Text = valdaZa.RemainingPlannedAmount.ToString("c");

            foreach (var budgetItem in GetBudgetItems(ViewModel.ServiceListOrder == ServiceListOrders.OrderByName))
            {
                // Items with a zero or negative planned price get no entry. Each entry's index is
                // yVals1.Count at the time it is added, so it matches the position of its label in
                // xVals.
                if (budgetItem.PlannedPriceValue > 0)
                {
                    yVals1.Add(new Entry((float)budgetItem.PlannedPriceValue, yVals1.Count));
                    xVals.Add(budgetItem.Name);
                    // X6 pads to six hex digits, so a Color of 255 gives #0000FF.
                    colors.Add((int)Color.ParseColor(string.Format("#{0:X6}", budgetItem.Color)));
                }
            }

            // A remainder of zero or less adds no slice.
            if (valdaZa.RemainingPlannedAmount > 0)
            {
                yVals1.Add(new Entry((float)valdaZa.RemainingPlannedAmount, yVals1.Count));
                xVals.Add("Remainder");
                colors.Add((int)Color.ParseColor(string.Format("#{0:X}", 0x5EA7CA)));
            }
        }

        internal override void ShowLedgend()
        {
            ViewModel.ShowBudgetListClickedCommand.Execute(true);
        }

        protected override bool IsPlanned => true;
    }
}
