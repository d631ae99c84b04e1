/*
 * Edits a milestone's name and date. Edits are pushed into ViewModel.MilestoneItem as they happen,
 * and SetBinding writes the current values back into the views. The options menu's save and delete
 * items run the view model's commands. View-model flags decide whether the name is editable and
 * which menu items are visible.
 */
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class MilestoneDetailsFragment : RBFragment<MilestoneItemDetailViewModel>
    {
        public MilestoneDetailsFragment() : base(Resource.Layout.ValdaZanerMyTaksMilestoneDetails) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var name = view.FindViewById<EditText>(Resource.Id.milestone_details_milestone_name);
            // Every keystroke writes the whole text back, so the model always holds the visible
            // name and saving needs no separate read of the field.
            name.TextChanged += (sender, e) => ViewModel.MilestoneItem.Name = name.Text;
            // Date picking is handed to TaskDetailsFragment.BindDate with a getter and a setter
            // over the milestone's date.
            TaskDetailsFragment.BindDate(view.FindViewById<TextView>(Resource.Id.milestone_details_milestone_date), () => ViewModel.MilestoneItem.Date, date => ViewModel.MilestoneItem.Date = date);

            return view;
        }

        public override void SetBinding(View v)
        {
            var name = v.FindViewById<EditText>(Resource.Id.milestone_details_milestone_name);
            name.Text = ViewModel.MilestoneItem.Name;
            name.Enabled = ViewModel.AllowNameEdit;
            // Formatted as a two-digit day, abbreviated month name and four-digit year.
            v.FindViewById<TextView>(Resource.Id.milestone_details_milestone_date).Text = ViewModel.MilestoneItem.Date.ToString("dd MMM yyyy");
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.task_detail_menu, menu);
            menu.FindItem(Resource.Id.task_detail_save).SetVisible(ViewModel.ShowSaveButton);
            menu.FindItem(Resource.Id.task_detail_delete).SetVisible(ViewModel.ShowDeleteButton);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The keyboard is hidden for any menu item before dispatch; unknown items return false
            // so that Android's normal menu handling continues.
            TryHideKeyboard();
            if (item.ItemId == Resource.Id.task_detail_save)
                ViewModel.SaveMilestoneItemCommand.Execute(null);
            else if (item.ItemId == Resource.Id.task_detail_delete)
                ViewModel.DeleteMilestoneCommand.Execute(null);
            else
                return false;
            return true;
        }
    }
}
