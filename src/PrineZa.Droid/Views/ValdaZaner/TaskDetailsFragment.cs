using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class TaskDetailsFragment : RBFragment<TaskItemDetailViewModel>
    {
        public TaskDetailsFragment() : base(Resource.Layout.ValdaZanerMyTasksTaskDetails) { }
    }
}
