using Android.App;
using Android.Content.PM;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Services
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SpecialOfferDetailsActivity : RBLoadingNavigationActivity<SpecialOfferViewModel>
    {
        public SpecialOfferDetailsActivity() : base(Resource.Layout.SpecialOfferDetails) { }
    }
}
