/*
 * Loads places near the customer's move destination for a chosen category tab, the details of a
 * chosen place, and neighbourhood reports for a chosen report tab, getting each service from
 * SimpleIoc at the time of the call. Each command records an analytics checkpoint and awaits a
 * service call. On failure it shows an error dialog with its own code (1, 2 or 3); otherwise it
 * publishes the result into a bindable property. The two tab commands store the requested tab
 * first and publish only if that tab is still selected when the response arrives, so a slower
 * earlier request cannot overwrite a newer one.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;

namespace PrineZa.Core.ViewModels
{
    /// <summary>
    /// Places around the move's destination and the neighbourhood's reports
    /// </summary>
    public class ExploreLocationViewModel : ViewModelBase
    {
        public ExploreLocationViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        /// <summary>
        /// Read afresh from the customer profile service on every access, so each request uses the
        /// current profile. It needs a loaded profile with a current move and lump-sum information,
        /// because a null anywhere in the chain throws NullReferenceException.
        /// </summary>
        Address Destination => SimpleIoc.Default.GetInstance<CustomerProfileService>().LastCustomerProfile.CurrentMove.LumpSumInformation.HomeDestinationAddress;

        // a new sign-in or a saved profile may change the destination: the next visit loads its places again
        public override void ResetViewModel()
        {
            // Assigns the field directly rather than through the property, so no change
            // notification is raised for the cleared list.
            _ExploreLocationItems = null;
            base.ResetViewModel();
        }

        // <PropertyResource name="ExploreLocationItems" type="List<ExploreLocationItem>">
        public const string ExploreLocationItemsPropertyName = "ExploreLocationItems";
        private List<ExploreLocationItem> _ExploreLocationItems = null;
        public List<ExploreLocationItem> ExploreLocationItems
        {
            get
            {
                return _ExploreLocationItems;
            }
            set
            {
                // Uses the base class Set helper, whereas the other bindable properties here
                // assign their field and raise PropertyChanged themselves.
                Set(() => ExploreLocationItems, ref _ExploreLocationItems, value);
            }
        }

        // <PropertyResource name="ExploreLocationItemSelected" type="ExploreLocationItem">
        public const string ExploreLocationItemSelectedPropertyName = "ExploreLocationItemSelected";
        private ExploreLocationItem _ExploreLocationItemSelected = null;
        public ExploreLocationItem ExploreLocationItemSelected
        {
            get
            {
                return _ExploreLocationItemSelected;
            }
            set
            {
                // Raises PropertyChanged on every assignment, even when the same item is assigned
                // again.
                _ExploreLocationItemSelected = value;
                RaisePropertyChanged(ExploreLocationItemSelectedPropertyName);
            }
        }

        /// <summary>
        /// Written at the start of the category command and compared again after its await, so
        /// responses for a tab that is no longer selected are dropped.
        /// </summary>
        public ExploreLocationViewTabs ExploreLocationViewTabIdSelected { get; private set; }

        public NeighbourhoodTabId NeighbourhoodTabIdSelected { get; private set; }

        // <PropertyResource name="NeighbourhoodDetails" type="string">
        public const string NeighbourhoodDetailsPropertyName = "NeighbourhoodDetails";
        private string _NeighbourhoodDetails = null;
        public string NeighbourhoodDetails
        {
            get
            {
                return _NeighbourhoodDetails;
            }
            set
            {
                _NeighbourhoodDetails = value;
                RaisePropertyChanged(NeighbourhoodDetailsPropertyName);
            }
        }

        #region Commands

        private RelayCommand<ExploreLocationViewTabs> _UpdateExploreLocationViewTabIdCommand;
        public RelayCommand<ExploreLocationViewTabs> UpdateExploreLocationViewTabIdCommand
        {
            get
            {
                // Created on first access and cached in the field, so bindings always get the same
                // command instance.
                return _UpdateExploreLocationViewTabIdCommand ?? (_UpdateExploreLocationViewTabIdCommand = new RelayCommand<ExploreLocationViewTabs>(async (tab) =>
                {
                    Analytics.Checkpoint("UpdateExploreLocationViewTabIdCommand");
                    // Stored before any await, so a later tap overwrites it while this request is
                    // still running.
                    ExploreLocationViewTabIdSelected = tab;
                    IsLoading = true;
                    LoadingText = GetResourceString("lblLoading");
                    try
                    {
                        var service = SimpleIoc.Default.GetInstance<ExploreLocationService>();
                        EntityResultsArgs<ExploreLocationItem> result;
                        switch (tab)
                        {
                            case ExploreLocationViewTabs.Stores:
                                result = await service.GetStores(Destination);
                                break;
                            case ExploreLocationViewTabs.Schools:
                                result = await service.GetSchools(Destination);
                                break;
                            case ExploreLocationViewTabs.Hospitals:
                                result = await service.GetHospitals(Destination);
                                break;
                            // Restaurants and any other tab value fall through to the restaurants
                            // query.
                            default:
                                result = await service.GetRestaurants(Destination);
                                break;
                        }
                        if (result.Error != null)
                        {
                            // Code 1 identifies this command's failure. An error that is not an
                            // ApiException arrives as null through the as cast, and the current
                            // list stays unchanged.
                            ShowDialogError(1, result.Error as ApiException);
                            return;
                        }
                        // Example: tapping Stores and then Schools starts two requests. If the
                        // Stores reply arrives last, tab is Stores but the selection is Schools,
                        // so that reply is discarded.
                        if (tab == ExploreLocationViewTabIdSelected)
                        {
                            ExploreLocationItems = result.Results.ToList();
                        }
                    }
                    finally
                    {
                        // Runs on success, on the error return and on an exception alike, so the
                        // loading indicator is cleared on every exit path.
                        IsLoading = false;
                    }
                }));
            }
        }

        private RelayCommand<ExploreLocationItem> _ExploreLocationItemDetailSelectedCommand;
        public RelayCommand<ExploreLocationItem> ExploreLocationItemDetailSelectedCommand
        {
            get
            {
                return _ExploreLocationItemDetailSelectedCommand ?? (_ExploreLocationItemDetailSelectedCommand = new RelayCommand<ExploreLocationItem>(async (item) =>
                {
                    Analytics.Checkpoint("ExploreLocationItemDetailSelectedCommand");
                    // Items whose details are already loaded skip the service call and the loading
                    // indicator and are selected at once.
                    if (!item.AreDetailsLoaded)
                    {
                        IsLoading = true;
                        LoadingText = GetResourceString("lblLoadingDetails");
                        try
                        {
                            // Only the error of the returned result is examined here; the item
                            // that was passed in is what gets selected afterwards.
                            var result = await SimpleIoc.Default.GetInstance<ExploreLocationService>().GetItemDetails(item);
                            if (result.Error != null)
                            {
                                ShowDialogError(2, result.Error as ApiException);
                                // Returning here leaves the previous selection in place, and the
                                // finally block still clears the loading indicator.
                                return;
                            }
                        }
                        finally
                        {
                            IsLoading = false;
                        }
                    }
                    ExploreLocationItemSelected = item;
                }));
            }
        }

        private RelayCommand<NeighbourhoodTabId> _UpdateNeighbourhoodTabIdCommand;
        public RelayCommand<NeighbourhoodTabId> UpdateNeighbourhoodTabIdCommand
        {
            get
            {
                return _UpdateNeighbourhoodTabIdCommand ?? (_UpdateNeighbourhoodTabIdCommand = new RelayCommand<NeighbourhoodTabId>(async (tab) =>
                {
                    Analytics.Checkpoint("UpdateNeighbourhoodTabIdCommand");
                    // Unlike the category command, this one shows no loading indicator while the
                    // report loads.
                    NeighbourhoodTabIdSelected = tab;
                    var result = await GetNeighbourhoodReport(tab);
                    if (result.Error != null)
                    {
                        ShowDialogError(3, result.Error as ApiException);
                        return;
                    }
                    // Same stale-response guard as the category command: only the report for the
                    // tab still selected reaches NeighbourhoodDetails.
                    if (tab == NeighbourhoodTabIdSelected)
                    {
                        NeighbourhoodDetails = result.Result;
                    }
                }));
            }
        }

        #endregion

        /// <summary>
        /// Maps a report tab to its service call and returns the task unawaited for the caller to
        /// await. House and any unlisted tab value take the default branch.
        /// </summary>
        Task<EntityResultArgs<string>> GetNeighbourhoodReport(NeighbourhoodTabId tab)
        {
            var service = SimpleIoc.Default.GetInstance<NeighbourhoodService>();
            switch (tab)
            {
                case NeighbourhoodTabId.People:
                    return service.GetPeopleReport(Destination);
                case NeighbourhoodTabId.Economy:
                    return service.GetEconomyReport(Destination);
                case NeighbourhoodTabId.School:
                    return service.GetSchoolsReport(Destination);
                case NeighbourhoodTabId.Environment:
                    return service.GetEnvironmentReport(Destination);
                case NeighbourhoodTabId.QualityOfLife:
                    return service.GetQualityOfLifeReport(Destination);
                default:
                    return service.GetHouseReport(Destination);
            }
        }
    }
}
