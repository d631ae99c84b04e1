/*
 * Lists the user's services for the current ValdaZa and forwards a tapped service, or the
 * recommended button, to view-model commands. The list adapter is rebuilt whenever CurrentValdaZa
 * changes.
 */
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.ValdaZaner.Controls;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class MyServicesTabFragment : RBFragment<MyValdaZanerViewModel>
    {
        public MyServicesTabFragment() : base(Resource.Layout.ValdaZanerMyServicesTabFragment) { }

        /// <summary>
        /// Looked up through _view on each access, so it can only be used once _view has been set.
        /// </summary>
        ListView ServiceListControl => _view.FindViewById<ListView>(Resource.Id.my_services_service_list);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // The tapped position indexes CurrentValdaZa.MyServices as read at tap time, the same
            // list that SetBinding gave the adapter.
            ServiceListControl.ItemClick += (sender, e) => ViewModel.MyServiceItemTappedCommand.Execute(ViewModel.CurrentValdaZa.MyServices[e.Position]);
            view.FindViewById<Button>(Resource.Id.my_services_recomended_button).Click += (sender, e) => ViewModel.RecommendedServicesTappedCommand.Execute(null);
            return view;
        }

        public override void SetBinding(View v)
        {
            // While CurrentValdaZa is null, the list keeps whatever adapter it had.
            if (ViewModel.CurrentValdaZa != null)
                ServiceListControl.Adapter = new ServiceListAdapter(Activity, ViewModel.CurrentValdaZa.MyServices);
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == MyValdaZanerViewModel.CurrentValdaZaPropertyName)
                SetBinding(_view);
        }
    }
}
