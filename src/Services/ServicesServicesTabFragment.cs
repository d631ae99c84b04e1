/*
 * Services tab that lists supplier services with a text and category filter. Each control property
 * looks its view up in _view on every access, so the properties work only after the base class has
 * inflated the layout. Binding triggers the service load. A change to SupplierServices rebuilds
 * the list adapter and its count header. Loaded data fills the category spinner; both the
 * spinner's selection and the search button feed filter commands on the view model.
 */
using System.ComponentModel;
using System.Linq;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Services.Controls;
using SymeFen.Core.ViewModels;

namespace PrineZa.Droid.Views.Services
{
    class ServicesServicesTabFragment : RBFragment<ServicesViewModel>
    {
        public ListView ServiceListControl
        {
            get { return _view.FindViewById<ListView>(Resource.Id.MyServiceListView); }
        }

        public Spinner CategoryFilterControl
        {
            get { return _view.FindViewById<Spinner>(Resource.Id.service_category); }
        }

        public EditText FilterTextControl
        {
            get { return _view.FindViewById<EditText>(Resource.Id.filter); }
        }

        public TextView FilterButtonControl
        {
            get { return _view.FindViewById<TextView>(Resource.Id.search_button); }
        }


        public ServicesServicesTabFragment() : base(Resource.Layout.services_services_tab_view) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View v = base.OnCreateView(inflater, container, savedInstanceState);

            // The search text is read at click time and passed as the command parameter.
            FilterButtonControl.Click += (a, b) => ViewModel.FilterListByTextAndCategoryCommand.Execute(FilterTextControl.Text);

            return v;
        }

        public override void SetBinding(View v)
        {
            base.SetBinding(v);

            ViewModel.LoadSupplierServices.Execute(null);
        }


        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SupplierServices":
                    ServiceListControl.Adapter = new ServiceListAdapter(Activity, ViewModel.SupplierServices.ToList());
                    // The header shows how many services the current filtered result holds, for
                    // example "Selected Category (3)" for three items.
                    _view.FindViewById<TextView>(Resource.Id.filtered_supplier_services_count_header).Text = $"Selected Category ({ViewModel.SupplierServices.Count})";
                    break;
            }
        }

        public override void HandleLoadedData()
        {
            // Skips rebuilding when the spinner already holds as many items as there are category
            // names, which also keeps the ItemSelected handler below from being attached again. A
            // null adapter compares as unequal, so the first call always builds it.
            if (CategoryFilterControl.Adapter?.Count == ViewModel.SupplierCategoryNames.Count)
                return;
            CategoryFilterControl.Adapter = new ArrayAdapter<string>(Activity, Resource.Layout.spinner_item, ViewModel.SupplierCategoryNames);

            CategoryFilterControl.ItemSelected += (a, b) =>
            {
                var text = CategoryFilterControl.SelectedItem.ToString();
                ViewModel.CategoryChangedCommand.Execute(text);
            };
        }
    }
}
