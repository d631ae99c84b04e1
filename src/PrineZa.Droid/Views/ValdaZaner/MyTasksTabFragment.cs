/*
 * Shows the user's tasks for a chosen date range, either as a flat task list or grouped under
 * milestones. SetBinding fills the from-date spinner. Choosing a from date stores it, rebuilds the
 * to-date options and selects one; choosing a to date stores it and rebuilds the task list, so the
 * spinners drive the list through a chain of selection events. Checkbox changes go to the view
 * model asynchronously, and the list is redrawn when the view model reports that the change
 * failed. The nested adapter mixes milestone headers with task rows drawn by TaskListAdapter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.ValdaZaner.Controls;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class MyTasksTabFragment : RBFragment<MyValdaZanerViewModel>
    {
        /// <summary>
        /// Kept so that spinner positions from selection events map back to the option objects the
        /// spinner adapters were built from.
        /// </summary>
        List<MoveDateOption> _fromOptions, _toOptions;
        /// <summary>
        /// Kept so that a tapped row position can be resolved to its milestone or task.
        /// </summary>
        MilestoneTaskListAdapter _adapter;

        public MyTasksTabFragment() : base(Resource.Layout.ValdaZanerMyTasksTabFragment) { }

        ListView TaskListControl => _view.FindViewById<ListView>(Resource.Id.move_planner_my_tasks_task_list);
        Spinner FromDateControl => _view.FindViewById<Spinner>(Resource.Id.move_planer_my_tasks_from_date);
        Spinner ToDateControl => _view.FindViewById<Spinner>(Resource.Id.move_planer_my_tasks_to_date);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            view.FindViewById<Button>(Resource.Id.move_planner_my_tasks_task_style).Click += (sender, e) => ViewModel.TaskListStyle = TaskListStyles.TaskView;
            view.FindViewById<Button>(Resource.Id.move_planner_my_tasks_milestone_style).Click += (sender, e) => ViewModel.TaskListStyle = TaskListStyles.MilestoneView;
            FromDateControl.ItemSelected += (sender, e) =>
            {
                ViewModel.FromDateForTasks = _fromOptions[e.Position];
                _toOptions = ViewModel.GetToMoveOptions(ViewModel.FromDateForTasks);
                ToDateControl.Adapter = new ArrayAdapter<MoveDateOption>(Activity, Resource.Layout.layout_spinner_item, _toOptions);
                // Tries to keep the previously chosen to date; FindIndex gives -1 when that date
                // is not among the new options, and Math.Max turns -1 into the first option.
                ToDateControl.SetSelection(Math.Max(0, _toOptions.FindIndex(o => o.Date == ViewModel.ToDateForTasks.Date)));
            };
            ToDateControl.ItemSelected += (sender, e) =>
            {
                ViewModel.ToDateForTasks = _toOptions[e.Position];
                // The task list is rebuilt here and on style changes, not directly by the
                // from-date handler.
                ShowTasks();
            };
            TaskListControl.ItemClick += (sender, e) =>
            {
                var milestone = _adapter[e.Position] as Milestone;
                // A milestone header opens the milestone; a task row toggles its checkbox instead,
                // so tapping anywhere on the row acts like tapping the box.
                if (milestone != null)
                {
                    ViewModel.MilestoneItemClickedCommand.Execute(milestone);
                    return;
                }
                var checkbox = e.View.FindViewById<CheckBox>(Resource.Id.checkboxTask);
                checkbox.Checked = !checkbox.Checked;
            };

            return view;
        }

        public override void SetBinding(View v)
        {
            if (ViewModel.UserTasks == null)
                return;

            _fromOptions = ViewModel.FromMoveOptions;
            FromDateControl.Adapter = new ArrayAdapter<MoveDateOption>(Activity, Resource.Layout.layout_spinner_item, _fromOptions);
            // Uses the same fallback as the to-date spinner: a from date not found among the
            // options selects the first one.
            FromDateControl.SetSelection(Math.Max(0, _fromOptions.FindIndex(o => o.Date == ViewModel.FromDateForTasks.Date)));
        }

        void ShowTasks()
        {
            if (ViewModel.UserTasks == null)
                return;

            var milestoneView = ViewModel.TaskListStyle == TaskListStyles.MilestoneView;
            // The button for the style already shown is disabled, so only the other style can be
            // picked.
            _view.FindViewById<Button>(Resource.Id.move_planner_my_tasks_task_style).Enabled = milestoneView;
            _view.FindViewById<Button>(Resource.Id.move_planner_my_tasks_milestone_style).Enabled = !milestoneView;

            var rows = milestoneView
                ? ViewModel.GetAllMilestoneItems().SelectMany(m => new object[] { m.Key }.Concat(m.Value)).ToList()
                : ViewModel.GetAllTaskItems().Cast<object>().ToList();
            TaskListControl.Adapter = _adapter = new MilestoneTaskListAdapter(Activity, rows, SetTaskCompleted);
        }

        async void SetTaskCompleted(MyTask task, bool isCompleted)
        {
            // Picks the complete or not-complete call from the new checkbox state; when the view
            // model returns false, the list is rebuilt from view-model data rather than left as
            // the user set it.
            if (!(isCompleted ? await ViewModel.SetTaskAsComplete(task) : await ViewModel.SetTaskAsNotComplete(task)))
                ShowTasks();
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case MyValdaZanerViewModel.UserTasksPropertyName:
                    SetBinding(_view);
                    break;
                case MyValdaZanerViewModel.TaskListStylePropertyName:
                    ShowTasks();
                    break;
            }
        }

        // The milestones as headers, each followed by its tasks; the task rows are those of TaskListAdapter
        class MilestoneTaskListAdapter : BaseAdapter<object>
        {
            readonly Activity _context;
            readonly List<object> _rows;
            readonly TaskListAdapter _tasks;

            public MilestoneTaskListAdapter(Activity context, List<object> rows, Action<MyTask, bool> onTaskCheckboxSelected)
            {
                _context = context;
                _rows = rows;
                // The task adapter sees only the tasks, in row order, and the checkbox callback is
                // handed to it.
                _tasks = new TaskListAdapter(context, rows.OfType<MyTask>().ToList()) { OnTaskCheckboxSelected = onTaskCheckboxSelected };
            }

            public override object this[int position] => _rows[position];

            public override int Count => _rows.Count;

            public override long GetItemId(int position) => position;

            public override View GetView(int position, View convertView, ViewGroup parent)
            {
                if (_rows[position] is MyTask)
                    return _tasks.GetView(_rows.Take(position).OfType<MyTask>().Count(), null, parent);

                // Any row that is not a task is cast to Milestone and drawn as a header with its
                // name and date.
                var milestone = (Milestone)_rows[position];
                var view = _context.LayoutInflater.Inflate(Resource.Layout.TaskListMilestoneItemLayout, null);
                view.FindViewById<TextView>(Resource.Id.task_list_milestone_text).Text = milestone.Name;
                view.FindViewById<TextView>(Resource.Id.task_list_milestone_day).Text = milestone.Date.ToString("dd MMM yyyy");
                return view;
            }
        }
    }
}
