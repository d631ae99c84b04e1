/*
 * Lists the two help tabs: customer support and FAQ.
 */
using GalaSoft.MvvmLight.Command;

namespace PrineZa.Core.ViewModels
{
    public enum HelpTabItems
    {
        CustomerSupport,
        Faq
    }
}
