/*
 * Backs the add and edit screen for a milestone, using the same original-plus-clone pattern as the
 * task screen: the instance handed in is kept, and the view edits a clone. A few ids are special.
 * TODAY_MILESTONE_ID cannot be saved, MOVING_MILESTONE_ID is stored as the customer's move date
 * through CustomerProfileService, and NEW_MILESTONE_ID marks an unsaved milestone. Other
 * milestones are added or updated through the plan service and then either inserted into the
 * shared milestone list or merged into the original. Deletion is confirmed first and removes the
 * original from that list.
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
using System.Collections.Generic;
using SymeFen.Core.Resources;

namespace PrineZa.Core.ViewModels
{
    public class MilestoneItemDetailViewModel : ViewModelBase
    {
        public const string MilestoneItemPropertyName = "MilestoneItem";
        private Milestone _MilestoneItem;
        private Milestone _OriginalMilestoneItem;
        private RelayCommand _SaveMilestoneItemCommand;
        private RelayCommand _DeleteMilestoneCommand;

        public MilestoneItemDetailViewModel(AnalyticsService analytics)
            : base(analytics)
        {
            
        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);

            // MilestoneItem must be set before the view appears, because IsNew is read from it.
            if (MilestoneItem.IsNew)
            {
                Title = "Add New Milestone";
            }
        }

        #region public accessors

        public Milestone MilestoneItem
        {
            get
            {
                return _MilestoneItem;
            }
            set
            {
                _OriginalMilestoneItem = value;

                // value must not be null, since it is cloned. The clone becomes the bound
                // MilestoneItem.
                Set(() => MilestoneItem, ref _MilestoneItem, _OriginalMilestoneItem.Clone());
            }
        }

        public bool ShowSaveButton
        {
            get
            {
                // The today milestone is read-only. The save command also returns early for it, so
                // hiding the button is not the only guard.
                return MilestoneItem.MilestoneId != Milestone.TODAY_MILESTONE_ID;
            }
        }

        public bool ShowDeleteButton
        {
            
            get
            {
                // The moving milestone cannot be deleted, and an unsaved one has nothing to
                // delete. The delete command separately requires an id of 0 or more.
                return MilestoneItem.MilestoneId != Milestone.MOVING_MILESTONE_ID && 
                    MilestoneItem.MilestoneId != Milestone.NEW_MILESTONE_ID;
            }
        }

        public bool AllowNameEdit
        {
            get
            {
                // Names can be edited on unsaved milestones and on ids of 0 or more. Any other
                // negative id keeps its name fixed.
                return MilestoneItem.MilestoneId == Milestone.NEW_MILESTONE_ID ||
                    MilestoneItem.MilestoneId >= 0;
            }
        }

        #endregion

        #region commands

        public RelayCommand SaveMilestoneItemCommand
        {
            get
            {
                return _SaveMilestoneItemCommand
                    ?? (_SaveMilestoneItemCommand = new RelayCommand(
                    async () =>
                    {
                        // This check runs before the analytics checkpoint, so a blocked save of
                        // the today milestone is not recorded.
                        if (MilestoneItem.MilestoneId == Milestone.TODAY_MILESTONE_ID)
                        {
                            return;
                        }

                        Analytics.Checkpoint("SaveMilestoneItemCommand");

                        if (string.IsNullOrEmpty(_MilestoneItem.Name))
						{
							var message = GetErrorMessage(5);
                            await DialogService.ShowError(message.Message, message.Title, "OK", null);
                            return;
                        }

                        // An unchanged clone closes the page with no service call.
                        if (_OriginalMilestoneItem.Equals(_MilestoneItem))
                        {
                            NavigationService.GoBack();
                            return;
                        }

                        IsLoading = true;

                        try
                        {
                            if(MilestoneItem.MilestoneId == Milestone.MOVING_MILESTONE_ID)
                            {
                                LoadingText = GetResourceString("lblSavingMoveDate");

                                // The cached profile is changed in place before the update call.
                                // Its previous move date is therefore kept and written back if the
                                // update fails.
                                var customerProfile = SimpleIoc.Default.GetInstance<CustomerProfileService>().LastCustomerProfile;

                                var savedMoveDate = customerProfile.CurrentMove.MoveDate;
                                // .Date drops the time of day, so a milestone dated 14:30 on some
                                // day stores that day at midnight.
                                customerProfile.CurrentMove.MoveDate = MilestoneItem.Date.Date;
                                var saveMoveDateResult = await SimpleIoc.Default.GetInstance<CustomerProfileService>().UpdateCustomerProfile(customerProfile);

                                if (saveMoveDateResult.Error != null)
								{
									customerProfile.CurrentMove.MoveDate = savedMoveDate;
									var tmpError = GetErrorMessage(4);
									await DialogService.ShowError(string.Format(tmpError.Message, ((ApiException)saveMoveDateResult.Error).ApiError.Message), tmpError.Title, "OK", null);
									return;
								}

                                // The edited clone itself is merged into the original, because
                                // this path saves the profile rather than the milestone.
                                _OriginalMilestoneItem.Merge(MilestoneItem);

                                NavigationService.GoBack();

                                return;
                            }

							LoadingText = GetResourceString("lblSaving");

                            var planService = SimpleIoc.Default.GetInstance<ValdaZaService>();

							EntityResultArgs<Milestone> savedMilestone = null;

                            if (_MilestoneItem.IsNew)
                            {
								savedMilestone = await planService.AddMilestone(_MilestoneItem);
                            }
                            else
                            {
								savedMilestone = await planService.UpdateMilestone(_MilestoneItem);
							}

							if (savedMilestone.Error != null)
							{
								var tmpError = GetErrorMessage(1);
								await DialogService.ShowError(string.Format(tmpError.Message, ((ApiException)savedMilestone.Error).ApiError.Message), tmpError.Title, "OK", null);
								return;
							}

                            // A new milestone's server copy is added to the shared list, and the
                            // list is re-sorted by Date with the earliest first. An existing
                            // milestone is merged into the original instead.
                            if (_MilestoneItem.IsNew)
                            {
                                SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().UserTasks.Milestones.Add(savedMilestone.Result);
                                SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().UserTasks.Milestones.Sort((a, b) => a.Date.CompareTo(b.Date));
                            }
                            else
                            {
                                _OriginalMilestoneItem.Merge(savedMilestone.Result);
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

        public RelayCommand DeleteMilestoneCommand
        {
            get
            {
                return _DeleteMilestoneCommand
                    ?? (_DeleteMilestoneCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("DeleteMilestoneCommand");

                        // Only ids of 0 or more can be deleted. For any other id the command does
                        // nothing beyond the analytics checkpoint.
                        if (MilestoneItem.MilestoneId >= 0)
						{
							var delMessage = GetErrorMessage(2);

                            var del = false;

                            // del is set only by the dialog callback and stays false on No.
                            await DialogService.ShowMessage(delMessage.Message, delMessage.Title, "Yes", "No", (ret) => del = ret);

                            if (del)
                            {
                                IsLoading = true;
                                LoadingText = GetResourceString("lblDeleteMessage");
                                try
                                {
                                    var planService = SimpleIoc.Default.GetInstance<ValdaZaService>();
									var deleteResult = await planService.DeleteMilestone(_MilestoneItem);

									if (deleteResult.Error != null)
									{
										var tmpError = GetErrorMessage(3);
										await DialogService.ShowError(string.Format(tmpError.Message, ((ApiException)deleteResult.Error).ApiError.Message), tmpError.Title, "OK", null);
										return;
									}

                                    // The original instance is removed, not the edited clone.
                                    SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().UserTasks.Milestones.Remove(_OriginalMilestoneItem);

                                    NavigationService.GoBack();
                                }
                                finally
                                {
                                    IsLoading = false;
                                }
                            }
                        }

                    }));
            }
        }

        #endregion
    }
}
