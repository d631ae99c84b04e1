/*
 * Backs a screen for adding or editing one additional move budget item. Assigning
 * AdditionalMoveBudgetItem keeps the caller's instance as the original and exposes a clone for
 * editing. The price commands write parsed values into that clone. Save compares the clone with
 * the original: it sends the clone to ValdaZaService only when they differ, and then either adds
 * the server result to the current ValdaZa or merges it into the original. Delete and the back
 * button work from the same original/clone pair, so an item must be assigned before the view
 * appears or any command runs.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using SymeFen;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;

namespace PrineZa.Core.ViewModels
{
	public class BudgetDetailItemViewModel : ViewModelBase
	{
		#region Fields and Properties
		public const string AdditionalMoveBudgetItemPropertyName = "AdditionalMoveBudgetItem";
		private AdditionalMoveBudget _AdditionalMoveBudgetItem;
		private AdditionalMoveBudget _OriginalMoveBudgetItem;
		private RelayCommand _SaveAdditionalMoveBudgetCommand;
		private RelayCommand _DeleteBudgetItemCommand;
		private RelayCommand<string> _UpdatePlannedPriceCommand;
		private RelayCommand<string> _UpdateActualPriceCommand;

		public BudgetDetailItemViewModel(AnalyticsService analytics)
			: base(analytics)
		{
		}

		/// <summary>
		/// Title is treated as a format string, and its {0} placeholder receives "Add" for a new
		/// item or "Edit" for an existing one.
		/// </summary>
		public override void ViewWillAppear(string pageName)
		{
			base.ViewWillAppear(pageName);
			Title = string.Format(Title, AdditionalMoveBudgetItem.IsNew ? "Add" : "Edit");
		}

		public override void ResetViewModel()
		{
			base.ResetViewModel();
		}

		public bool ShowDeleteButton
		{
			get
			{
				// The delete button is hidden only while the id still equals the new-item id,
				// because an unsaved item has nothing on the server to delete.
				return (AdditionalMoveBudgetItem.AdditionalMoveBudgetId != AdditionalMoveBudget.NEW_ADDITIONAL_MOVE_BUDGET_ID);
			}
		}

		public AdditionalMoveBudget AdditionalMoveBudgetItem
		{
			get { return _AdditionalMoveBudgetItem; }
			// The original reference is kept so that it can be compared and merged later, while
			// all edits go to the clone. A null value throws when Clone is called on it.
			set
			{
				_OriginalMoveBudgetItem = value;
				_AdditionalMoveBudgetItem = _OriginalMoveBudgetItem.Clone();
				RaisePropertyChanged(AdditionalMoveBudgetItemPropertyName);
			}
		}

		public RelayCommand SaveAdditionalMoveBudgetCommand
		{
			get
			{
				return _SaveAdditionalMoveBudgetCommand ?? (_SaveAdditionalMoveBudgetCommand = new RelayCommand(async () =>
				{
                    Analytics.Checkpoint("SaveAdditionalMoveBudgetCommand");
					// Nothing was edited, so the command leaves the screen without validating or
					// calling the service.
					if (_OriginalMoveBudgetItem.Equals(_AdditionalMoveBudgetItem))
					{
						NavigationService.GoBack();
						return;
					}

					var validationResult = SymeFen.Core.Validator.Default.Validate(_AdditionalMoveBudgetItem);
					if (!validationResult.IsValid)
					{
						ShowDialogError((int)BudgetError.ValidationError, validationResult.ErrorMessage);
						return;
					}

					// The finally block clears IsLoading on success, on the error return and on an
					// exception thrown by the service.
					IsLoading = true;
					LoadingText = GetResourceString("lblSaving");
					try
					{
						var service = SimpleIoc.Default.GetInstance<ValdaZaService>();
						EntityResultArgs<AdditionalMoveBudget> response = null;
						if (_AdditionalMoveBudgetItem.IsNew)
						{
							response = await service.AddAdditionalMoveBudget(_AdditionalMoveBudgetItem);
						}
						else
						{
							response = await service.UpdateAdditionalMoveBudget(_AdditionalMoveBudgetItem);
						}

						if (response.Error != null)
						{
							ShowDialogError((int)BudgetError.ApiCallError, response.Error as ApiException);
							return;
						}

						// New items are added from response.Result, the server's copy, rather than
						// from the local clone, so the list holds what the server returned.
						if (_AdditionalMoveBudgetItem.IsNew)
						{
							var valdaZa = SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().CurrentValdaZa;
							valdaZa.AddAdditionalMoveBudget(response.Result);
						}
						else
						{
							// Merging into the original updates the instance other views already
							// hold, instead of replacing it with the clone.
							_OriginalMoveBudgetItem.Merge(response.Result);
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

		public RelayCommand DeleteBudgetItemCommand
		{
			get
			{
				return _DeleteBudgetItemCommand ?? (_DeleteBudgetItemCommand = new RelayCommand(async () =>
				{
                    Analytics.Checkpoint("DeleteBudgetItemCommand");
					var yesNoError = GetErrorMessage((int)BudgetError.DeleteConfirm);
					var del = false;
					// The callback sets del before the awaited call returns, so the check below
					// reads the user's answer.
					await DialogService.ShowMessage(yesNoError.Message, yesNoError.Title, "Yes", "No", (ret) =>
					{
						del = ret;
					});            

					if (del)
					{
						IsLoading = true;
						LoadingText = GetResourceString("lblDeleteMessage");
						try
						{
							var service = SimpleIoc.Default.GetInstance<ValdaZaService>();
							// The original is deleted and removed, not the clone, because the
							// original is the instance held in CurrentValdaZa.AdditionalBudgets
							// and Remove must find it there.
							var result = await service.DeleteAdditionalMoveBudget(_OriginalMoveBudgetItem);

							if (result.Error != null)
							{
								var deleteError = GetErrorMessage((int)BudgetError.DeleteError);
								await DialogService.ShowError(string.Format(deleteError.Message, (result.Error as ApiException).ApiError.Message), deleteError.Title, "OK", null);
								return;
							}

							var valdaZa = SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().CurrentValdaZa;
							valdaZa.AdditionalBudgets.Remove(_OriginalMoveBudgetItem);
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

		public RelayCommand<string> UpdatePlannedPriceCommand
		{
			get
			{
				return _UpdatePlannedPriceCommand ?? (_UpdatePlannedPriceCommand = new RelayCommand<string>((value) =>
				{	
                    Analytics.Checkpoint("UpdatePlannedPriceCommand");
					decimal val;

					// Parsing uses the current culture, so "12.50" parses only where "." is the
					// decimal separator. Text such as "abc" leaves the price unchanged and shows
					// the MustBeNumeric error with the field label.
					if (Decimal.TryParse(value, out val))
					{
						AdditionalMoveBudgetItem.PlannedPrice = val;
						// Raising the whole-item property refreshes bindings on the item after one
						// of its fields changes.
						RaisePropertyChanged(AdditionalMoveBudgetItemPropertyName);
					}
					else
					{
						ShowDialogError((int)BudgetError.MustBeNumeric, "Planned Cost");
					}
				}));
			}
		}

		public RelayCommand<string> UpdateActualPriceCommand
		{
			get
			{
				return _UpdateActualPriceCommand ?? (_UpdateActualPriceCommand = new RelayCommand<string>((value) =>
				{
                    Analytics.Checkpoint("UpdateActualPriceCommand");
					decimal val;

					if (Decimal.TryParse(value, out val))
					{
						AdditionalMoveBudgetItem.ActualPrice = val;
						RaisePropertyChanged(AdditionalMoveBudgetItemPropertyName);
					}
					else
					{
						ShowDialogError((int)BudgetError.MustBeNumeric, "Actual Cost");
					}
				}));
			}
		}

		internal async override void NavigationButtonBackClickedHandler()
		{
			// Leaving is immediate when the clone still equals the original; otherwise the user
			// must confirm that unsaved edits will be lost.
			if (_OriginalMoveBudgetItem.Equals(_AdditionalMoveBudgetItem))
			{
				base.NavigationButtonBackClickedHandler();
			}
			else
			{
				var canGoBack = await ShowYesNoCommon((int)BudgetError.GoBackConfirm);
				if (canGoBack)
				{
					base.NavigationButtonBackClickedHandler();
				}
			}
		}

		#endregion
	}
}
