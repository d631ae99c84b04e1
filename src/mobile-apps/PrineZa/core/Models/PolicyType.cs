/*
 * Policy content kinds, numbered from 1: Policy is 1, Disclosure 2.
 */
namespace PrineZa.Core.Models
{
    public enum PolicyType
    {
        Policy = 1, Disclosure = 2
    }
}
