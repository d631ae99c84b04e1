using Android.App;
using Android.Content.PM;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class MyServicesSuppliersRateSupplierActivity : RBLoadingNavigationActivity<RateSupplierViewModel>
    {
        public MyServicesSuppliersRateSupplierActivity() : base(Resource.Layout.MyServicesSuppliersRateSuppliers) { }
    }
}
