/*
 * Describes a supplier offered for assignment and derives from its fields which action the user
 * can take.
 */
using Newtonsoft.Json;
using System;

namespace PrineZa.Core.Models
{
    public class SupplierForAssign
    {
        public int SupplierId { get; set; }
        public string Name { get; set; }
        public string LogoImageUrl { get; set; }
        public bool IsAssigned { get; set; }
        public double? Rating { get; set; }
        [JsonIgnore]
        public bool RatingAvailable { get => this.Rating.HasValue; }
        [JsonIgnore]
        public string LogoImageFileLocation { get; set; }
        public DateTimeOffset? ContactRequestedDate { get; set; }
        public bool HaveDeals { get; set; }
        public double? AverageMyServiceRating { get; set; }

        /// <summary>
        /// Maps a null average to 0.
        /// </summary>
        [JsonIgnore]
        public double AverageMyServiceRatingValue { get => this.AverageMyServiceRating == null ? 0 : this.AverageMyServiceRating.Value; }

        [JsonIgnore]
        public bool CanChangeSupplier { get => this.IsAssigned; }

        [JsonIgnore]
        public bool CanAssignSupplier { get => this.ContactRequestedDate != null; }

        /// <summary>
        /// Picks the label in this order: IsAssigned gives "Change Supplier"; otherwise a set
        /// ContactRequestedDate gives "Assign Supplier"; otherwise it is "Contact Supplier". An
        /// assigned supplier shows Change even when no contact date exists.
        /// </summary>
        [JsonIgnore]
        public string TextForButton { get => CanChangeSupplier ? "Change Supplier" : (CanAssignSupplier ? "Assign Supplier" : "Contact Supplier"); }



    }
}
