using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Location
{
    public class ExploreLocationFragment : RBFragment<ExploreLocationViewModel>
    {
        public ExploreLocationFragment() : base(Resource.Layout.ExploreLocationFragment) { }

        public bool LocationFragmentWouldBeVisible => true;
    }
}
