/*
 * Backs the budget details screen, which lists either the planned or the actual amounts of the
 * budget items on the ValdaZa it is given. ShouldShowPlanned chooses which filtered list
 * BudgetItems returns and which word goes into the page title. Clicking an item routes it by type:
 * it either fills the budget detail view model or fills the service view model with a matched
 * service, then navigates.
 */
using System.Collections.Generic;
using System.Linq;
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
	public class BudgetDetailsViewModel : ViewModelBase
	{
		#region Fields and Properties
		public const string ShouldShowPlannedPropertyName = "ShouldShowPlanned";
		private bool _ShouldShowPlanned;
		public const string ValdaZaPropertyName = "ValdaZa";
		private ValdaZa _ValdaZa;
		private RelayCommand<BudgetItemBase> _BudgetItemClickedCommand;

		public BudgetDetailsViewModel(AnalyticsService analytics)
			: base(analytics)
		{
		}

		public override void ViewWillAppear(string pageName)
		{
			base.ViewWillAppear(pageName);
			// Title is expected to hold a {0} placeholder. If it holds none, string.Format returns
			// it unchanged.
			Title = string.Format(Title, ShouldShowPlanned ? "Planned" : "Actual");
		}

		public override void ResetViewModel()
		{
			base.ResetViewModel();
		}

		public List<BudgetItemBase> PlannedBudgetItems
		{
			get
			{
				// A new list is built on every read, so callers get a snapshot. ValdaZa must be
				// set first. Items with a zero planned price are left out, while negative ones are
				// kept.
				var items = new List<BudgetItemBase>();

				foreach (var item in ValdaZa.BudgetItems)
				{
					if (item.PlannedPriceValue != 0)
					{
						items.Add(item);
					}
				}

				return items;
			}
		}

		public List<BudgetItemBase> ActualBudgetItems
		{
			get
			{
				// Same filter as PlannedBudgetItems, applied to the actual price: an item priced 0
				// is skipped, and one priced -5 is listed.
				var items = new List<BudgetItemBase>();

				foreach (var item in ValdaZa.BudgetItems)
				{
					if (item.ActualPriceValue != 0)
					{
						items.Add(item);
					}
				}

				return items;
			}
		}

		public List<BudgetItemBase> BudgetItems
		{
			get
			{
				if (ShouldShowPlanned)
				{
					return PlannedBudgetItems;
				}
				else
				{
					return ActualBudgetItems;
				}


			}
		}

		public bool ShouldShowPlanned
		{
			get
			{

				return _ShouldShowPlanned;
			}
			set
			{
				Set(() => ShouldShowPlanned, ref _ShouldShowPlanned, value);
			}
		}

		public ValdaZa ValdaZa
		{
			get{ return _ValdaZa; }
			set{ Set(() => ValdaZa, ref _ValdaZa, value);}
		}

		public RelayCommand<BudgetItemBase> BudgetItemClickedCommand
		{
			get{
				// The command is created on first read and reused after that.
				return _BudgetItemClickedCommand ?? (_BudgetItemClickedCommand = new RelayCommand<BudgetItemBase>((item) =>
				{
                    Analytics.Checkpoint("BudgetItemClickedCommand");
					var additionalMoveBudget = item as AdditionalMoveBudget;

					if (additionalMoveBudget != null)
					{
						// The target view model is filled through the shared container before
						// navigating, so the next page can read the item.
						SimpleIoc.Default.GetInstance<BudgetDetailItemViewModel>().AdditionalMoveBudgetItem = additionalMoveBudget;
						NavigationService.NavigateTo("BudgetDetailItemView");
					}
					else
					{
						// This matches the item to a service by SupplierServiceId and takes the
						// first match. If nothing matches, null is passed on.
						MyService myService = ValdaZa.MyServices.Where(t => t.SupplierServiceId == item.SupplierServiceId).FirstOrDefault();
						SimpleIoc.Default.GetInstance<MyServiceItemViewModel>().MyServiceItem = myService;
						NavigationService.NavigateTo("MyServiceItemView");
					}

				}));
			}
		}
		#endregion

	}
}
