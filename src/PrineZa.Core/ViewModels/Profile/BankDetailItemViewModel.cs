/*
 * Backs a screen for adding or editing one bank account in the customer profile. Like the budget
 * screen, it keeps the assigned instance as the original and edits a clone. Saving changes only
 * the in-memory CustomerProfile held by CustomerProfileViewModel and does not call a service. A
 * new item is added to the profile's BankingDetails list, and an existing one is merged into its
 * original. The account type and owner pickers show enum names as spaced display text, and the
 * Update methods convert that text back to enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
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
	public class BankDetailItemViewModel : GeoViewModelBase
	{
		#region Fields and Properties
		public const string BankDetailItemPropertyName = "BankDetailItem";

		private BankingDetails _BankDetailItem;
		private BankingDetails _OriginalBankDetailItem;
		private RelayCommand _SaveBankDetailItemCommand;
		private RelayCommand _DeleteBankDetailItemCommand;
		private List<string> _AccountTypes;
		private List<string> _AccountOwners;
		private RelayCommand _ShowCheckImageHelpCommand;

		public BankDetailItemViewModel(AnalyticsService analytics)
			: base(analytics)
		{
		}

		public override void ViewWillAppear(string pageName)
		{
			base.ViewWillAppear(pageName);

			if (BankDetailItem.IsNew)
			{
				Title = "Add New Bank";
			}
		}
			
		public BankingDetails BankDetailItem
		{
			get{ return _BankDetailItem; }
			// Assigning null throws when Clone is called on it, so an item must be set before the
			// view appears or any command reads it.
			set
			{
				_OriginalBankDetailItem = value;
				_BankDetailItem = _OriginalBankDetailItem.Clone();
				RaisePropertyChanged(BankDetailItemPropertyName);
			}
		}

		public RelayCommand SaveBankDetailItemCommand
		{
			get
			{
				return _SaveBankDetailItemCommand ?? (_SaveBankDetailItemCommand = new RelayCommand(() =>
				{
                    Analytics.Checkpoint("SaveBankDetailItemCommand");

					// If the clone equals the original, both branches simply navigate back and
					// nothing is validated or saved.
					if (!_OriginalBankDetailItem.Equals(_BankDetailItem))
					{

						var validationResult = SymeFen.Core.Validator.Default.Validate(_BankDetailItem);
						if (!validationResult.IsValid)
						{
							ShowDialogError((int)BankDetailError.ValidationError, validationResult.ErrorMessage);
							return;
						}
						if (BankDetailItem.IsNew)
						{

							var customerProfile = SimpleIoc.Default.GetInstance<CustomerProfileViewModel>().CustomerProfile;

							// A profile with no bank list yet gets an empty one, so the Find and
							// Add calls below do not fail on the first account.
							if (customerProfile.BankingDetails == null)
							{
								customerProfile.BankingDetails = new List<BankingDetails>();
							}

							// The lookup is by BankingDetailsId. If an entry with the same id is
							// already present, the edits are merged into the original instead of
							// adding a second entry.
							if (customerProfile.BankingDetails.Find(o => o.BankingDetailsId == _BankDetailItem.BankingDetailsId) == null)
							{
								customerProfile.BankingDetails.Add(BankDetailItem);
							}
							else
							{
								_OriginalBankDetailItem.Merge(_BankDetailItem);
							}

							// When the new account is marked primary, IsPrimary is cleared on
							// every other entry in the list, so only one account stays primary.
							if (BankDetailItem.IsPrimary == true)
							{

								foreach (var item in customerProfile.BankingDetails)
								{
									if (item.BankingDetailsId != BankDetailItem.BankingDetailsId && BankDetailItem.IsPrimary == true)
									{
										item.IsPrimary = false;
									}
								}
							}
						}
						else
						{
							// The edits are merged into the original instance, which is already in
							// the profile list, so no Add is needed.
							_OriginalBankDetailItem.Merge(_BankDetailItem);

							if (_OriginalBankDetailItem.IsPrimary == true)
							{
								foreach (var item in CustomerProfile.BankingDetails)
								{
									if (item.BankingDetailsId != BankDetailItem.BankingDetailsId && BankDetailItem.IsPrimary == true)
									{
										item.IsPrimary = false;
									}
									else
									{
										item.IsPrimary = true;
									}
								}
							}
						}

						NavigationService.GoBack();
					}
					else
					{
						NavigationService.GoBack();
					}

				}));
			}
		}

		public RelayCommand DeleteBankDetailItemCommand
		{
			get
			{
				return _DeleteBankDetailItemCommand ?? (_DeleteBankDetailItemCommand = new RelayCommand(async () =>
				{
                    Analytics.Checkpoint("DeleteBankDetailItemCommand");
					var yesNoError = GetErrorMessage((int)BankDetailError.DeleteConfirm);
					var del = false;
					await DialogService.ShowMessage(yesNoError.Message, yesNoError.Title, "Yes", "No", (ret) =>
					{
						del = ret;
					});            

					if (del)
					{
						var customerProfile = SimpleIoc.Default.GetInstance<CustomerProfileViewModel>().CustomerProfile;
						// The original is removed because it is the instance the list holds, and
						// the change is local to the profile model.
						customerProfile.BankingDetails.Remove(_OriginalBankDetailItem);
						NavigationService.GoBack();
					}
				}));
			}
		}

		internal async override void NavigationButtonBackClickedHandler()
		{
			if (_OriginalBankDetailItem.Equals(_BankDetailItem))
			{
				base.NavigationButtonBackClickedHandler();
			}
			else
			{
				var canGoBack = await ShowYesNoCommon((int)BankDetailError.GoBackConfirm);
				if (canGoBack)
				{
					base.NavigationButtonBackClickedHandler();
				}
			}
		}

		#endregion

		public void UpdateAccountType(string type)
		{
			// This reverses GetEnumValuesAsList: the spaced display text is turned back into the
			// member name before parsing. Enum.Parse is case-sensitive and throws
			// ArgumentException if the text matches no member.
			BankDetailItem.AccountType = (AccountType)Enum.Parse(typeof(AccountType), type.ConvertSpaceToCamelCase());
		}

		public void UpdateAccountOwner(string owner)
		{
			BankDetailItem.AccountOwner = (AccountOwner)Enum.Parse(typeof(AccountOwner), owner.ConvertSpaceToCamelCase());
		}

		/// <summary>
		/// Both lists are built on first access and cached for the life of this view model.
		/// </summary>
		public List<string> AccountTypes { get { return _AccountTypes ?? (_AccountTypes = GetEnumValuesAsList(typeof(AccountType))); } }
		public List<string> AccountOwners { get { return _AccountOwners ?? (_AccountOwners = GetEnumValuesAsList(typeof(AccountOwner))); } }


		private List<string> GetEnumValuesAsList(Type enumType)
		{
			// Enum.GetValues returns the members in order of their underlying value, so the list
			// keeps that order.
			var vals = Enum.GetValues(enumType);
			var list = new List<string>(vals.Length);
			foreach (var item in vals)
			{
				list.Add(item.ToString().ConvertCamelCaseToSpace());
			}
			return list;
		}

		#region image methods
		public RelayCommand ShowCheckImageHelpCommand
		{
			get
			{
				return _ShowCheckImageHelpCommand ?? (_ShowCheckImageHelpCommand = new RelayCommand(() =>
				{
                    Analytics.Checkpoint("ShowCheckImageHelpCommand");
					// Opens CheckImageView as a modal dialog with no parameter.
					NavigationService.ShowModalDialog("CheckImageView", null);
				}));
			}
		}
		#endregion

		private CustomerProfile CustomerProfile
		{
			get
			{
				// The profile is resolved from the IoC container on every access, so it always
				// reflects the profile currently held by CustomerProfileViewModel.
				return SimpleIoc.Default.GetInstance<CustomerProfileViewModel>().CustomerProfile;
			}
		}
	}
}
