using Android.App;
using Android.Content.PM;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class SupplierDetailsActivity : RBLoadingNavigationActivity<SupplierDetailsViewModel>
    {
        public SupplierDetailsActivity() : base(Resource.Layout.SupplierDetails) { }
    }
}
