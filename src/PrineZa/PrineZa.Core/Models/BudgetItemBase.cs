/*
 * Holds one budget cost line with optional planned and actual prices, plus computed values and
 * formatted strings for display. The Value properties read a null price as zero, and the Display
 * strings format those values, so display code never handles a missing price. Percentages are not
 * computed here: callers must assign PlannedPercentageValue and ActualPercentageValue before
 * reading their Display strings. Members marked JsonIgnore are skipped by Newtonsoft when reading
 * or writing JSON.
 */
using Newtonsoft.Json;
using SymeFen.Core;
using System;

namespace PrineZa.Core.Models
{
    public class BudgetItemBase
    {
        [Required(ErrorMessage = "The Description field is required for a cost.")]
        [StringLength(MinLength = 1, MaxLength = 128, ErrorMessage = "Please ensure the description field is between 1 and 128 characters")]

        public string Name { get; set; }

        [Display(Name = "Actual Price")]
        [Range(MinValue = 0, MaxValue = 1000000, ErrorMessage = "Actual Cost amount must be between 0 and 1,000,000.")]
        public decimal? ActualPrice { get; set; }

        [Display(Name = "Planned Price")]
        [Range(MinValue = 0, MaxValue = 1000000, ErrorMessage = "Planned Cost amount must be between 0 and 1,000,000.")]
        public decimal? PlannedPrice { get; set; }

        /// <summary>
        /// Returns false for a base item; a subclass can override it to allow deletion.
        /// </summary>
        public virtual bool IsDeletable()
        {
            return false;
        }

        [JsonIgnore]
        public int Color { get; set; }

        [JsonIgnore]
        public decimal PlannedPriceValue { get => PlannedPrice.HasValue ? PlannedPrice.Value : 0; }
        [JsonIgnore]
        public string PlannedPriceValueDisplay { get => PlannedPriceValue.ToString("C"); }

        [JsonIgnore]
        public double PlannedPercentageValue { get; set; }
        /// <summary>
        /// Formats with one decimal as a percentage, so 0.125 shows as about 12.5 %. It has no
        /// JsonIgnore, so Newtonsoft writes it out, unlike the price display strings.
        /// </summary>
        public string PlannedPercentageValueDisplay { get => PlannedPercentageValue.ToString("P1"); }

        [JsonIgnore]
        public decimal ActualPriceValue { get => ActualPrice.HasValue ? ActualPrice.Value : 0; }

        [JsonIgnore]
        public string ActualPriceValueDisplay { get => ActualPriceValue.ToString("C"); }

        [JsonIgnore]
        public double ActualPercentageValue { get; set; }
        public string ActualPercentageValueDisplay { get => ActualPercentageValue.ToString("P1"); }

        [JsonIgnore]
        public virtual string SupplierNameValue { get; set; }

        [JsonIgnore]
        public virtual int SupplierServiceId { get; set; }
    }
}
