/*
 * Summarises a user's move: its address, date, tax flag, payment status and money amounts. It
 * derives a budget total and the amount remaining from the stored fields.
 */
using System;
using Newtonsoft.Json;

namespace PrineZa.Core.Models
{
    public class MoveSummary
    {
        public string CityName { get; set; }
        public string RegionName { get; set; }
        public string CountryName { get; set; }
        public string PostalCode { get; set; }
        public string StreetAddress { get; set; }
        public DateTimeOffset? MoveDate { get; set; }
        public bool IsTaxApplicable { get; set; }
        public decimal LumpSumAmount { get; set; }
        public decimal LumpSumPaymentAmount { get; set; }
        public decimal PersonalBudget { get; set; }
        public decimal? BudgetSpent { get; set; }
        public decimal? BudgetSpentPlanned { get; set; }
        public bool ReadyForCalculation { get; set; }
        public LumpSumPaymentStatus PaymentStatus { get; set; }

        /// <summary>
        /// Only the lump sum and personal budget count here; for example 1000 + 500 gives 1500.
        /// </summary>
        public decimal Total { get { return LumpSumAmount + PersonalBudget; } }

        public decimal Remaining
        {
            get
            {
                // With LumpSumAmount 1000, PersonalBudget 500 and BudgetSpent 300 this returns
                // 1200. A null BudgetSpent leaves 1500, and overspending gives a negative result.
                decimal rest = LumpSumAmount + PersonalBudget;
                if (BudgetSpent != null)
                    rest -= BudgetSpent.Value;
                return rest;
            }
        }
    }
}
