/*
 * Records one rating of a supplier's service, linked by three ids, with a comment limited to 5 to
 * 600 characters.
 */
using SymeFen.Core;

namespace PrineZa.Core.Models
{
    public class MyServiceRating
    {
        public int MyServiceId { get; set; }
        public int SupplierServiceId { get; set; }
        public int SupplierId { get; set; }
        public int Rating { get; set; }
        [StringLength(MinLength = 5, MaxLength = 600)]
        public string Comment { get; set; }
    }
}
