using System;

namespace SymeFen.Core
{
    /// <summary>
    /// The name a property or enum value is shown under; the Validator uses it as the field's description
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class Display : Attribute
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A bank address needs its street, city, state, country and zip code
    /// </summary>
    [AttributeUsage(AttributeTargets.Property)]
    public class RequiredBankAddressAttribute : ValidationAttribute
    {
        public override bool IsValid(object obj)
        {
            var address = obj as PrineZa.Core.Models.Address;
            return address != null && !string.IsNullOrWhiteSpace(address.StreetAddress) && !string.IsNullOrWhiteSpace(address.PostalCode)
                && address.Country != null && address.Region != null && address.City != null;
        }

        public override string GetDefaultErrorMessage(string param)
        {
            return string.Format("Please provide the street, city, state, country and zip code of the {0}.", param);
        }
    }
}
