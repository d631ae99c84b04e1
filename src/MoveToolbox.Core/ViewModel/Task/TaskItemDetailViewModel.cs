/*
 * Backs the add and edit screen for a single task. Assigning TaskItem keeps the caller's object as
 * the original and exposes a clone for editing, so edits stay off the original until a save
 * succeeds. Saving checks the name, skips the server when the clone still equals the original,
 * then adds or updates through the plan service. The result is either inserted into the shared
 * task list of MyValdaZanerViewModel or merged into the original. Deleting asks for confirmation,
 * calls the service and removes the original object from that list.
 */
using System;
using System.Linq;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core.Resources;

namespace PrineZa.Core.ViewModels
{
    public class TaskItemDetailViewModel : ViewModelBase
    {
        public const string TaskItemPropertyName = "TaskItem";
        /// <summary>
        /// Editable copy bound to the view. _OriginalTaskItem is the instance that was handed in,
        /// which Save merges into and Delete removes from the shared task list.
        /// </summary>
        private MyTask _TaskItem;
        private MyTask _OriginalTaskItem;
        private RelayCommand _SaveTaskItemCommand;
        private RelayCommand _DeleteTaskCommand;

        public TaskItemDetailViewModel(AnalyticsService analytics)
            : base(analytics)
        {
            
        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);

            // TaskItem must be assigned before the view appears, because IsNew is read here. For
            // existing tasks Title is not changed here.
            if (TaskItem.IsNew)
            {
                Title = "Add New Task";
            }
        }

        #region public accessors

        public MyTask TaskItem
        {
            get
            {
                return _TaskItem;
            }
            set
            {
                // The setter needs a non-null value because it clones it. The clone, not value,
                // becomes the bound TaskItem.
                _OriginalTaskItem = value;

                var tmpItem = _OriginalTaskItem.Clone();

                Set(() => TaskItem, ref _TaskItem, tmpItem);
            }
        }

        #endregion

        #region commands

        public RelayCommand SaveTaskItemCommand
        {
            get
            {
                return _SaveTaskItemCommand
                    ?? (_SaveTaskItemCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("SaveTaskItemCommand");

                        if (string.IsNullOrEmpty(_TaskItem.Name))
                        {
                            var message = GetErrorMessage(4);
                            await DialogService.ShowError(message.Message, message.Title, "OK", null);
                            return;
                        }

                        // If nothing was edited, the clone still equals the original by
                        // MyTask.Equals, so the page closes without a server call.
                        if (_OriginalTaskItem.Equals(_TaskItem))
                        {
                            NavigationService.GoBack();
                            return;
                        }

                        IsLoading = true;
                        LoadingText = GetResourceString("lblSaving");

                        try
                        {
                            var planService = SimpleIoc.Default.GetInstance<ValdaZaService>();

							EntityResultArgs<MyTask> savedTask = null;

                            // IsNew on the clone decides whether the task is added or updated.
                            if (_TaskItem.IsNew)
                            {
								savedTask = await planService.AddTask(_TaskItem);
                            }
                            else
                            {
								savedTask = await planService.UpdateTask(_TaskItem);
                            }

							if (savedTask.Error != null)
							{
								var tmpError = GetErrorMessage(1);
								await DialogService.ShowError(string.Format(tmpError.Message, ((ApiException)savedTask.Error).ApiError.Message), tmpError.Title, "OK", null);
								return;
							}

                            // For a new task, the saved result rather than the clone goes into the
                            // shared list, which is then re-sorted by DueDate so the earliest due
                            // task comes first. An edited task is instead merged into the
                            // original, so holders of that object see the server's copy.
                            if (_TaskItem.IsNew)
                            {
                                SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().UserTasks.Tasks.Add(savedTask.Result);
                                SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().UserTasks.Tasks.Sort((a, b) => a.DueDate.CompareTo(b.DueDate));
                            }
                            else
                            {
                                _OriginalTaskItem.Merge(savedTask.Result);
                            }
                            
                            NavigationService.GoBack();
                        }
                        finally
                        {
                            IsLoading = false;
                        }

                    }));
            }
        }

        public RelayCommand DeleteTaskCommand
        {
            get
            {
                return _DeleteTaskCommand
                    ?? (_DeleteTaskCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("DeleteTaskCommand");

                        var delMessage = GetErrorMessage(2);

                        var del = false;

                        // del stays false unless the dialog's callback reports Yes, so choosing No
                        // deletes nothing.
                        await DialogService.ShowMessage(delMessage.Message, delMessage.Title, "Yes", "No", (ret) => del = ret);

                        if (del)
                        {
                            IsLoading = true;
                            LoadingText = GetResourceString("lblDeleteTaskMessage");
                            try
                            {
                                var planService = SimpleIoc.Default.GetInstance<ValdaZaService>();
								var deleteResult = await planService.DeleteTask(_TaskItem);

								if (deleteResult.Error != null)
								{
									var tmpError = GetErrorMessage(3);
									await DialogService.ShowError(string.Format(tmpError.Message, ((ApiException)deleteResult.Error).ApiError.Message), tmpError.Title, "OK", null);
									return;
								}

                                // The original instance is removed, not the edited clone.
                                SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().UserTasks.Tasks.Remove(_OriginalTaskItem);

                                NavigationService.GoBack();
                            }
                            finally
                            {
                                IsLoading = false;
                            }
                        }

                    }));
            }
        }

        public bool ShowDeleteButton
		{
			get
			{
                // A task still carrying NEW_TASK_ID has not been saved yet, so there is nothing on
                // the server to delete.
                return _TaskItem.MyTaskId != MyTask.NEW_TASK_ID;
			}
		}

		#endregion

    }
}
