/*
 * Lists three MyValdaZaner tabs: services, tasks and move budget.
 */
using GalaSoft.MvvmLight.Command;

namespace PrineZa.Core.ViewModels
{
    public enum MyValdaZanerTabItems
    {
        MyServices,
        MyTasks,
        MoveBudget
    }
}
