using System.Text.RegularExpressions;

namespace SymeFen
{
    public static class StringExtensions
    {
        /// <summary>
        /// "HeadOfHousehold" becomes "Head Of Household"
        /// </summary>
        public static string ConvertCamelCaseToSpace(this string value)
        {
            return Regex.Replace(value, "(?<=[a-z0-9])(?=[A-Z])|(?<=[A-Z])(?=[A-Z][a-z])", " ");
        }

        /// <summary>
        /// "Head Of Household" becomes "HeadOfHousehold"
        /// </summary>
        public static string ConvertSpaceToCamelCase(this string value)
        {
            return value.Replace(" ", "");
        }
    }
}
