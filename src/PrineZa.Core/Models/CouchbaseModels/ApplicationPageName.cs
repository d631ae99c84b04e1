/*
 * Names three application pages as enum values, numbered 0 to 2 by default.
 */
namespace PrineZa.Core.Models.CouchbaseModels
{
    public enum ApplicationPageName
    {
        MyValdaZanerView,
        SpecialOfferView,
        SupplierDetailsView
    }
}
