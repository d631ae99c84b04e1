/*
 * Marks a member as required: IsValid rejects null and, for strings, the empty string, and the
 * default error message names the checked field.
 */
using System;

namespace SymeFen.Core
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class RequiredAttribute : ValidationAttribute
    {
        public RequiredAttribute(string errorMessage) : base(errorMessage) { }
        public RequiredAttribute() : base(string.Empty) { }

        public override bool IsValid(object obj)
        {
            if (obj == null)
                return false;

            Type objType = obj.GetType();
            // Strings are the only type given a content check; any other non-null value passes.
            if (objType == typeof(string))
                return !string.IsNullOrEmpty((string)obj);
            return obj != null;
        }

        public override string GetDefaultErrorMessage(string param)
        {
            return string.Format("{0} is a required field", param);
        }
        
    }
    
}
