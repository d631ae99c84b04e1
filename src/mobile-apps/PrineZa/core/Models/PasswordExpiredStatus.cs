/*
 * Password-expiry outcomes: expired, wrong password, or unknown.
 */
namespace PrineZa.Core.Models
{
    public enum PasswordExpiredStatus
    {
        Expired, WrongPassword, Unknown
    }
}
