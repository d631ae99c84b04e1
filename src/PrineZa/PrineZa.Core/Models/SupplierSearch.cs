/*
 * Holds a supplier summary used as the element of SupplierService.Suppliers. It has an assignment
 * flag and a whole-number rating, unlike the nullable double ratings elsewhere.
 */
using SymeFen.Core;
namespace PrineZa.Core.Models
{
    public class SupplierSearch
    {
        [Display (Name = "SupplierId")]
        public int SupplierId { get; set; }

        [Display (Name = "Name")]
        public string Name { get; set; }

        public string SiteUrl { get; set; }

        public string Phone { get; set; }

        public string LogoImageUrl { get; set; }

        public string Comments { get; set; }

        public bool IsAssigned { get; set; }

        public int Rating { get; set; } 
    }
}
