/*
 * A budget item type adding only its own integer id to what BudgetItemBase provides.
 */
namespace PrineZa.Core.Models
{
    public class MyServiceBudget : BudgetItemBase
    {
        public int MyServiceBudgetId { get; set; }
    }
}
