/*
 * Links one supplier service, with its name and description, to a move by MoveId.
 */
namespace PrineZa.Core.Models
{
    public class WishListItem
    {
        public int SupplierServiceId { get; set; }
        public int MoveId { get; set; }
        public string SupplierServiceName { get; set; }
        public string SupplierServiceDescription { get; set; }
    }
}
