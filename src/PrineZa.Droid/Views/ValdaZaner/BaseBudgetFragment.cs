using System.Collections.Generic;
using MikePhil.Charting.Data;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public abstract class BaseBudgetFragment : RBFragment<MyValdaZanerViewModel>
    {
        protected BaseBudgetFragment() : base(Resource.Layout.ValdaZanerActualBudgetFragment) { }

        public abstract List<BudgetItemBase> GetBudgetItems(bool sortByName);

        internal abstract void GetChartValues(ValdaZa cmp, List<Entry> yVals1, List<string> xVals, List<int> colors);

        internal abstract void ShowLedgend();

        protected abstract bool IsPlanned { get; }
    }
}
