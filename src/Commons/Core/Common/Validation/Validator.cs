/*
 * Reflection-based validation of object properties against attributes derived from
 * ValidationAttribute. Validator.Validate reads each public property carrying such an attribute,
 * asks every attribute's IsValid about the property value, and returns a ValidationResult for the
 * first failure. An optional callback runs only after all attribute checks pass. A failure message
 * is the attribute's own ErrorMessage, or else its GetDefaultErrorMessage given the field's
 * Display name, or the property name when there is no Display name.
 */
using System;
using System.Linq;
using System.Reflection;

namespace SymeFen.Core
{
    public static class AttributeExtensions
    {

        /// <summary>
        /// Takes the first member named MemberName and its first TAttribute, and returns
        /// valueSelector's result. With no such attribute it returns default(TValue), which is null
        /// for strings. MemberName must name an existing member, and inherit defaults to false.
        /// </summary>
        public static TValue GetAttribute<TAttribute, TValue>(this Type type
                                             , string MemberName
                                             , Func<TAttribute, TValue> valueSelector
                                             , bool inherit = false)
                                             where TAttribute : Attribute
        {
            var att = type.GetMember(MemberName).FirstOrDefault().GetCustomAttributes(typeof(TAttribute), inherit).FirstOrDefault() as TAttribute;
            if (att != null)
            {
                return valueSelector(att);
            }
            return default(TValue);
        }
    }
    public class ValidationResult
    {
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
        public string FieldName { get; set; }
        public string FieldDescription { get; set; }
    
    }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public abstract class ValidationAttribute : Attribute
    {
        /// <summary>
        /// Empty means the validator falls back to GetDefaultErrorMessage.
        /// </summary>
        public string ErrorMessage = string.Empty;
        public abstract bool IsValid(object obj);
        public abstract string GetDefaultErrorMessage(string param);
        public ValidationAttribute() { }
        public ValidationAttribute(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }
    }
    /// <summary>
    /// Validates classes based on property attributes
    /// </summary>
    public class Validator
    {
        #region Singleton
        private static Validator _Default = null;
        /// <summary>
        /// Created on first access and reused afterwards; the private constructor prevents other
        /// instances.
        /// </summary>
        public static Validator Default
        {
            get
            {
                if (_Default == null)
                    _Default = new Validator();
                return _Default;
            }
        }
        private Validator()
        {

        }
        #endregion

        /// <summary>
        /// The callback returns null for success or a failing result of its own; it is skipped if
        /// any attribute check already failed.
        /// </summary>
        public ValidationResult Validate<TType>(TType item, Func<ValidationResult> callback) where TType : class
        {
            //Validate all propterty attributes first
            ValidationResult vr = ValidateAttribute<TType, ValidationAttribute>(item);
            if (vr != null)
                return vr;
            //Then validate method custom logic
            vr = callback();
            if (vr != null)
                return vr;
            //If we looped all the way through sucessfully, then we are validated
            return new ValidationResult() { IsValid = true };
        }

        /// <summary>
        /// Returns a successful validation result if the validation was sucessful. Otherwise returns the failing validation result
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public ValidationResult Validate<TType>(TType item) where TType : class
        {
            ValidationResult vr = ValidateAttribute<TType, ValidationAttribute>(item);
            if(vr != null)
                return vr;
            return new ValidationResult() { IsValid = true };
        }

        /// <summary>
        /// item must be non-null. The runtime type is used, so properties declared on a derived
        /// class are checked even when TType is a base type, and attributes are matched with
        /// inheritance. Returns null when everything passes, which both Validate overloads turn
        /// into a success result.
        /// </summary>
        private ValidationResult ValidateAttribute<TType, TAttribute>(TType item) where TType : class where TAttribute : ValidationAttribute
        {
            Type type = item.GetType();
            var properties = type.GetProperties().Where(prop => prop.IsDefined(typeof(TAttribute), true));
            foreach (PropertyInfo prop in properties)
            {
                object propVal = prop.GetValue(item);
                var atts = prop.GetCustomAttributes(typeof(TAttribute), true);
                foreach (TAttribute att in atts)
                {                   
                        if (!att.IsValid(propVal))
                        {                            
                            // A missing Display attribute yields null here, so the property name
                            // becomes the description used in the message.
                            string desc = type.GetAttribute<Display, string>(prop.Name, d => d.Name) ?? prop.Name;
                            return new ValidationResult()
                            {
                                ErrorMessage = string.IsNullOrEmpty(att.ErrorMessage) ? att.GetDefaultErrorMessage(desc) : att.ErrorMessage,
                                FieldDescription = desc,
                                FieldName = prop.Name,
                                IsValid = false
                            };
                        }                    
                }
            }
            return null;
        }


        
    }
}
