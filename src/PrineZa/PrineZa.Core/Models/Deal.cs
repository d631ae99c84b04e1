/*
 * Describes a supplier's offer over a date range, with its name, description, logo and the
 * supplier, service, categories and tags it belongs to. Categories holds only integer ids, while
 * Tags holds full Tag objects.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class Deal
    {
        public int DealId { get; set; }

        [Required]
        [MaxLength(128)]
        public string Name { get; set; }

        [Required]
        [MaxLength(5120)]
        public string Description { get; set; }

        [Required]
        public DateTimeOffset StartDate { get; set; }

        [Required]
        public DateTimeOffset EndDate { get; set; }

        [MaxLength(1024)]
        public string LogoImageUrl { get; set; }

        public int? SupplierServiceId { get; set; }

        public string SupplierServiceName { get; set; }

        public int SupplierId { get; set; }

        public List<int> Categories { get; set; }

        public string SupplierName { get; set; }

        public List<Tag> Tags { get; set; }

        public int UniqClientId { get; set; }

        /// <summary>
        /// Never read from or written to JSON, so it has to be set after deserialization.
        /// </summary>
        [JsonIgnore]
        public string LogoImageFileLocation { get; set; }

        [JsonIgnore]
        public bool ShouldShowMore { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
