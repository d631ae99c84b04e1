/*
 * Represents an extra cost line for a move: it is created with the -1 placeholder id and zero
 * prices, compared by its public property values, and treated as new while its id is negative.
 */
using Newtonsoft.Json;
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class AdditionalMoveBudget : BudgetItemBase
    {
        public int AdditionalMoveBudgetId { get; set; }

        public int MoveId { get; set; }

        public override bool IsDeletable()
        {
            return true;
        }

        /// <summary>
        /// This negative placeholder id makes IsNew report true, so every item built by CreateNew
        /// starts out as new.
        /// </summary>
        public static int NEW_ADDITIONAL_MOVE_BUDGET_ID = -1;

        public void Merge(AdditionalMoveBudget item)
        {
            this.CopyProperties(item);
        }

        public AdditionalMoveBudget Clone()
        {
            return this.CloneObject();
        }

        public override bool Equals(object obj)
        {
            //Check for null and compare run-time types. 
            if (obj == null)
                return false;

            // Both operands are typed object here, so this is a reference check that skips the
            // property comparison.
            if (this == obj)
                return true;


            var other = obj as AdditionalMoveBudget;

            if (other == null)
            {
                return false;
            }

            return other.ArePublicPropertiesEqueal(this);
        }

        public override int GetHashCode()
        {
            // Hashing only the id stays consistent with Equals, because items whose public
            // properties are all equal also share the same id.
            return AdditionalMoveBudgetId.GetHashCode();
        }

        [JsonIgnore]
        public bool IsNew
        {
            // Any negative id counts as new, not only the -1 placeholder.
            get { return this.AdditionalMoveBudgetId < 0; }
        }

        public static AdditionalMoveBudget CreateNew(int moveId)
        {
            return new AdditionalMoveBudget
            {
                AdditionalMoveBudgetId = NEW_ADDITIONAL_MOVE_BUDGET_ID,
                MoveId = moveId,
                ActualPrice = 0m,
                Name = string.Empty,
                PlannedPrice = 0m,
            };
        }

        /// <summary>
        /// This is a fixed label. The setter discards assigned values, and the property is left out
        /// of JSON.
        /// </summary>
        [JsonIgnore]
        public override string SupplierNameValue { get => "Additional Cost"; set { } }
    }
}
