/*
 * Describes a grouping of supplier services with a name, icon, description and decimal weight, and
 * holds its services in SupplierServices.
 */
using Newtonsoft.Json;
using SymeFen.Core;
using System.Collections.Generic;

namespace PrineZa.Core.Models
{
    public class SupplierServiceCategory
    {
        public int SupplierServiceCategoryId { get; set; }

        [Display(Name = "Name")]
        [Required]
        [MaxLength(128)]
        public string Name { get; set; }

        public string Icon { get; set; }

        [MaxLength(2048)]
        public string Description { get; set; }

        /// <summary>
        /// A plain decimal with no range attribute; nothing in this type orders by it.
        /// </summary>
        public decimal Weight { get; set; }
        public List<SupplierService> SupplierServices { get; set; }

        [JsonIgnore]
        public string LogoImageFileLocation { get; set; }

        public override string ToString()
        {
            return Name;
        }
    }
}
