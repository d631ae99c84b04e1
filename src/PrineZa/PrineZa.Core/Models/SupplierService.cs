/*
 * Describes one service offered by suppliers, with a logo, flags for wish list, own services and
 * real estate, an average rating, and its tags, categories and suppliers.
 */
using Newtonsoft.Json;
using SymeFen.Core;
using System.Collections.Generic;

namespace PrineZa.Core.Models
{
    public class SupplierService
    {
        public int SupplierServiceId { get; set; }

        [Display(Name = "Name")]
        [Required]
        [MaxLength(128)]
        public string Name { get; set; }

        [Display(Name = "Description" )]
        [MaxLength(5120)]
        public string Description { get; set; }

        [MaxLength(1024)]
        [Display(Name = "Logo")]
        public string LogoImageUrl { get; set; }
        /// <summary>
        /// A stored count, set separately from Suppliers and not derived from it.
        /// </summary>
        public int SuppliersCount { get; set; }
        public bool IsInWishList { get; set; }
        public bool IsInMyServices { get; set; }
        public bool IsRealEstate { get; set; }
        public string Url { get; set; }
        public double AverageServiceRating { get; set; }   
        public List<Tag> Tags { get; set; }
        /// <summary>
        /// SupplierServiceCategory also lists SupplierServices, so a graph with both sides filled
        /// contains cycles.
        /// </summary>
        public List<SupplierServiceCategory> Categories { get; set; }
        public List<SupplierSearch> Suppliers { get; set; }

        [JsonIgnore]
        public string LogoImageFileLocation { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
