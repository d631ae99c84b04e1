/*
 * Kind of partner relationship, with None for no partner.
 */
namespace PrineZa.Core.Models
{
    public enum PartnerType
    {
        None, Spouse, DomesticPartner, CivilPartner
    }
}
