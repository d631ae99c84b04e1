/*
 * Shows the actual-spend side of a budget: it asks the view model for budget items with the
 * planned flag set to false. It builds chart data from each item's actual price plus any remaining
 * actual amount, and sets the payment status and remaining amount labels. GetChartValues appends
 * to three parallel lists (values, labels, colors), so each slice adds exactly one entry to each
 * list.
 */
using System.Collections.Generic;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using MikePhil.Charting.Data;
using PrineZa.Core.Models;
using PrineZa.Droid.Platform.Views;
using PrineZa.Core;
using PrineZa.Core.ViewModels;
using SymeFen;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class ActualBudgetFragment : BaseBudgetFragment
    {
        public override List<BudgetItemBase> GetBudgetItems(bool sortByName)
        {
            return ViewModel.GetBudgetItems(false, sortByName);
        }

        internal override void GetChartValues(ValdaZa valdaZa, List<Entry> yVals1, List<string> xVals, List<int> colors)
        {
            _view.FindViewById<TextView>(Resource.Id.ActualPriceTxt).Text = ViewModel.CurrentValdaZa.PaymentStatusValue;
            _view.FindViewById<TextView>(Resource.Id.AmmountRemainingTxt).Text = ViewModel.CurrentValdaZa.RemainingActualAmount.ToString("c");

            // Items with an actual price of zero or less get no slice.
            foreach (var budgetItem in ViewModel.GetBudgetItems(false, ViewModel.ServiceListOrder == ServiceListOrders.OrderByName))
            {
                if (budgetItem.ActualPriceValue > 0)
                {
                    // The x index is the count before adding, so entries are numbered 0, 1, 2 and
                    // line up with xVals and colors.
                    yVals1.Add(new Entry((float)budgetItem.ActualPriceValue, yVals1.Count));
                    xVals.Add(budgetItem.Name);
                    // The integer color is padded to six hex digits; for example, 255 becomes
                    // "#0000FF".
                    colors.Add((int)Color.ParseColor(string.Format("#{0:X6}", budgetItem.Color)));
                }
            }

            //add the remainder
            if (ViewModel.CurrentValdaZa.RemainingActualAmount > 0)
            {
                // The remainder slice is added last and only when something is left.
                yVals1.Add(new Entry((float)ViewModel.CurrentValdaZa.RemainingActualAmount, yVals1.Count));

                xVals.Add("Remainder");
                colors.Add((int)Color.ParseColor(string.Format("#{0:X}", 0x5EA7CA)));
            }
        }
        internal override void ShowLedgend()
        {
            // False matches IsPlanned, so the legend shows the actual rather than the planned
            // list.
            ViewModel.ShowBudgetListClickedCommand.Execute(false);
        }
        protected override bool IsPlanned
        {
            get
            {
                return false;
            }
        }
    }
}
