namespace PrineZa.Core.Models
{
    /// <summary>
    /// Refers to the type of bank account
    /// </summary>
    public enum AccountType
    {
        Checking, Savings
    }
}
