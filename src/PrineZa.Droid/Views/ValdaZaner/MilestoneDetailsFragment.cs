using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class MilestoneDetailsFragment : RBFragment<MilestoneItemDetailViewModel>
    {
        public MilestoneDetailsFragment() : base(Resource.Layout.ValdaZanerMyTaksMilestoneDetails) { }
    }
}
