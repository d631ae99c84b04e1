/*
 * Account states: locked, password expired, invalid password, or OK.
 */
namespace PrineZa.Core.Models
{
    public enum AccountStatus
    {
        Locked, PasswordExpired, InvalidPassword, OK
    }
}
