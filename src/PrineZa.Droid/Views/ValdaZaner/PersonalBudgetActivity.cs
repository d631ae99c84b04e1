/*
 * Edits the personal budget amount. The field is filled from the view model on creation and read
 * only when save is chosen, at which point its raw text is passed to the save command. The shared
 * menu is shown with delete hidden.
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
    public class PersonalBudgetActivity : RBLoadingNavigationActivity<PersonalBudgetViewModel>
    {
        public PersonalBudgetActivity() : base(Resource.Layout.ValdaZanerMoveBudgetPersonalBudget) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // Formatted with 0.##, so a whole amount shows without decimals and any fraction shows
            // at most two digits.
            FindViewById<EditText>(Resource.Id.personal_budget_amount).Text = ViewModel.ValdaZa.PersonalBudgetAmountValue.ToString("0.##");
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.task_detail_menu, menu);
            menu.FindItem(Resource.Id.task_detail_delete).SetVisible(false);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.task_detail_save)
                ViewModel.SavePersonalBudgetCommand.Execute(FindViewById<EditText>(Resource.Id.personal_budget_amount).Text);
            return base.OnOptionsItemSelected(item);
        }
    }
}
