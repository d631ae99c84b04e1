/*
 * Edits one task item: each field writes straight into ViewModel.TaskItem as it changes,
 * SetBinding copies the item's values back into the fields, and the options menu saves or deletes
 * through the view model's commands. OnCreateView attaches the change handlers and the due-date
 * picker. Each handler looks up ViewModel.TaskItem when its event fires, so if the item is
 * replaced, later edits go to the new item. If SetBinding runs after the handlers are attached,
 * setting a field's text raises TextChanged, which writes the same value back to the item.
 */
using System;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class TaskDetailsFragment : RBFragment<TaskItemDetailViewModel>
    {
        public TaskDetailsFragment() : base(Resource.Layout.ValdaZanerMyTasksTaskDetails) { }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            var name = view.FindViewById<EditText>(Resource.Id.task_details_task_name);
            // The handler reads name.Text rather than the event args, so the whole current text is
            // stored on every keystroke.
            name.TextChanged += (sender, e) => ViewModel.TaskItem.Name = name.Text;
            var note = view.FindViewById<EditText>(Resource.Id.task_details_note);
            note.TextChanged += (sender, e) => ViewModel.TaskItem.Note = note.Text;
            view.FindViewById<CheckBox>(Resource.Id.task_details_complete).CheckedChange += (sender, e) => ViewModel.TaskItem.IsCompleted = e.IsChecked;
            // The getter and setter lambdas let BindDate read the due date when the field is
            // tapped, not when the view is created.
            BindDate(view.FindViewById<TextView>(Resource.Id.task_details_due_date), () => ViewModel.TaskItem.DueDate, date => ViewModel.TaskItem.DueDate = date);

            return view;
        }

        // a tap on the date field opens a date picker; the picked date is shown in the field and handed on
        internal static void BindDate(TextView field, Func<DateTimeOffset> date, Action<DateTime> picked)
        {
            // The due date is read on each tap, so the picker opens on the item's current value,
            // including one set by an earlier pick.
            field.Click += (sender, e) =>
            {
                var current = date();
                // Android's DatePickerDialog counts months from zero, so Month - 1 is passed:
                // March (Month 3) opens as month index 2.
                new DatePickerDialog(field.Context, (s, d) =>
                {
                    picked(d.Date);
                    // This uses the same "dd MMM yyyy" format as SetBinding, so a picked date
                    // looks the same as a loaded one.
                    field.Text = d.Date.ToString("dd MMM yyyy");
                }, current.Year, current.Month - 1, current.Day).Show();
            };
        }

        public override void SetBinding(View v)
        {
            var task = ViewModel.TaskItem;
            v.FindViewById<EditText>(Resource.Id.task_details_task_name).Text = task.Name;
            v.FindViewById<EditText>(Resource.Id.task_details_note).Text = task.Note;
            v.FindViewById<CheckBox>(Resource.Id.task_details_complete).Checked = task.IsCompleted;
            v.FindViewById<TextView>(Resource.Id.task_details_due_date).Text = task.DueDate.ToString("dd MMM yyyy");
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.task_detail_menu, menu);
            // The delete item's visibility is fixed from ShowDeleteButton when the menu is built.
            menu.FindItem(Resource.Id.task_detail_delete).SetVisible(ViewModel.ShowDeleteButton);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // The keyboard is hidden for every menu item, including items this method declines.
            TryHideKeyboard();
            if (item.ItemId == Resource.Id.task_detail_save)
                ViewModel.SaveTaskItemCommand.Execute(null);
            else if (item.ItemId == Resource.Id.task_detail_delete)
                ViewModel.DeleteTaskCommand.Execute(null);
            else
                return false;
            // True tells Android the item was handled; the false branch above leaves unknown items
            // to other handlers.
            return true;
        }
    }
}
