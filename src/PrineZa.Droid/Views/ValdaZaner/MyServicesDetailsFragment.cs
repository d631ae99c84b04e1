using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class MyServicesDetailsFragment : RBFragment<MyServiceItemViewModel>
    {
        public MyServicesDetailsFragment() : base(Resource.Layout.MyServicesServiceItemDetailsLayout) { }
    }
}
