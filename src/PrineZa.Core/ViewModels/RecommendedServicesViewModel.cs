/*
 * Loads categories of recommended supplier services and lets the user add a service to their
 * wishlist, remove it again, or add it to their own services. Results are kept in
 * RecommendedServices. Each successful change flips a flag on the tapped SupplierService and
 * raises PropertyChanged under that collection's name so bound views re-read it. Adding a service
 * also appends the server's result to the MyServices list of MyValdaZanerViewModel's current
 * ValdaZa, which is also where wishlist items get their MoveId. Each command sets IsLoading around
 * its server call and reports failures through ShowDialogError.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace PrineZa.Core.ViewModels
{
    public class RecommendedServicesViewModel : ViewModelBase
    {
        public const string RecommendedServicesPropertyName = "RecommendedServices";
        private IEnumerable<SupplierServiceCategory> _RecommendedServices;

        public IEnumerable<SupplierServiceCategory> RecommendedServices
        {
            get
            {
                return _RecommendedServices;
            }

            set
            {
                Set(() => RecommendedServices, ref _RecommendedServices, value);
            }
        }
        /// <summary>
        /// The dictionary is built afresh on every read from the backing field. Categories with no
        /// services are left out, and each kept category maps to its own SupplierServices list, not
        /// a copy. Dictionary.Add throws if the same category key occurs twice, and when nothing
        /// has loaded the result is an empty dictionary, not null.
        /// </summary>
        public Dictionary<SupplierServiceCategory, List<SupplierService>> RecommnededServicesAsDictionary
        {
            get
            {
                var d = new Dictionary<SupplierServiceCategory, List<SupplierService>>();

                if (_RecommendedServices != null)
                {
                    
                    foreach (var category in _RecommendedServices)
                    {
                        if (category.SupplierServices.Count > 0)
                            d.Add(category, category.SupplierServices);
                    }
                }
                return d;
            }

        }

        public RecommendedServicesViewModel(AnalyticsService analytics)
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

            // This clears the backing field directly, bypassing Set, so no PropertyChanged is
            // raised. A failed load after a reset then navigates back.
            _RecommendedServices = null;
        }

        RelayCommand _LoadRecommendedServicesCommand;
        public RelayCommand LoadRecommendedServicesCommand
        {
            get
            {
                return _LoadRecommendedServicesCommand
                    ?? (_LoadRecommendedServicesCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("LoadRecommendedServicesCommand");

                        LoadingText = GetResourceString("lblLoading");
                        IsLoading = true;

                        try
                        {
                            var svc = SimpleIoc.Default.GetInstance<SupplierServiceService>();
                            var result = await svc.GetSupplierServices();

                            if (result.Error != null)
                            {
                                ShowDialogError(1, result.Error as ApiException);

                                // The screen is left only when no list was ever loaded. A failed
                                // refresh after a successful load keeps the old list.
                                if (RecommendedServices == null)
                                    NavigationService.GoBack();
                            }
                            else
                            {
                                RecommendedServices = result.Results;
                            }
                        }
                        finally
                        {
                            IsLoading = false;
                        }
                    }));
            }
        }



        RelayCommand<SupplierService> _WishlistItemTappedCommand;
        public RelayCommand<SupplierService> WishlistItemTappedCommand
        {
            get
            {
                return _WishlistItemTappedCommand
                    ?? (_WishlistItemTappedCommand = new RelayCommand<SupplierService>(
                    async (item) =>
                    {
                        Analytics.Checkpoint("WishlistItemTappedCommand");
                        // Services already among the user's own are ignored here, before any
                        // loading state is set.
                        if (item.IsInMyServices)
                            return;

                        try
                        {
                            var wishListService = SimpleIoc.Default.GetInstance<WishListService>();

                            // The tap toggles membership: an item already in the wishlist is
                            // deleted, otherwise it is added. Both requests carry an object built
                            // by CreateWishListItemObjectFromSupplierService.
                            if (item.IsInWishList)
                            {
                                IsLoading = true;
                                LoadingText = GetResourceString("lblWishListRemove");

                                //remove from wishlist
                                var wishlistItem = CreateWishListItemObjectFromSupplierService(item);
                                var result = await wishListService.DeleteWishList(wishlistItem);
                                if (result.Error != null)
                                {
                                    ShowDialogError(3, result.Error as ApiException);
                                    // Returning inside try still runs the finally, so IsLoading is
                                    // cleared while the item flag and the wishlist count stay as
                                    // they were.
                                    return;
                                }
                                else
                                {
                                    // The stored count and the item flag change only after the
                                    // server accepts the request; for example, a count of 3
                                    // becomes 2 here, or 4 on a successful add.
                                    AppSettings.WishListCount -= 1;
                                    item.IsInWishList = false;
                                    // The collection itself is unchanged, so raising its name is
                                    // what makes bound views re-read the toggled flag.
                                    RaisePropertyChanged(RecommendedServicesPropertyName);
                                }
                            }
                            else
                            {
                                //add to wish list
                                IsLoading = true;
                                LoadingText = GetResourceString("lblWishListAdd");

                                var wishlistItem = CreateWishListItemObjectFromSupplierService(item);
                                var result = await wishListService.AddWishList(wishlistItem);
                                if (result.Error != null)
                                {
                                    ShowDialogError(2, result.Error as ApiException);
                                    return;
                                }
                                else
                                {
                                    AppSettings.WishListCount += 1;
                                    item.IsInWishList = true;
                                    RaisePropertyChanged(RecommendedServicesPropertyName);
                                }
                            }
                        }
                        finally
                        {
                            IsLoading = false;
                        }


                    }));
            }
        }

        RelayCommand<SupplierService> _AddToServicesTappedHanlder ;
        public RelayCommand<SupplierService> AddToServicesTappedHanlder
        {
            get
            {
                return _AddToServicesTappedHanlder
                    ?? (_AddToServicesTappedHanlder = new RelayCommand<SupplierService>(
                    async (item) =>
                    {
                        Analytics.Checkpoint("AddToServicesTappedHanlder");
                        LoadingText = GetResourceString("lblAddService");
                        IsLoading = true;

                        try
                        {
                            var svc = SimpleIoc.Default.GetInstance<MyServicesService>();

                            // The category's Weight is sent with the add, so the item has to be
                            // found in the loaded list. The first category whose SupplierServices
                            // contains it is used, and if none does the command returns without a
                            // request, with the finally still clearing IsLoading.
                            var category = RecommendedServices.Where(t => t.SupplierServices.Contains(item)).FirstOrDefault();
                            if (category == null)
                                return;

                            var result = await svc.Add(item.SupplierServiceId, category.Weight);

                            if (result.Error != null)
                            {
                                ShowDialogError(4, result.Error as ApiException);
                            }
                            else
                            {
                                //Add the new service to the list
                                var valdaZanerViewModel = SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>();

                                // The server's returned service is appended to the shared list, so
                                // that list includes it without a reload.
                                valdaZanerViewModel.CurrentValdaZa.MyServices.Add(result.Result);
                                item.IsInMyServices = true;
                                RaisePropertyChanged(RecommendedServicesPropertyName);


                                // ShowYesNo is awaited with 5 and the service name. Only a true
                                // answer navigates back; otherwise the user stays on the list.
                                if (await ShowYesNo(5, new[] { item.Name }) == true)
                                {
                                    NavigationService.GoBack();
                                }
                            }
                        }
                        finally
                        {
                            IsLoading = false;
                        }

                    }));
            }

           

        }


        /// <summary>
        /// Builds the request body for both wishlist calls from the tapped service's id, name and
        /// description, plus the MoveId of MyValdaZanerViewModel's current ValdaZa. Add and delete
        /// therefore send the same fields for a given service.
        /// </summary>
        private WishListItem CreateWishListItemObjectFromSupplierService(SupplierService item)
        {
            return new WishListItem()
            {

              
                MoveId=SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().CurrentValdaZa.MoveId,
                SupplierServiceDescription = item.Description,
                SupplierServiceId = item.SupplierServiceId,
                SupplierServiceName = item.Name,
            
    };
        }
    }
}
