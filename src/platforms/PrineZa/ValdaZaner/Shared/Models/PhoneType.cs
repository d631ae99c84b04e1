/*
 * Kind of phone number: home, office or mobile.
 */
namespace PrineZa.Core.Models
{
    public enum PhoneType
    {
        Home, Office, Mobile
    }
}
