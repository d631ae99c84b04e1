using System;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Controls.SlidingUpPanel;

namespace PrineZa.Droid.Views.Location
{
    public class BaseListFragment : RBFragment<ExploreLocationViewModel>
    {
        public BaseListFragment(ExploreLocationViewTabs tab) : base(Resource.Layout.ExploreLocationListFragment)
        {
            Tab = tab;
        }

        public ExploreLocationViewTabs Tab { get; }

        public Action PanelExpanded { get; set; }

        public Action PanelCollapsed { get; set; }

        public SlidingUpPanelLayout Panel { get; private set; }
    }
}
