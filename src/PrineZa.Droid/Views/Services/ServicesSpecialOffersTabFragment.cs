using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Services
{
    public class ServicesSpecialOffersTabFragment : RBFragment<ServicesViewModel>
    {
        public ServicesSpecialOffersTabFragment() : base(Resource.Layout.SpecialOffersFragment) { }
    }
}
