/*
 * Checks that a string value's length lies within MinLength and MaxLength inclusive, treating null
 * as valid only when no minimum is set and letting non-string values pass.
 */
using System;

namespace SymeFen.Core
{
    /// <summary>
    /// Validates the length of a string
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class StringLengthAttribute : ValidationAttribute
    {
        public StringLengthAttribute() : base(string.Empty) { }
        
        public StringLengthAttribute(int maxLength) : base(string.Empty) 
        {
            MaxLength = maxLength;
        }

        public int MinLength = 0;
        /// <summary>
        /// Defaults of 0 and int.MaxValue leave both bounds open until a caller sets them.
        /// </summary>
        public int MaxLength = int.MaxValue;

        public override bool IsValid(object obj)
        {
            if (obj == null && MinLength == 0)
                return true;

            if (obj == null)
                return false;

            Type objType = obj.GetType();
            if ( objType == typeof(string) )
            {
                string strVal = obj as string;
                // Bounds are inclusive: with MinLength 2 and MaxLength 5, "ab" and "abcde" pass
                // while "a" fails.
                if (strVal.Length < MinLength || strVal.Length > MaxLength)
                    return false;

                return true;
            }
            
            //default to success
            return true;
        }

        public override string GetDefaultErrorMessage(string fieldname)
        {
            return string.Format("{0} is not the correct length", fieldname);
        }
    }

}
