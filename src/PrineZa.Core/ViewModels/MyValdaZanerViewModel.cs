/*
 * Backs a three-tab screen (services, tasks and milestones, move budget). It caches a UserTasks
 * object and a ValdaZa object fetched from ValdaZaService, which is resolved from
 * SimpleIoc.Default on each use, and exposes filtered and grouped views of them to the bound
 * pages. Load commands fetch only while their cached object is null and otherwise just raise
 * PropertyChanged, while refresh commands always fetch, and ResetViewModel clears both caches so
 * the next load goes back to the service. Item commands store the chosen or newly built item on
 * another view model taken from SimpleIoc before navigating by page key, so the target page finds
 * its data when it appears. Several task and milestone helpers dereference UserTasks or
 * CurrentValdaZa, so the matching load must have succeeded first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using GalaSoft.MvvmLight.Command;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.Resources;
using SymeFen.Core.Services;
using SymeFen.Core.ViewModels;

namespace PrineZa.Core.ViewModels
{
    /// <summary>
    /// Tab visibility, the task date window, the two cached data objects and the commands all live
    /// on this one instance. Each command field starts null, and its property creates the
    /// RelayCommand on first read and returns that same instance afterwards.
    /// </summary>
    public class MyValdaZanerViewModel : TabBarViewModelBase
    {
        /// <summary>
        /// Name strings passed to RaisePropertyChanged when a cached object is kept but its
        /// contents change, so bindings read it again.
        /// </summary>
        public const string UserTasksPropertyName = "UserTasks";
        /// <summary>
        /// Null means tasks and milestones have not been fetched.
        /// LoadTasksAndMilestonesCommandInternal treats that as its cue to call the service, and
        /// ResetViewModel sets it back to null.
        /// </summary>
        private UserTasks _UserTasks;

        public const string IsMyServicesVisiblePropertyName = "IsMyServicesVisible";
        private bool _IsMyServicesVisible = false;

        public const string IsMyTasksVisiblePropertyName = "IsMyTasksVisible";
        private bool _IsMyTasksVisible = false;

        public const string IsMoveBudgetVisiblePropertyName = "IsMoveBudgetVisible";
        /// <summary>
        /// The budget tab is the visible one at start and after ResetViewModel.
        /// TabItemChangedCommand leaves exactly one of the three flags true for each tab value it
        /// recognises.
        /// </summary>
        private bool _IsMoveBudgetVisible = true;

        #region TabItemChangedCommand

        private RelayCommand<int> _TabItemChangedCommand;

        #endregion

        public const string FromDateForTasksPropertyName = "FromDateForTasks";
        /// <summary>
        /// Lower bound of the due-date window used by every task filter. Both bounds are inclusive.
        /// </summary>
        private MoveDateOption _FromDateForTasks;

        public const string ToDateForTasksPropertyName = "ToDateForTasks";
        private MoveDateOption _ToDateForTasks;

        #region LoadTasksAndMilestonesCommand

        private RelayCommand _LoadTasksAndMilestonesCommand;

        #endregion

        #region RefreshTasksAndMilestonesCommand

        private RelayCommand _RefreshTasksAndMilestonesCommand;

        #endregion

        #region AddNewTaskCommand

        private RelayCommand _AddNewTaskCommand;

        #endregion

        #region TaskItemSelectedCommand

        private RelayCommand<MyTask> _TaskItemSelectedCommand;

        #endregion

        #region AddNewMilestoneCommand

        private RelayCommand _AddNewMilestoneCommand;

        #endregion

        #region MilestoneItemClickedCommand

        private RelayCommand<Milestone> _MilestoneItemClickedCommand;

        #endregion

        public const string CurrentValdaZaPropertyName = "CurrentValdaZa";
        /// <summary>
        /// Budget and services data. Null means not loaded, which LoadBudgetCommand checks before
        /// fetching.
        /// </summary>
        private ValdaZa _CurrentValdaZa;

        /// <summary>
        /// Opens the window at its widest, DefaultMinDate to DefaultMaxDate, so no task is filtered
        /// out until a date is picked. The empty Name matches the blank first entry that
        /// GetDefaultMoveDateOptions builds.
        /// </summary>
        public MyValdaZanerViewModel(AnalyticsService analytics) : base(analytics)
        {
            FromDateForTasks = new MoveDateOption { Name = "", Date = DefaultMinDate };
            ToDateForTasks = new MoveDateOption { Name = "", Date = DefaultMaxDate };
        }

        /// <summary>
        /// Adds nothing beyond the base behaviour.
        /// </summary>
        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        /// <summary>
        /// Backing fields are written directly, so no PropertyChanged is raised for the cached
        /// objects or the tab flags. Only the date window goes through its setters. With both
        /// caches null again, the next LoadTasksAndMilestonesCommand and LoadBudgetCommand fetch
        /// from the service. ServiceListOrder and TaskListStyle keep their values.
        /// </summary>
        public override void ResetViewModel()
        {
            _UserTasks = null;
            _CurrentValdaZa = null;

            _IsMyServicesVisible = false;
            _IsMyTasksVisible = false;
            _IsMoveBudgetVisible = true;

            FromDateForTasks = new MoveDateOption { Name = "", Date = DefaultMinDate };
            ToDateForTasks = new MoveDateOption { Name = "", Date = DefaultMaxDate };

            base.ResetViewModel();
        }

        /// <summary>
        /// Set, from MvvmLight's ObservableObject, raises PropertyChanged only when the new value
        /// is not equal to the stored one. For that reason, in-place changes to the object are
        /// followed elsewhere by an explicit RaisePropertyChanged.
        /// </summary>
        public UserTasks UserTasks
        {
            get
            {
                return _UserTasks;
            }
            set
            {
                Set(() => this.UserTasks, ref _UserTasks, value);
            }
        }

        public bool IsMyServicesVisible
        {
            get
            {
                return _IsMyServicesVisible;
            }
            set
            {
                Set(() => this.IsMyServicesVisible, ref _IsMyServicesVisible, value);
            }
        }
        public bool IsMyTasksVisible
        {
            get
            {
                return _IsMyTasksVisible;
            }
            set
            {
                Set(() => this.IsMyTasksVisible, ref _IsMyTasksVisible, value);
            }
        }

        public bool IsMoveBudgetVisible
        {
            get
            {
                return _IsMoveBudgetVisible;
            }
            set
            {
                Set(() => this.IsMoveBudgetVisible, ref _IsMoveBudgetVisible, value);
            }
        }
     
        /// <summary>
        /// Maps a tab index onto MyValdaZanerTabItems. Enum.IsDefined drops any int with no
        /// matching member and leaves the flags as they were. For example, the index of MyTasks
        /// sets IsMyTasksVisible true and the other two false.
        /// </summary>
        public RelayCommand<int> TabItemChangedCommand
        {
            get
            {
                return _TabItemChangedCommand ?? (_TabItemChangedCommand = new RelayCommand<int>(
                    index =>
                    {
                        Analytics.Checkpoint("TabItemChangedCommand");
                        if (Enum.IsDefined(typeof(MyValdaZanerTabItems), index))
                        {
                            switch ((MyValdaZanerTabItems)index)
                            {
                                case MyValdaZanerTabItems.MyServices:
                                    this.IsMyServicesVisible = true;
                                    this.IsMyTasksVisible = false;
                                    this.IsMoveBudgetVisible = false;
                                    break;

                                case MyValdaZanerTabItems.MyTasks:
                                    this.IsMyServicesVisible = false;
                                    this.IsMyTasksVisible = true;
                                    this.IsMoveBudgetVisible = false;
                                    break;

                                case MyValdaZanerTabItems.MoveBudget:
                                    this.IsMyServicesVisible = false;
                                    this.IsMyTasksVisible = false;
                                    this.IsMoveBudgetVisible = true;
                                    break;

                                default:
                                    break;

                            }
                        }
                    }
                ));
            }
        }

        #region Move Tasks

        /// <summary>
        /// Returns the tasks whose DueDate lies in the window, both ends included, or an empty list
        /// when nothing is loaded. With From = 1 May and To = 10 May, both at midnight, tasks due
        /// at midnight on 1 May and on 10 May are kept and a task due 11 May is not.
        /// </summary>
        public List<MyTask> GetAllTaskItems()
        {
            if (UserTasks == null)
            {
                return new List<MyTask>();
            }
            return  UserTasks.AllTasks.Where(t => t.DueDate >= FromDateForTasks.Date && t.DueDate <= ToDateForTasks.Date).ToList();
        }

        /// <summary>
        /// Applies the same inclusive window as GetAllTaskItems to UserTasks.CompletedTasks.
        /// </summary>
        public List<MyTask> GetCompleteTaskItems()
        {
            if (UserTasks == null)
            {
                return new List<MyTask>();
            }

            return UserTasks.CompletedTasks.Where(t => t.DueDate >= FromDateForTasks.Date && t.DueDate <= ToDateForTasks.Date).ToList();
        }
        /// <summary>
        /// Applies the same inclusive window to UserTasks.IncompletedTasks.
        /// </summary>
        public List<MyTask> GetIncompleteTaskItems()
        {
            if (UserTasks == null)
            {
                return new List<MyTask>();
            }

            return UserTasks.IncompletedTasks.Where(t => t.DueDate >= FromDateForTasks.Date && t.DueDate <= ToDateForTasks.Date).ToList();
        }

        public MoveDateOption FromDateForTasks
        {
            get
            {
                return _FromDateForTasks;
            }
            set
            {
                Set(() => this.FromDateForTasks, ref _FromDateForTasks, value);
            }
        }

        public MoveDateOption ToDateForTasks
        {
            get
            {
                return _ToDateForTasks;
            }
            set
            {
                Set(() => this.ToDateForTasks, ref _ToDateForTasks, value);
            }
        }

        /// <summary>
        /// Options for the lower bound: a blank entry carrying DefaultMinDate, meaning no lower
        /// limit, followed by every milestone. The list is rebuilt on each read and needs UserTasks
        /// loaded.
        /// </summary>
        public List<MoveDateOption> FromMoveOptions
        {
            get
            {
                return GetDefaultMoveDateOptions(DefaultMinDate);
            }
        }

        /// <summary>
        /// Options for the upper bound once a lower bound is chosen. With no lower bound, or the
        /// blank one, every milestone is offered; otherwise only milestones on a later day are.
        /// Example: milestones on 1 May and 10 May with From = 1 May give [blank, 10 May]. The
        /// blank carries DefaultMaxDate, so picking it removes the upper limit.
        /// </summary>
        public List<MoveDateOption> GetToMoveOptions(MoveDateOption item)
        {
            // The == test works because DefaultMinDate always yields the same DateTime value and
            // DateTime compares by value.
            if (item == null || item.Date == DefaultMinDate)
            {
                return GetDefaultMoveDateOptions(DefaultMaxDate);
            }

            // Both sides are cut to the day, so a milestone later on the same day as the lower
            // bound is not offered. This path needs UserTasks loaded.
            var options = UserTasks.Milestones.Where(t => t.Date.Date > item.Date.Date)
                                              .Select(t => new MoveDateOption { Date = t.Date.Date, Name = t.Name })
                                              .ToList();
            options.Insert(0, new MoveDateOption { Date = DefaultMaxDate, Name = "" });

            return options;
        }

        /// <summary>
        /// Shared by both bounds: dateForBlank decides whether the blank first entry means no lower
        /// limit or no upper limit. Milestone dates are truncated to midnight and kept in the
        /// current order of UserTasks.Milestones.
        /// </summary>
        private List<MoveDateOption> GetDefaultMoveDateOptions(DateTime dateForBlank)
        {
            var options = UserTasks.Milestones.Select(t => new MoveDateOption { Name = t.Name, Date = t.Date.Date })
                                              .ToList();
            options.Insert(0, new MoveDateOption { Date = dateForBlank, Name = "" });

            return options;
        }

        /// <summary>
        /// One month above DateTime.MinValue. It is recomputed on each read but is always the same
        /// value.
        /// </summary>
        private DateTime DefaultMinDate
        {
            get
            {
                return DateTime.MinValue.AddMonths(1);
            }
        }

        /// <summary>
        /// One month below DateTime.MaxValue, used as the open upper end of the window.
        /// </summary>
        private DateTime DefaultMaxDate
        {
            get
            {
                return DateTime.MaxValue.AddMonths(-1);
            }
        }

        #endregion

        /// <summary>
        /// The async lambda becomes an async void action, so Execute returns at the first await and
        /// the load continues in the background.
        /// </summary>
        public RelayCommand LoadTasksAndMilestonesCommand
        {
            get
            {
                return _LoadTasksAndMilestonesCommand ?? (_LoadTasksAndMilestonesCommand = new RelayCommand(async () =>
                    {
                        Analytics.Checkpoint("LoadTasksAndMilestonesCommand");
                        await LoadTasksAndMilestonesCommandInternal();
                    }
                ));
            }
        }

        /// <summary>
        /// Fetches only while UserTasks is null. Otherwise it raises a UserTasks change so bound
        /// lists refresh from the cache without a network call. On a service error the error is
        /// queued and UserTasks stays null, so the next call tries again. Notifications and the
        /// wishlist count are reloaded whether or not the fetch failed. The finally block clears
        /// IsLoading even if the call throws.
        /// </summary>
        internal async Task LoadTasksAndMilestonesCommandInternal()
        {
            if (UserTasks == null)
            {
                IsLoading = true;
                LoadingText = GetCommonResourceString("loadingData");
                try
                {
                    var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().GetTasksAndMileStones();
                    if (result.Error != null)
                    {
                        AddToErrorMessageList(result.Error as ApiException);
                    }
                    else
                    {
                        // update we data from cloud
                        UserTasks = result.Result;
                    }
                    LoadNotifciationsAndWishlistCountInternal();
                }
                finally
                {
                    IsLoading = false;
                }
            }
            else
            {
                RaisePropertyChanged(UserTasksPropertyName);
            }
        }

        /// <summary>
        /// Always fetches. Clearing UserTasks first makes bindings show the empty state, and if the
        /// service reports an error it stays null, so a later load retries. Unlike the load path,
        /// it does not switch IsLoading on or set LoadingText, though it still sets IsLoading false
        /// at the end.
        /// </summary>
        public RelayCommand RefreshTasksAndMilestonesCommand
        {
            get
            {
                return _RefreshTasksAndMilestonesCommand ?? (_RefreshTasksAndMilestonesCommand = new RelayCommand(async () =>
                    {
                        Analytics.Checkpoint("RefreshTasksAndMilestonesCommand");
                        UserTasks = null;

                        // always refresh data
                        try
                        {
                            var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().GetTasksAndMileStones();
                            if (result.Error != null)
                            {
                                AddToErrorMessageList(result.Error as ApiException);
                            }
                            else
                            {
                                // update new data
                                UserTasks = result.Result;
                            }
                            LoadNotifciationsAndWishlistCountInternal();
                        }
                        finally
                        {
                            IsLoading = false;
                        }
                    }
                ));
            }
        }

        /// <summary>
        /// Builds an unsaved task marked with MyTask.NEW_TASK_ID, due today at midnight, for the
        /// current move. It is stored on TaskItemDetailViewModel before navigating so the detail
        /// page opens on it. CustomerProfile.CurrentMove must be set, since its MoveId is read.
        /// </summary>
        public RelayCommand AddNewTaskCommand
        {
            get
            {
                return _AddNewTaskCommand ?? (_AddNewTaskCommand = new RelayCommand(
                    () =>
                    {
                        Analytics.Checkpoint("AddNewTaskCommand");
                        SimpleIoc.Default.GetInstance<TaskItemDetailViewModel>().TaskItem = new MyTask
                        {
                            MyTaskId = MyTask.NEW_TASK_ID,
                            MoveId = CustomerProfile.CurrentMove.MoveId,
                            Name = string.Empty,
                            DueDate = DateTime.Now.Date,
                            IsCompleted = false,
                            Note = string.Empty,
                            NotificationWasSend = false
                        };
                        NavigationService.NavigateTo("TaskItemDetailView");
                    }
                ));
            }
        }

        /// <summary>
        /// Hands over the tapped task object itself, so changes made through the detail view model
        /// apply to this same instance.
        /// </summary>
        public RelayCommand<MyTask> TaskItemSelectedCommand
        {
            get
            {
                return _TaskItemSelectedCommand ?? (_TaskItemSelectedCommand = new RelayCommand<MyTask>(
                    item =>
                    {
                        Analytics.Checkpoint("TaskItemSelectedCommand");
                        SimpleIoc.Default.GetInstance<TaskItemDetailViewModel>().TaskItem = item;
                        NavigationService.NavigateTo("TaskItemDetailView");
                    }
                ));
            }
        }

        /// <summary>
        /// Indexes UserTasks.Tasks, not the date-filtered lists, so the caller must pass a position
        /// in that collection. An index at or beyond its Count returns false with no dialog. The
        /// user is asked to confirm, and only a yes leads to the delete call. True is returned only
        /// after the service succeeds and the task is removed from the UserTasks of the
        /// MyValdaZanerViewModel resolved from SimpleIoc.
        /// </summary>
        public async Task<bool> DeleteTaskFromList(int index)
        {
            if (index < UserTasks.Tasks.Count)
            {
                var task = UserTasks.Tasks[index];
                var msg = GetErrorMessage(ErrorMessageType.deleteTaskConfirm.GetHashCode());

                bool del = false;
                // The callback stores the answer in del, and the code reads it after the await. It
                // therefore relies on the callback having run by the time ShowMessage completes.
                await DialogService.ShowMessage(msg.Message, msg.Title, "Yes", "No", r => del = r);

                if (del)
                {
                    IsLoading = true;
                    LoadingText = GetResourceString("lblDeleteTaskMessage");

                    try
                    {
                        // The task taken from the list before the dialog opened is the one sent
                        // for deletion.
                        var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().DeleteTask(task);
                        if (result.Error != null)
                        {
                            // The error text format receives the API error message as its first
                            // argument.
                            var m = GetErrorMessage(ErrorMessageType.errorDeletingTask.GetHashCode());
                            await DialogService.ShowError(String.Format(m.Message, (result.Error as ApiException).ApiError.Message), m.Title, "OK", null);
                            return false;
                        }
                        // update new data
                        SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().UserTasks.Tasks.Remove(task);
                        // refresh wish list and notifications
                        LoadNotifciationsAndWishlistCountInternal();
                        return true;
                    }
                    finally
                    {
                        // Runs after either return inside the try, so the indicator is cleared on
                        // both success and error.
                        IsLoading = false;
                    }
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Flips the flag before the call so the update request carries the new state. If the
        /// service reports an error, the error is shown, the flag is set back to true, and false is
        /// returned. On success, notifications are reloaded and bindings are told UserTasks changed
        /// so the task lists are read again.
        /// </summary>
        public async Task<bool> SetTaskAsNotComplete(MyTask task)
        {
            task.IsCompleted = false;

            IsLoading = true;
            LoadingText = GetResourceString("lblUpdatingTaskNotComplete");

            try
            {
                var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().UpdateTask(task);
                if (result.Error != null)
                {
                    var msg = GetErrorMessage(ErrorMessageType.updateTaskError.GetHashCode());
                    await DialogService.ShowError(String.Format(msg.Message, ((ApiException)result.Error).ApiError.Message), msg.Title, "OK", null);
                    task.IsCompleted = true;
                    return false;
                }
                else
                {
                    // refresh wish list and notifications
                    LoadNotifciationsAndWishlistCountInternal();
                    // refersh tasks
                    RaisePropertyChanged(UserTasksPropertyName);
                }
                return true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// Mirror of SetTaskAsNotComplete: it sets IsCompleted true up front and back to false if
        /// the service reports an error.
        /// </summary>
        public async Task<bool> SetTaskAsComplete(MyTask task)
        {
            task.IsCompleted = true;

            IsLoading = true;
            LoadingText = GetResourceString("lblUpdatingTaskComplete");

            try
            {
                var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().UpdateTask(task);
                if (result.Error != null)
                {
                    var msg = GetErrorMessage(ErrorMessageType.updateTaskError.GetHashCode());
                    await DialogService.ShowError(String.Format(msg.Message, ((ApiException)result.Error).ApiError.Message), msg.Title, "OK", null);
                    task.IsCompleted = false;
                    return false;
                }
                else
                {
                    // refresh wish list and notifications
                    LoadNotifciationsAndWishlistCountInternal();
                    // refersh tasks
                    RaisePropertyChanged(UserTasksPropertyName);
                    
                }
                return true;
            }
            finally
            {
                IsLoading = false;
            }
        }


        #region Move Milestones

        /// <summary>
        /// Follows the same pattern as AddNewTaskCommand. An unsaved milestone with
        /// Milestone.NEW_MILESTONE_ID, dated today at midnight for the current move, is placed on
        /// MilestoneItemDetailViewModel before navigating.
        /// </summary>
        public RelayCommand AddNewMilestoneCommand
        {
            get
            {
                return _AddNewMilestoneCommand ?? (_AddNewMilestoneCommand = new RelayCommand(
                    () =>
                    {
                        Analytics.Checkpoint("AddNewMilestoneCommand");
                        SimpleIoc.Default.GetInstance<MilestoneItemDetailViewModel>().MilestoneItem = new Milestone
                        {
                            MilestoneId = Milestone.NEW_MILESTONE_ID,
                            MoveId = CustomerProfile.CurrentMove.MoveId,
                            Name = string.Empty,
                            Date = DateTime.Now.Date,
                        };
                        NavigationService.NavigateTo("MilestoneItemDetailsView");
                    }
                ));
            }
        }

        /// <summary>
        /// The milestone with TODAY_MILESTONE_ID is ignored: nothing is logged and no navigation
        /// happens. Any other milestone is passed as the same object to the detail view model.
        /// </summary>
        public RelayCommand<Milestone> MilestoneItemClickedCommand
        {
            get
            {
                return _MilestoneItemClickedCommand ?? (_MilestoneItemClickedCommand = new RelayCommand<Milestone>(
                    item =>
                    {
                        if (item.MilestoneId == Milestone.TODAY_MILESTONE_ID)
                        {
                            return;
                        }

                        Analytics.Checkpoint("MilestoneItemClickedCommand");
                        SimpleIoc.Default.GetInstance<MilestoneItemDetailViewModel>().MilestoneItem = item;
                        NavigationService.NavigateTo("MilestoneItemDetailsView");
                    }
                ));
            }
        }

        /// <summary>
        /// Groups the date-filtered tasks under milestones. With milestones sorted newest first,
        /// each one gets the tasks due on or after its own date and before the next later
        /// milestone's date. The newest has no upper limit, and the oldest drops its lower limit,
        /// so tasks due before every milestone land there too. Example: milestones on 1, 10 and 20
        /// May give 20 May: due on or after 20 May; 10 May: due 10 to 19 May; 1 May: everything
        /// before 10 May, April included. A single milestone collects every task. With no
        /// milestones the result is empty.
        /// </summary>
        public Dictionary<Milestone, List<MyTask>> GetAllMilestoneItems()
        {
            Dictionary <Milestone, List< MyTask>> tasksForMilestones = new Dictionary<Milestone, List<MyTask>>();

            // Needs UserTasks loaded. The list is replaced sorted descending here and replaced
            // again sorted ascending before returning, so callers afterwards see
            // UserTasks.Milestones in ascending date order.
            UserTasks.Milestones = UserTasks.Milestones.OrderByDescending(o => o.Date).ToList();

            for (int i = 0; i < UserTasks.Milestones.Count; i++)
            {
                Milestone milestone = UserTasks.Milestones[i];

                if (i == 0)
                {
                    // The lambda captures the loop variable i. ToList runs the filter at once,
                    // while i still holds this iteration's value; deferred evaluation would see i
                    // after the loop has ended. GetAllTaskItems is called again for every
                    // milestone.
                    tasksForMilestones.Add(milestone, GetAllTaskItems().Where(t => t.DueDate >= UserTasks.Milestones[i].Date || i == UserTasks.Milestones.Count - 1).ToList());
                }
                else
                {
                    // Two milestones on the same date leave the later-visited one empty unless it
                    // is the last, since due >= d and due < d cannot both hold.
                    tasksForMilestones.Add(milestone, GetAllTaskItems().Where(t => 
                       (t.DueDate >= UserTasks.Milestones[i].Date || i == UserTasks.Milestones.Count - 1) && t.DueDate < UserTasks.Milestones[i-1].Date).ToList());
                }
            }


            UserTasks.Milestones = UserTasks.Milestones.OrderBy(o => o.Date).ToList();
            // The result is rebuilt by inserting entries in ascending milestone date order.
            tasksForMilestones = tasksForMilestones.OrderBy(o => o.Key.Date).ToDictionary(x => x.Key, x => x.Value);

            return tasksForMilestones;
        }

        /// <summary>
        /// Applies the same grouping as GetAllMilestoneItems to GetCompleteTaskItems, with the same
        /// reordering of UserTasks.Milestones.
        /// </summary>
        public Dictionary<Milestone, List<MyTask>> GetCompletedTaskMilestoneItems()
        {
            Dictionary<Milestone, List<MyTask>> tasksForMilestones = new Dictionary<Milestone, List<MyTask>>();

            UserTasks.Milestones = UserTasks.Milestones.OrderByDescending(o => o.Date).ToList();

            for (int i = 0; i < UserTasks.Milestones.Count; i++)
            {
                Milestone milestone = UserTasks.Milestones[i];

                if (i == 0)
                {
                    tasksForMilestones.Add(milestone, GetCompleteTaskItems().Where(t => t.DueDate >= UserTasks.Milestones[i].Date || i == UserTasks.Milestones.Count - 1).ToList());
                }
                else
                {
                    tasksForMilestones.Add(milestone, GetCompleteTaskItems().Where(t =>
                       (t.DueDate >= UserTasks.Milestones[i].Date || i == UserTasks.Milestones.Count - 1) && t.DueDate < UserTasks.Milestones[i - 1].Date).ToList());
                }
            }


            UserTasks.Milestones = UserTasks.Milestones.OrderBy(o => o.Date).ToList();
            tasksForMilestones = tasksForMilestones.OrderBy(o => o.Key.Date).ToDictionary(x => x.Key, x => x.Value);

            return tasksForMilestones;
        }
        /// <summary>
        /// Applies the same grouping to GetIncompleteTaskItems.
        /// </summary>
        public Dictionary<Milestone, List<MyTask>> GetIncompletedTaskMilestoneItems()
        {
            Dictionary<Milestone, List<MyTask>> tasksForMilestones = new Dictionary<Milestone, List<MyTask>>();

            UserTasks.Milestones = UserTasks.Milestones.OrderByDescending(o => o.Date).ToList();

            for (int i = 0; i < UserTasks.Milestones.Count; i++)
            {
                Milestone milestone = UserTasks.Milestones[i];

                if (i == 0)
                {
                    tasksForMilestones.Add(milestone, GetIncompleteTaskItems().Where(t => t.DueDate >= UserTasks.Milestones[i].Date || i == UserTasks.Milestones.Count - 1).ToList());
                }
                else
                {
                    tasksForMilestones.Add(milestone, GetIncompleteTaskItems().Where(t =>
                       (t.DueDate >= UserTasks.Milestones[i].Date || i == UserTasks.Milestones.Count - 1) && t.DueDate < UserTasks.Milestones[i - 1].Date).ToList());
                }
            }


            UserTasks.Milestones = UserTasks.Milestones.OrderBy(o => o.Date).ToList();
            tasksForMilestones = tasksForMilestones.OrderBy(o => o.Key.Date).ToDictionary(x => x.Key, x => x.Value);

            return tasksForMilestones;
        }
        #endregion

        public ValdaZa CurrentValdaZa
        {
            get
            {
                return _CurrentValdaZa;
            }
            set
            {
                Set(() => this.CurrentValdaZa, ref _CurrentValdaZa, value);
            }
        }

        #region ValdaZaner
        #region UpdatePersonalMoveBudgetCommand

        private RelayCommand _UpdatePersonalMoveBudgetCommand;

        /// <summary>
        /// Sends the personal budget amount already stored on CurrentValdaZa, and does nothing when
        /// no budget is loaded. On an error, the early return still passes through finally, so
        /// IsLoading is cleared. On success, bindings are told CurrentValdaZa changed so figures
        /// derived from it are read again.
        /// </summary>
        public RelayCommand UpdatePersonalMoveBudgetCommand
        {
            get
            {
                return _UpdatePersonalMoveBudgetCommand ?? (_UpdatePersonalMoveBudgetCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("UpdatePersonalMoveBudgetCommand");
                        if (CurrentValdaZa != null)
                        {
                            IsLoading = true;
                            LoadingText = GetResourceString("lblUpdatingPersonalBudget");
                            try
                            {
                                var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().UpdatePersonalBudget(CurrentValdaZa.PersonalBudgetAmountValue);
                                if (result.Error != null)
                                {
                                    AddToErrorMessageList(result.Error as ApiException);
                                    return;
                                }

                                RaisePropertyChanged(CurrentValdaZaPropertyName);
                            }
                            finally
                            {
                                IsLoading = false;
                            }
                        }
                    }
                ));
            }
        }
        #endregion

        #region LoadBudgetCommand

        private RelayCommand _LoadBudgetCommand;
        /// <summary>
        /// Guards LoadBudgetCommand against overlapping runs. The async void body can be started
        /// again while its first await is pending, and a second call returns at once until the flag
        /// is cleared at the end of the body.
        /// </summary>
        private bool _budgetLoading;

        /// <summary>
        /// Works like the task load: it fetches the budget only when CurrentValdaZa is null and
        /// otherwise just raises its change. On error it stays null, so a later call retries.
        /// Notifications and the wishlist count are reloaded after a fetch whether or not it
        /// failed.
        /// </summary>
        public RelayCommand LoadBudgetCommand
        {
            get
            {
                return _LoadBudgetCommand ?? (_LoadBudgetCommand = new RelayCommand(
                    async () =>
                    {
                        if(_budgetLoading)
                        {
                            return;
                        }
                        _budgetLoading = true;
                        Analytics.Checkpoint("LoadBudgetCommand");
                        if (CurrentValdaZa == null)
                        {
                            IsLoading = true;
                            LoadingText = GetCommonResourceString("loadingData");
                            try
                            {
                                var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().GetValdaZa();
                                if (result.Error != null)
                                {
                                    AddToErrorMessageList(result.Error as ApiException);
                                }
                                else
                                {
                                    CurrentValdaZa = result.Result;
                                }
                                // refresh wish list and notifications
                                LoadNotifciationsAndWishlistCountInternal();
                            }
                            finally
                            {
                                IsLoading = false;
                            }
                        }
                        else
                        {
                            RaisePropertyChanged(CurrentValdaZaPropertyName);
                        }
                        _budgetLoading = false;
                    }
                ));
            }
        }
        #endregion

        #region Show Planned and Actual Budget List

        private RelayCommand<bool> _ShowBudgetListClickedCommand;

        /// <summary>
        /// The bool parameter chooses between the planned and the actual list on
        /// BudgetDetailsViewModel. The current budget object is passed by reference.
        /// </summary>
        public RelayCommand<bool> ShowBudgetListClickedCommand
        {
            get
            {
                return _ShowBudgetListClickedCommand ?? (_ShowBudgetListClickedCommand = new RelayCommand<bool>(
                    isPlanned =>
                    {
                        Analytics.Checkpoint("ShowBudgetListClickedCommand");
                        var vm = SimpleIoc.Default.GetInstance<BudgetDetailsViewModel>();
                        vm.ValdaZa = CurrentValdaZa;
                        vm.ShouldShowPlanned = isPlanned;
                        NavigationService.NavigateTo("BudgetDetailsView");
                    }
                ));
            }
        }
        #endregion

        #region Personal Budget

        private RelayCommand _PersonalBudgetClickedCommand;

        /// <summary>
        /// Passes the current budget, which is null if none is loaded, to PersonalBudgetViewModel
        /// before navigating.
        /// </summary>
        public RelayCommand PersonalBudgetClickedCommand
        {
            get
            {
                return _PersonalBudgetClickedCommand ?? (_PersonalBudgetClickedCommand = new RelayCommand(
                    () =>
                    {
                        Analytics.Checkpoint("PersonalBudgetClickedCommand");
                        SimpleIoc.Default.GetInstance<PersonalBudgetViewModel>().ValdaZa = CurrentValdaZa;
                        NavigationService.NavigateTo("PersonalBudgetView");
                    }
                ));
            }
        }
        #endregion

        #region Budget Details

        #region AddNewBudgetItemCommand

        private RelayCommand _AddNewBudgetItemCommand;

        /// <summary>
        /// Creates a new additional budget item for the move of the loaded budget. CurrentValdaZa
        /// must be set, since its MoveId is read.
        /// </summary>
        public RelayCommand AddNewBudgetItemCommand
        {
            get
            {
                return _AddNewBudgetItemCommand ?? (_AddNewBudgetItemCommand = new RelayCommand(
                    () =>
                    {
                        Analytics.Checkpoint("AddNewBudgetItemCommand");
                        SimpleIoc.Default.GetInstance<BudgetDetailItemViewModel>().AdditionalMoveBudgetItem = AdditionalMoveBudget.CreateNew(CurrentValdaZa.MoveId);
                        NavigationService.NavigateTo("BudgetDetailItemView");
                    }
                ));
            }
        }
       
        /// <summary>
        /// Copies every entry of CurrentValdaZa.BudgetItems into a fresh list on each read, so
        /// sorting the result does not reorder the source collection. Needs the budget loaded.
        /// </summary>
        public List<BudgetItemBase> PlannedBudgetItems
        {
            get
            {
                var b = new List<BudgetItemBase>();

                foreach (var p in CurrentValdaZa.BudgetItems)
                {
                    b.Add(p);
                }

                return b;
            }
        }

        /// <summary>
        /// Built the same way, from the same CurrentValdaZa.BudgetItems.
        /// </summary>
        public List<BudgetItemBase> ActualBudgetItems
        {
            get
            {
                var b = new List<BudgetItemBase>();
                foreach (var p in CurrentValdaZa.BudgetItems)
                {
                    b.Add(p);
                }

                return b;
            }
        }

        /// <summary>
        /// Sorts by Name or by SupplierNameValue with the default string comparer. OrderBy is
        /// stable, so items with equal keys keep their source order. Example: with shouldSortByName
        /// false, items supplied by "B" and then "A" come back with "A" first.
        /// </summary>
        public List<BudgetItemBase> GetBudgetItems(bool isPlanned, bool shouldSortByName)
        {
            return isPlanned ? 
                    PlannedBudgetItems.OrderBy(b => shouldSortByName ? b.Name : b.SupplierNameValue).ToList() : 
                    ActualBudgetItems.OrderBy(b => shouldSortByName ? b.Name : b.SupplierNameValue).ToList();
        }

        private RelayCommand<BudgetItemBase> _BudgetItemClickedCommand;

        /// <summary>
        /// AdditionalMoveBudget entries open the budget item editor. Any other item is matched to a
        /// service in CurrentValdaZa.MyServices by SupplierServiceId. The first match, or null when
        /// none matches, is handed to MyServiceItemViewModel.
        /// </summary>
        public RelayCommand<BudgetItemBase> BudgetItemClickedCommand
        {
            get
            {
                return _BudgetItemClickedCommand ?? (_BudgetItemClickedCommand = new RelayCommand<BudgetItemBase>(
                    item =>
                    {
                        Analytics.Checkpoint("BudgetItemClickedCommand");
                        if (item is AdditionalMoveBudget)
                        {
                            SimpleIoc.Default.GetInstance<BudgetDetailItemViewModel>().AdditionalMoveBudgetItem = (AdditionalMoveBudget)item;
                            NavigationService.NavigateTo("BudgetDetailItemView");
                        }
                        else
                        {
                            var myService = _CurrentValdaZa.MyServices.Where(t => t.SupplierServiceId == item.SupplierServiceId).FirstOrDefault();
                            SimpleIoc.Default.GetInstance<MyServiceItemViewModel>().MyServiceItem = myService;
                            NavigationService.NavigateTo("MyServiceItemView");
                        }

                    }
                ));
            }
        }
        #endregion
        #endregion

        #region Move Tasks

        public const string ServiceListOrderPropertyName = "ServiceListOrder";
        private ServiceListOrders _ServiceListOrder;
        /// <summary>
        /// Chosen order for the services list. ResetViewModel leaves it unchanged.
        /// </summary>
        public ServiceListOrders ServiceListOrder
        {
            get
            {
                return _ServiceListOrder;
            }
            set
            {
                Set(() => this.ServiceListOrder, ref _ServiceListOrder, value);
            }
        }

        public const string TaskListStylePropertyName = "TaskListStyle";
        private TaskListStyles _TaskListStyle = TaskListStyles.TaskView;
        /// <summary>
        /// Starts as TaskListStyles.TaskView and is not reset by ResetViewModel.
        /// </summary>
        public TaskListStyles TaskListStyle
        {
            get
            {
                return _TaskListStyle;
            }
            set
            {
                Set(() => this.TaskListStyle, ref _TaskListStyle, value);
            }
        }

        #endregion

        #region MyServiceItemTappedCommand

        private RelayCommand<MyService> _MyServiceItemTappedCommand;

        /// <summary>
        /// Hands the tapped service object itself to MyServiceItemViewModel and navigates to its
        /// page.
        /// </summary>
        public RelayCommand<MyService> MyServiceItemTappedCommand
        {
            get
            {
                return _MyServiceItemTappedCommand ?? (_MyServiceItemTappedCommand = new RelayCommand<MyService>(
                    item =>
                    {
                        Analytics.Checkpoint("MyServiceItemTappedCommand");
                        SimpleIoc.Default.GetInstance<MyServiceItemViewModel>().MyServiceItem = item;
                        NavigationService.NavigateTo("MyServiceItemView");
                    }
                ));
            }
        }
        #endregion

        #region RecommendedServicesTappedCommand

        private RelayCommand _RecommendedServicesTappedCommand;

        /// <summary>
        /// Calls ResetViewModel on RecommendedServicesViewModel before navigating, so that reset
        /// runs every time the page is opened from here.
        /// </summary>
        public RelayCommand RecommendedServicesTappedCommand
        {
            get
            {
                return _RecommendedServicesTappedCommand ?? (_RecommendedServicesTappedCommand = new RelayCommand(
                    () =>
                    {
                        Analytics.Checkpoint("RecommendedServicesTappedCommand");
                        SimpleIoc.Default.GetInstance<RecommendedServicesViewModel>().ResetViewModel();
                        NavigationService.NavigateTo("RecommendedServicesView");
                    }
                ));
            }
        }
        #endregion

        #region RefreshMyServicesCommand

        private RelayCommand _RefreshMyServicesCommand;

        /// <summary>
        /// Always fetches the budget, without a loading indicator or an overlap guard. The backing
        /// field is written directly and the change is raised by hand, so bindings refresh even
        /// when the service returns an equal object. On an error the old budget is kept, unlike
        /// RefreshTasksAndMilestonesCommand, which clears its data first.
        /// </summary>
        public RelayCommand RefreshMyServicesCommand
        {
            get
            {
                return _RefreshMyServicesCommand ?? (_RefreshMyServicesCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("RefreshMyServicesCommand");
                        var result = await SimpleIoc.Default.GetInstance<ValdaZaService>().GetValdaZa();
                        if (result.Error != null)
                        {
                            AddToErrorMessageList(result.Error as ApiException);
                        }
                        else
                        {
                            _CurrentValdaZa = result.Result;

                            RaisePropertyChanged(CurrentValdaZaPropertyName);
                        }
                        // refresh wish list and notifications
                        LoadNotifciationsAndWishlistCountInternal();
                    }
                ));
            }
        }
        #endregion
        #endregion
    }
}
