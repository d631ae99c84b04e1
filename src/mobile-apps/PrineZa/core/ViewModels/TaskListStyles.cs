/*
 * Chooses whether a task list shows milestones or single tasks.
 */
namespace PrineZa.Core.ViewModels
{
    public enum TaskListStyles
    {
        MilestoneView,
        TaskView
    }
}
