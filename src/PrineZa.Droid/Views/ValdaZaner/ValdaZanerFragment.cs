using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class ValdaZanerFragment : RBFragment<MyValdaZanerViewModel>
    {
        public ValdaZanerFragment() : base(Resource.Layout.ValdaZanerFragment) { }

        public void AddButtonClicked()
        {
        }
    }
}
