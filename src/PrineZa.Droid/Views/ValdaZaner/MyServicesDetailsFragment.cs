/*
 * Edits one of the user's services in two switchable panes, details and suppliers. Text edits are
 * pushed to the view model as they happen, with the cost fields going through update commands that
 * receive the raw text. The tab buttons only set view-model flags. The change handler then redraws
 * just the affected part: the whole form, the tab state or the supplier list. Saving happens only
 * from the menu's save item.
 */
using System.ComponentModel;
using System.Linq;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.ValdaZaner.Controls;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class MyServicesDetailsFragment : RBFragment<MyServiceItemViewModel>
    {
        public MyServicesDetailsFragment() : base(Resource.Layout.MyServicesServiceItemDetailsLayout) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            // Set before the base builds the view, so the details pane is selected each time the
            // fragment's view is created.
            ViewModel.DetailsViewVisible = true;
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var description = view.FindViewById<EditText>(Resource.Id.my_service_details_description);
            description.TextChanged += (sender, e) => ViewModel.MyServiceItem.Description = description.Text;
            var notes = view.FindViewById<EditText>(Resource.Id.my_service_details_notes);
            notes.TextChanged += (sender, e) => ViewModel.MyServiceItem.Note = notes.Text;
            var planned = view.FindViewById<EditText>(Resource.Id.my_service_details_planned_cost);
            // Costs are passed as raw text and parsing is left to the command, so partial input,
            // such as an empty field, still reaches it.
            planned.TextChanged += (sender, e) => ViewModel.UpdatePlannedPriceCommand.Execute(planned.Text);
            var actual = view.FindViewById<EditText>(Resource.Id.my_service_details_actual_cost);
            actual.TextChanged += (sender, e) => ViewModel.UpdateActualPriceCommand.Execute(actual.Text);
            view.FindViewById<Button>(Resource.Id.my_service_details_remove_button).Click += (sender, e) => ViewModel.DeleteServiceItemCommand.Execute(null);
            // These only set view-model flags; the panes switch when the matching property change
            // reaches HandleViewModelChanged.
            view.FindViewById<Button>(Resource.Id.my_service_details_details_tab).Click += (sender, e) => ViewModel.DetailsViewVisible = true;
            view.FindViewById<Button>(Resource.Id.my_service_details_suppliers_tab).Click += (sender, e) => ViewModel.SuppliersViewVisible = true;

            return view;
        }

        public override void SetBinding(View v)
        {
            var service = ViewModel.MyServiceItem;
            v.FindViewById<TextView>(Resource.Id.my_service_details_summary).Text = service.SupplierServiceSummary;
            v.FindViewById<EditText>(Resource.Id.my_service_details_description).Text = service.Description;
            v.FindViewById<EditText>(Resource.Id.my_service_details_notes).Text = service.Note;
            // A null price leaves the field empty; 0.## drops trailing zeros, so 12.50 shows as
            // 12.5 and 12.00 as 12.
            v.FindViewById<EditText>(Resource.Id.my_service_details_planned_cost).Text = service.Budget.PlannedPrice?.ToString("0.##");
            v.FindViewById<EditText>(Resource.Id.my_service_details_actual_cost).Text = service.Budget.ActualPrice?.ToString("0.##");
            ShowTab(v);
            ShowSuppliers(v);
        }

        void ShowSuppliers(View v)
        {
            // The list is left unchanged while no suppliers are loaded; otherwise a new adapter is
            // built from a ToList copy of the sequence.
            if (ViewModel.AvailableSuppliers != null)
                v.FindViewById<ListView>(Resource.Id.my_services_suppliers_list).Adapter = new SupplierListAdapter(Activity, ViewModel.AvailableSuppliers.ToList());
        }

        void ShowTab(View v)
        {
            // The button of the visible pane is disabled so that only the other pane can be
            // chosen; only DetailsViewVisible is read, so the suppliers pane shows whenever it is
            // false.
            v.FindViewById<Button>(Resource.Id.my_service_details_details_tab).Enabled = !ViewModel.DetailsViewVisible;
            v.FindViewById<Button>(Resource.Id.my_service_details_suppliers_tab).Enabled = ViewModel.DetailsViewVisible;
            v.FindViewById<View>(Resource.Id.my_service_details_details).Visibility = ViewModel.DetailsViewVisible ? ViewStates.Visible : ViewStates.Gone;
            v.FindViewById<View>(Resource.Id.my_services_suppliers_list).Visibility = ViewModel.DetailsViewVisible ? ViewStates.Gone : ViewStates.Visible;
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes that arrive while the fragment is not visible are dropped, not queued.
            if (!IsVisible)
                return;

            switch (e.PropertyName)
            {
                case MyServiceItemViewModel.MyServiceItemPropertyName:
                    SetBinding(_view);
                    break;
                case MyServiceItemViewModel.DetailsViewVisiblePropertyName:
                case MyServiceItemViewModel.SuppliersViewVisiblePropertyName:
                    ShowTab(_view);
                    break;
                case MyServiceItemViewModel.AvailableSuppliersPropertyName:
                    ShowSuppliers(_view);
                    break;
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.task_detail_menu, menu);
            // The shared task menu is reused with delete hidden, which leaves save as the only
            // item this fragment handles.
            menu.FindItem(Resource.Id.task_detail_delete).SetVisible(false);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId != Resource.Id.task_detail_save)
                return false;

            TryHideKeyboard();
            ViewModel.SaveBudgetItemCommand.Execute(null);
            return true;
        }
    }
}
