using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Profile
{
    public class BankingDetailsTabFragment : RBFragment<CustomerProfileViewModel>
    {
        public BankingDetailsTabFragment() : base(Resource.Layout.ProfileMyProfileBankingDetailsFragment) { }
    }
}
