/*
 * Validation attribute that fails a string longer than MaxLength; null and every non-string value
 * pass, and the default message names the field and the limit.
 */
using System;

namespace SymeFen.Core
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class MaxLengthAttribute : ValidationAttribute
    {
        public MaxLengthAttribute(int maxLength)
        {
            MaxLength = maxLength;
        }

        /// <summary>
        /// The initializer is always replaced by the constructor argument, though the public field
        /// can be reassigned later.
        /// </summary>
        public int MaxLength = int.MaxValue;

        public override bool IsValid(object obj)
        {
            if (obj == null)
                return true;

            Type objType = obj.GetType();
            if (objType == typeof(string))
            {
                string strVal = obj as string;
                // A length equal to the limit passes: with MaxLength 5, "abcde" is valid and
                // "abcdef" fails.
                if (strVal.Length > this.MaxLength)
                    return false;
                return true;
            }            

            return true;
        }

        public override string GetDefaultErrorMessage(string fieldname)
        {
            return string.Format("{0} exceeds the max length of {1}", fieldname, MaxLength);
        }
    }
}
