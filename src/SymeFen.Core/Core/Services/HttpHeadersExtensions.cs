/*
 * Replaces a header's values with a single value, added without format validation.
 */
using System.Net.Http.Headers;

namespace SymeFen.Core
{
    public static class HttpHeadersExtensions
    {
        public static void AddOrUpdate(this HttpHeaders headers, string name, string value)
        {
            headers.Remove(name);
            headers.TryAddWithoutValidation(name, value);
        }
    }
}
