/*
 * Provides reflection helpers that compare, copy and clone objects by their public properties,
 * plus a numeric-type test that RangeAttribute uses before parsing a value as a double and
 * checking it against inclusive bounds.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace SymeFen.Core
{
    public static class ClassExtensions
    {        
        /// <summary>
        /// Compare 2 generic objects including their properties
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="self"></param>
        /// <param name="to"></param>
        /// <returns></returns>
        public static bool ArePublicPropertiesEqueal<T>(this T self, T to, params string[] ignore) where T : class
        {
            // When either side is null the property walk is skipped and the result is a reference
            // comparison, so two nulls are equal and one null is not.
            if (self != null && to != null)
            {
                Type type = typeof(T);
                var ignoreList = new List<string>(ignore);
                return !(
                           from pi in type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                           where !ignoreList.Contains(pi.Name)
                           let selfValue = type.GetProperty(pi.Name).GetValue(self, null)
                           let toValue = type.GetProperty(pi.Name).GetValue(to, null)
                           where selfValue != toValue && (selfValue == null || !selfValue.Equals(toValue))
                           select selfValue
                       ).Any();
            }
            return self == to;
        }
        /// <summary>
        /// Copy all Properties of the same type to a new object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="dest"></param>
        /// <param name="source"></param>
        public static void CopyProperties<T>(this T dest, T source) where T : class 
        {
            // Properties are enumerated through TypeDescriptor from the source, and any carrying
            // Newtonsoft's JsonIgnore attribute are left untouched on dest.
            foreach (PropertyDescriptor property in       TypeDescriptor.GetProperties(source))
            {
                if (!property.Attributes.OfType<Newtonsoft.Json.JsonIgnoreAttribute>().Any())
                {
                    property.SetValue(dest, property.GetValue(source));
                }
            }
        }

        /// <summary>
        /// Shallow copies an object
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T CloneObject<T>(this T obj) where T : class
        {
            var type = obj.GetType();
            var properties = type.GetProperties();
            // CreateInstance with an empty member name invokes the runtime type's parameterless
            // constructor, so the clone has obj's concrete type even when T is a base type.
            var item = (T)type.InvokeMember("", BindingFlags.CreateInstance, null, obj, null);
            foreach (var property in properties)
            {
                // Read-only properties are skipped, and reference-typed values are assigned as
                // they are, so the clone shares those objects with the original.
                if (property.CanWrite)
                    property.SetValue(item, property.GetValue(obj, null), null);
            }
            return item;
        }

        /// <summary>
        /// Evaluates if the object it a numeric type (int,double,decimal,float, etc).
        /// </summary>
        /// <param name="o"></param>
        /// <returns></returns>
        public static bool IsNumericType(this object o)
        {
            // Only the integral and floating types listed count as numeric; Char, Boolean and
            // every other type code return false.
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.Byte:
                case TypeCode.SByte:
                case TypeCode.UInt16:
                case TypeCode.UInt32:
                case TypeCode.UInt64:
                case TypeCode.Int16:
                case TypeCode.Int32:
                case TypeCode.Int64:
                case TypeCode.Decimal:
                case TypeCode.Double:
                case TypeCode.Single:
                    return true;
                default:
                    return false;
            }
        }
    }
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter)]
    public class RangeAttribute : ValidationAttribute
    {
        public RangeAttribute() : base(string.Empty) { }
        
        /// <summary>
        /// Both bounds default to 0, so until they are set only a value of zero passes.
        /// </summary>
        public double MinValue = 0;
        public double MaxValue = 0;

        public override bool IsValid(object obj)
        {
            if (obj == null)
                return false;

            // See if type is numeric.
            if (!obj.IsNumericType())
                return false;

            if (obj.IsNumericType() == true)
            {
                // The value is round-tripped through its string form to get a double; with
                // MinValue 1 and MaxValue 10, an int 10 becomes 10.0 and passes, while 10.5 fails.
                double testVal = double.Parse(obj.ToString());
                // check min and max values
                if (testVal >= MinValue && testVal <= MaxValue)
                    return true;

                return false;
            }

            return false;
        }

        public override string GetDefaultErrorMessage(string param)
        {
            return string.Format("{0} must be between the range of {1} and {2}.", param, MinValue, MaxValue);
        }
    }




}
