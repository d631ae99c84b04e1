/*
 * Aggregates the money plan for a move: the lump sum and personal budget give the total available,
 * and the budgets of the move's services plus its additional budgets give planned and actual
 * totals and what remains. Every budget carries a Color, and EnsureColorsAreSet runs on each get
 * and set of MyServices and AdditionalBudgets, so any item with Color 0 causes its whole list to
 * be recoloured from a 30-entry palette that NextColorValue cycles through. Reading BudgetItems
 * also writes percentages and supplier details onto the items it returns, so reading it changes
 * shared objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using SymeFen;

namespace PrineZa.Core.Models
{
    public class ValdaZa
    {
        /// <summary>
        /// The totals read these lists through their properties and foreach over a null list
        /// throws, so both must be set before any total is read.
        /// </summary>
        IList<MyService> _MyServices;
        IList<AdditionalMoveBudget> _AdditionalBudgets;

        /// <summary>
        /// Position of the next palette entry; NextColorValue advances and wraps it, and
        /// EnsureColorsAreSet resets it to 0 before it recolours services.
        /// </summary>
        int ColorIndex;

        List<int> Colors;

        public ValdaZa()
        {
            // None of the 30 entries is 0, so once an item has been given a colour it no longer
            // triggers recolouring in EnsureColorsAreSet.
            Colors = new List<int>
            {
                4934475,
                4609894,
                2719929,
                5751033,
                8179956,
                11395572,
                5422183,
                9093961,
                13491257,
                15105570,
                16763176,
                16313136,
                7431568,
                6715552,
                9015743,
                13120833,
                15813712,
                16301006,
                6203338,
                10082806,
                11597303,
                15972871,
                16177430,
                15985548,
                6262086,
                10466102,
                15070357,
                1874306,
                6076337,
                8118734
            };
        }

        public int MoveId { get; set; }

        public IList<MyService> MyServices
        {
            get
            {
                // The getter can recolour the list, so even code that only reads, such as the
                // totals, can change colours and ColorIndex.
                EnsureColorsAreSet();

                return _MyServices;
            }
            set
            {
                _MyServices = value;
                EnsureColorsAreSet();
            }
        }

        /// <summary>
        /// Unlike the two budget lists, this list takes no part in the colour or total logic here.
        /// </summary>
        public IList<WishListItem> WishList { get; set; }

        public IList<AdditionalMoveBudget> AdditionalBudgets
        {
            get
            {
                EnsureColorsAreSet();

                return _AdditionalBudgets;
            }
            set
            {
                _AdditionalBudgets = value;
                EnsureColorsAreSet();
            }
        }

        public void AddAdditionalMoveBudget(AdditionalMoveBudget item)
        {
            // A null item is ignored.
            if (item == null)
                return;

            // An item that already has a non-zero colour keeps it.
            if (item.Color == 0)
                item.Color = NextColorValue;

            // Adds to the backing field directly, so _AdditionalBudgets must already be set, and
            // EnsureColorsAreSet does not run.
            _AdditionalBudgets.Add(item);
        }

        public decimal? LumpSumAmount { get; set; }
        public decimal? PersonalBudgetAmount { get; set; }
        public LumpSumPaymentStatus? PaymentStatus { get; set; }
        public DateTimeOffset? MoveDate { get; set; }
        public bool IsTaxApplicable { get; set; }
        public bool LumpSumPaymentAmountAvailable { get; set; }

        [JsonIgnore]
        int NextColorValue {
            get {
                // Wraps to the start: with 30 entries, index 29 returns the last colour and leaves
                // the index at 30, and the next call resets it to 0 and returns the first.
                if (ColorIndex >= Colors.Count)
                    ColorIndex = 0;
                return Colors.ElementAt(ColorIndex++);
            }
        }

        [JsonIgnore]
        public decimal LumpSumAmountValue { get { return LumpSumAmount == null ? 0 : LumpSumAmount.Value; } }

        [JsonIgnore]
        public string LumpSumAmountDisplay { get { return LumpSumAmountValue.ToString("C"); } }

        [JsonIgnore]
        public decimal PersonalBudgetAmountValue { get { return PersonalBudgetAmount == null ? 0 : PersonalBudgetAmount.Value; } }

        [JsonIgnore]
        public string PersonalBudgetAmountDisplay { get { return PersonalBudgetAmountValue.ToString("C"); } }

        /// <summary>
        /// Example: a lump sum of 800 and a null personal budget give 800.
        /// </summary>
        [JsonIgnore]
        public decimal TotalAmountAvailable { get { return LumpSumAmountValue + PersonalBudgetAmountValue; } }

        [JsonIgnore]
        public decimal RemainingPlannedAmount
        {
            get
            {
                // Can go negative when planned spending exceeds what is available; for example,
                // 800 available and 950 planned gives -150.
                return TotalAmountAvailable - TotalPlannedAmount;
            }
        }

        [JsonIgnore]
        public decimal TotalPlannedAmount
        {
            get
            {
                decimal planned = 0;

                foreach (var item in MyServices)
                {
                    // Services without a budget add nothing.
                    if (item.Budget != null) planned += item.Budget.PlannedPriceValue;
                }

                foreach (var item in AdditionalBudgets)
                {
                    planned += item.PlannedPriceValue;
                }

                return planned;
            }
        }

        [JsonIgnore]
        public decimal RemainingActualAmount
        {
            get
            {
                return TotalAmountAvailable - TotalActualAmount;
            }
        }

        [JsonIgnore]
        public decimal TotalActualAmount
        {
            get
            {
                decimal actual = 0;

                foreach (var item in MyServices)
                {
                    if (item.Budget != null) actual += item.Budget.ActualPriceValue;
                }

                foreach (var item in AdditionalBudgets)
                {
                    actual += item.ActualPriceValue;
                }

                return actual;
            }
        }

        [JsonIgnore]
        public List<BudgetItemBase> BudgetItems
        {
            get
            {
                var budgets = new List<BudgetItemBase>();

                foreach (var item in MyServices)
                {
                    if (item.Budget != null)
                    {
                        // Percentages are stored as fractions of the total available, so an actual
                        // price of 200 out of 800 gives 0.25; a zero total yields 0 instead of
                        // dividing, since decimal division by zero throws.
                        item.Budget.ActualPercentageValue = TotalAmountAvailable == 0 ? 0 : (double)(item.Budget.ActualPriceValue / TotalAmountAvailable);
                        item.Budget.PlannedPercentageValue = TotalAmountAvailable == 0 ? 0 : (double)(item.Budget.PlannedPriceValue / TotalAmountAvailable);

                        // Copies supplier details onto the budget, so each read of BudgetItems
                        // overwrites these fields on the shared budget objects.
                        item.Budget.SupplierNameValue = item.SupplierNameValue;
                        item.Budget.SupplierServiceId = item.SupplierServiceId;

                        budgets.Add(item.Budget);
                    }
                }

                foreach (var item in AdditionalBudgets)
                {
                    item.ActualPercentageValue = TotalAmountAvailable == 0 ? 0 : (double)(item.ActualPriceValue / TotalAmountAvailable);
                    item.PlannedPercentageValue = TotalAmountAvailable == 0 ? 0 : (double)(item.PlannedPriceValue / TotalAmountAvailable);

                    // Service budgets come first in the result, then the additional budgets, each
                    // in its list order.
                    budgets.Add(item);
                }

                return budgets;
            }
        }

        [JsonIgnore]
        public string PaymentStatusValue
        {
            get
            {
                // A null status shows as "Unknown"; otherwise the enum name is passed through
                // ConvertCamelCaseToSpace.
                return PaymentStatus == null ? "Unknown" : PaymentStatus.Value.ToString().ConvertCamelCaseToSpace();
            }
        }

        public void EnsureColorsAreSet()
        {
            if (_AdditionalBudgets != null)
            {
                // If any additional budget lacks a colour, all of them are recoloured, continuing
                // from the current ColorIndex rather than from 0.
                if (_AdditionalBudgets.Any(x => x.Color == 0))
                {
                    foreach (var item in _AdditionalBudgets)
                        item.Color = NextColorValue;
                }
            }

            if (_MyServices != null)
            {
                if (_MyServices.Any(x => x.Budget != null && x.Budget.Color == 0))
                {
                    // Service budgets restart at the first palette entry: three budgeted services
                    // get entries 0, 1 and 2, which leaves ColorIndex at 3 for the next additional
                    // budget added with colour 0.
                    ColorIndex = 0;
                    foreach (var item in _MyServices)
                    {
                        // Services without a budget are skipped and use up no palette entry.
                        if (item.Budget != null) item.Budget.Color = NextColorValue;
                    }
                }
            }
        }
    }
}
