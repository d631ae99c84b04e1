/*
 * Supplies list rows for tasks. It shows each task's name, due date, completion checkbox and
 * reminder icon. The checkbox and the arrow image carry the row position in view tags, so the
 * handlers attached once at inflation resolve the task the row currently shows. Tapping the arrow
 * runs the task-selected command on a view model fetched from the locator. Checkbox changes are
 * reported through OnTaskCheckboxSelected, except while a row is being bound.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Core.Models;
using Newtonsoft.Json;

namespace PrineZa.Droid.Views.ValdaZaner.Controls
{
    public class TaskListAdapter : BaseAdapter<MyTask>
    {
        IEnumerable<MyTask> _tasks;
        Activity _context;
        /// <summary>
        /// Receives the task and its new checked state. Left null, checkbox changes are not
        /// reported.
        /// </summary>
        public Action<MyTask,bool> OnTaskCheckboxSelected { get; set; }

        public TaskListAdapter(Activity context, List<MyTask> tasks)
        {
            _tasks = tasks;
            _context = context;
        }

        public override MyTask this[int position]
        //  Required by BaseAdapter
        {
            // Copies the tasks into a new list on each call; positions outside the range throw
            // ArgumentOutOfRangeException.
            get { return _tasks.ToList() [position]; }
        }

        public override int Count
        //  Required by BaseAdapter
        {
            get { return _tasks.Count(); }
        }

        public override long GetItemId(int position)
        //  Required by BaseAdapter… returns the selected task’s position
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        //  Required by BaseAdapter… returns the row view
        {
            View view = convertView;

            if (view == null)
            {
                //  no view to re-use, create new
                view = _context.LayoutInflater.Inflate(Resource.Layout.MyTaskListRowCell, null);
                view.FindViewById<ImageView>(Resource.Id.moreArrow).Click += (o, e) =>
                {
                    int index = (int)((ImageView)o).GetTag(Resource.Id.moreArrow);
                    // The view model is looked up at tap time, and the task comes from the arrow's
                    // tag, which is refreshed on every bind.
                    SymeFen.App.Locator.GetViewModel<MyValdaZanerViewModel>().TaskItemSelectedCommand.Execute(this[index]);
                };
                view.FindViewById<CheckBox>(Resource.Id.checkboxTask).CheckedChange += ((object o, CompoundButton.CheckedChangeEventArgs e) =>
                {
                    // no tag while the row is being bound to its task
                    var index = ((CheckBox)o).GetTag(Resource.Id.checkboxTask);
                    // A null tag marks a bind in progress, so setting Checked during binding is
                    // not reported as a user change.
                    if(index != null && OnTaskCheckboxSelected!=null)
                        OnTaskCheckboxSelected(this[(int)index],e.IsChecked);
                });
            }

            var task = _tasks.ToList()[position];
            view.FindViewById<TextView>(Resource.Id.labelTaskDescription).Text = task.Name;
            // Formats the due date as a two-digit day, an abbreviated month name (in the current
            // culture) and a four-digit year, prefixed with "Due".
            view.FindViewById<TextView>(Resource.Id.labelTaskDueDate).Text = string.Format("Due {0}",task.DueDate.ToString("dd MMM yyyy"));
            // Cleared before Checked is assigned. Without this, binding a recycled row would
            // report a change for the task it previously showed.
            view.FindViewById<CheckBox>(Resource.Id.checkboxTask).SetTag(Resource.Id.checkboxTask, null);
            view.FindViewById<CheckBox>(Resource.Id.checkboxTask).Checked = task.IsCompleted;
            // With Clickable false, taps on the checkbox itself do not toggle it.
            view.FindViewById<CheckBox>(Resource.Id.checkboxTask).Clickable = false;
            // Invisible rather than Gone keeps the icon's space, so rows with and without
            // reminders line up.
            if(task.HasReminder)
                view.FindViewById<ImageView>(Resource.Id.imageViewReminder).Visibility = ViewStates.Visible;
            else
                view.FindViewById<ImageView>(Resource.Id.imageViewReminder).Visibility = ViewStates.Invisible;
            // Set only after Checked is assigned, so later changes report against this row's
            // position.
            view.FindViewById<CheckBox>(Resource.Id.checkboxTask).SetTag(Resource.Id.checkboxTask, position);

            view.FindViewById<ImageView>(Resource.Id.moreArrow).SetTag(Resource.Id.moreArrow, position);

            return view;
        }
    }
}
