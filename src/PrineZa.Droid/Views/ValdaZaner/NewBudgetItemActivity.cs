/*
 * Creates or edits an additional move budget item. The name and the planned and actual costs are
 * loaded from the view model once, and afterwards each edit is written back, with the costs sent
 * as raw text through update commands. The menu's save and delete items run the matching commands,
 * and delete is shown only when the view model allows it.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    [Activity(ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class NewBudgetItemActivity : RBLoadingNavigationActivity<BudgetDetailItemViewModel>
    {
        public NewBudgetItemActivity() : base(Resource.Layout.ValdaZanerMoveBudgetNewBudgetItem) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            var item = ViewModel.AdditionalMoveBudgetItem;
            var description = FindViewById<EditText>(Resource.Id.new_cost_description);
            var planned = FindViewById<EditText>(Resource.Id.new_cost_planned_cost);
            var actual = FindViewById<EditText>(Resource.Id.new_cost_actual_cost);
            description.Text = item.Name;
            // 0.## prints at most two decimals and no trailing zeros; for example, 250.00 shows as
            // 250 and 99.50 as 99.5.
            planned.Text = item.PlannedPriceValue.ToString("0.##");
            actual.Text = item.ActualPriceValue.ToString("0.##");

            // The handlers are attached after the initial text is set, so filling the fields does
            // not push the loaded values back through the commands.
            description.TextChanged += (sender, e) => ViewModel.AdditionalMoveBudgetItem.Name = description.Text;
            planned.TextChanged += (sender, e) => ViewModel.UpdatePlannedPriceCommand.Execute(planned.Text);
            actual.TextChanged += (sender, e) => ViewModel.UpdateActualPriceCommand.Execute(actual.Text);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.task_detail_menu, menu);
            menu.FindItem(Resource.Id.task_detail_delete).SetVisible(ViewModel.ShowDeleteButton);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.task_detail_save)
                ViewModel.SaveAdditionalMoveBudgetCommand.Execute(null);
            else if (item.ItemId == Resource.Id.task_detail_delete)
                ViewModel.DeleteBudgetItemCommand.Execute(null);
            // The base implementation is called for every item, after save or delete has been
            // dispatched.
            return base.OnOptionsItemSelected(item);
        }
    }
}
