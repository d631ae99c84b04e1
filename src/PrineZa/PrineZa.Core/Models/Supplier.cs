/*
 * Describes a supplier company with its headquarter address, site, phones, contact person,
 * referral email and logo, together with its services, tags, deals and profile page. Required and
 * MaxLength attributes mark which fields must be filled and how long they may be. Name has a
 * length cap but no Required mark. The members marked JsonIgnore are never read from or written to
 * JSON, so a deserialized supplier keeps the defaults of AvailableIn and Language.
 */
using Newtonsoft.Json;
using SymeFen.Core;
using System.Collections.Generic;

namespace PrineZa.Core.Models
{
    public class Supplier
    {
        public int SupplierId { get; set; }

        [MaxLength(128)]
        [Display(Name = "Name")]
        public string Name { get; set; }

        [Required]
        [Display(Name = "Headquarter Address")]
        public Address HeadquarterAddress { get; set; }

        [Required]
        [MaxLength(2048)]
        [Display(Name = "Supplier Site")]
        public string SiteUrl { get; set; }

        [Required]
        [MaxLength(128)]
        [Display(Name = "Phone")]
        public string Phone { get; set; }

        [MaxLength(128)]
        [Display(Name = "Fax")]
        public string Fax { get; set; }

        [Required]
        [MaxLength(1024)]
        [Display(Name = "Supplier Logo")]
        public string LogoImageUrl { get; set; }

        [Display(Name = "Comments")]
        public string Comments { get; set; }
        [Required]
        [MaxLength(128)]
        [Display(Name = "Contact Name")]
        public string ContactName { get; set; }

        [Required]
        [MaxLength(128)]
        [Display(Name = "Contact Email")]
        public string ContactEmail { get; set; }

        [Required]
        [MaxLength(128)]
        [Display(Name = "Contact Primary Phone")]
        public string ContactPrimaryPhone { get; set; }

        [MaxLength(128)]
        [Display(Name = "Contact Secondary Phone ")]
        public string ContactSecondaryPhone { get; set; }

        [Required]
        [MaxLength(128)]
        [Display(Name = "Referral Email")]
        public string ReferralEmail { get; set; } 
        /// <summary>
        /// These lists have no initializer, so they stay null unless assigned or present in the
        /// JSON. Check them before iterating.
        /// </summary>
        public List<SupplierService> SupplierServices { get; set; }
        public List<Tag> Tags { get; set; }
        public List<Deal> Deals { get; set; }
        public int ProfilePageId { get; set; }
        public string ProfilePageUrl { get; set; }
        public string ProfilePageHtml { get; set; }

        /// <summary>
        /// Nullable, so a missing average stays distinct from an average of zero.
        /// </summary>
        public double? SupplierAverageRating { get; set; }

        [JsonIgnore]
        public string AvailableIn { get; set; } = "United States";

        [JsonIgnore]
        public string Language { get; set; } = "English";

        [JsonIgnore]
        public string LogoImageFileLocation { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
