using Android.App;
using Android.Content.PM;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Profile
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class BankingDetailsActivity : RBLoadingNavigationActivity<BankDetailItemViewModel>
    {
        public BankingDetailsActivity() : base(Resource.Layout.ProfileMyProfileBankingDetailsActivity) { }
    }
}
