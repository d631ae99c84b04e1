/*
 * Handles saving the user's personal budget from a text entry. The entered text is parsed and
 * checked, and if it is new it is sent to the ValdaZa service. When the call succeeds, the local
 * ValdaZa amount is updated and the page goes back. Every rejected case shows a dialog keyed by a
 * PersonalBudgetError value.
 */
using System;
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
    public class PersonalBudgetViewModel : ViewModelBase
    {
		#region Fields and Properties
		public const string ValdaZaPropertyName = "ValdaZa";
		private ValdaZa _ValdaZa;
		private RelayCommand<string> _SavePersonalBudgetCommand;

		public PersonalBudgetViewModel(AnalyticsService analytics)
			: base(analytics)
        {
        }

		public override void ViewWillAppear(string pageName)
		{
			base.ViewWillAppear(pageName);
		}

		public override void ResetViewModel()
		{
			base.ResetViewModel();
		}

		public ValdaZa ValdaZa
		{
			get{ return _ValdaZa; }
			set{ Set(() => ValdaZa, ref _ValdaZa, value);}
		}

		public RelayCommand<string> SavePersonalBudgetCommand
		{
			get
			{
				return _SavePersonalBudgetCommand ?? (_SavePersonalBudgetCommand = new RelayCommand<string>(async (newBudget) =>
				{
					Analytics.Checkpoint("SavePersonalBudgetCommand");
					// TryParse uses the current culture, so the accepted decimal separator depends
					// on the device settings.
					decimal newValue = 0;

					if (Decimal.TryParse(newBudget, out newValue))
					{
						// An unchanged value, such as "250" when the current value is 250, goes
						// back without calling the API.
						if (newValue == ValdaZa.PersonalBudgetAmountValue)
						{
							NavigationService.GoBack();
							return;
						}
						else if(newValue >= 0)
						{
							// IsLoading is raised before the await and cleared in the finally
							// block, so it resets even if the call throws.
							IsLoading = true;
							LoadingText = GetResourceString("lblSaving");
							try
							{
								var response = await SimpleIoc.Default.GetInstance<ValdaZaService>().UpdatePersonalBudget(newValue);

								if (response.Error == null)
								{
									// The local amount is changed only after the server reports no
									// error, so the screen never shows an unsaved value.
									ValdaZa.PersonalBudgetAmount = newValue;
									NavigationService.GoBack();
								}
								else
								{
									ShowDialogError((int)PersonalBudgetError.ApiCallError, response.Error as ApiException);
								}
							}
							finally
							{
								IsLoading = false;
							}
						}
						else
						{
							// Negative numbers such as "-10" parse, but they are rejected here
							// before any API call.
							ShowDialogError((int)PersonalBudgetError.NegativeValue);
						}


					}
					else
					{
						ShowDialogError((int)PersonalBudgetError.ManualEntryMustBeNumeric);
					}

				}));
			}
		}
		#endregion
	}
}
