/*
 * Backs the supplier detail screen. The caller sets SupplierId, and LoadSupplierDetailCommand
 * fetches that supplier into Supplier, which also sets the page title. Commands on the screen act
 * on the supplier's deals and services. They add or remove wish-list entries, add a service to the
 * current ValdaZa, and hand deals to the shared SpecialOfferViewModel before navigating. When a
 * service item changes, the code raises a Supplier change notification so views re-read the
 * supplier. ResetViewModel returns the instance to its empty state, -1 id and no supplier, for
 * reuse.
 */
using System;
using SymeFen.Core.ViewModels;
using System.Xml.Schema;
using System.Net.Http;
using GalaSoft.MvvmLight.Command;
using SymeFen.Analytics;
using PrineZa.Core.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using SymeFen.Core;
using SymeFen.Core.Interfaces;
using PrineZa.Core.Services.Api;
using PrineZa.Core;
using PrineZa.Core.Models;

namespace PrineZa.Core.ViewModels
{
    public class SupplierDetailsViewModel : MenuViewModelBase
    {
        public SupplierDetailsViewModel(AnalyticsService analytics)
            : base(analytics)
        {
            
        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        /// <summary>
        /// Writes the backing fields directly, so no change notifications are raised for SupplierId
        /// or Supplier, and the title is not reset by the Supplier setter.
        /// </summary>
        public override void ResetViewModel()
        {
            _Supplier = null;
            _SupplierId = -1;
            SupplierName = "";

            base.ResetViewModel();
        }


        // <PropertyResource name="SupplierId" type="int">
        public const string SupplierIdPropertyName = "SupplierId";
        /// <summary>
        /// -1 marks that no supplier has been chosen; this is also the value ResetViewModel
        /// restores.
        /// </summary>
        private int _SupplierId = -1;
        public int SupplierId
        {
            get
            {
                return _SupplierId;
            }
            set
            {
                Set(() => SupplierId, ref _SupplierId, value);
            }
        }

        /// <summary>
        /// Sets and gets the SupplierName property.
        /// </summary>
        public string SupplierName { get; set; }

        // <PropertyResource name="Supplier" type="Supplier">
        public const string SupplierPropertyName = "Supplier";
        private Supplier _Supplier = null;
        public Supplier Supplier
        {
            get
            {
                return _Supplier;
            }
            // Title is set before Set runs, so listeners notified of the Supplier change already
            // see the matching title. A null supplier falls back to the default view model title.
            set
            {
                if(value != null)
                {
                    Title = value.Name;
                }
                else
                {
                    Title = GetViewModelTitle();
                }

                Set(() => Supplier, ref _Supplier, value);
            }
        }

        #region Commands

        private RelayCommand _LoadSupplierDetailCommand;
        public RelayCommand LoadSupplierDetailCommand
        {
            get
            {
                // On an error result, or when an exception is thrown, the command shows dialog 1
                // and navigates back instead of showing an empty page. The finally block clears
                // IsLoading on every path, including the early return. For a non-ApiException, the
                // "as" cast passes null to ShowDialogError.
                return _LoadSupplierDetailCommand ?? (_LoadSupplierDetailCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("LoadSupplierDetailCommand");

                    this.IsLoading = true;
                    LoadingText = GetResourceString("lblLoadingSupplierDetails");
                    try
                    {
                        var result = await SimpleIoc.Default.GetInstance<SupplierServiceService>().GetSupplierDetails(SupplierId);
                        if (result.Error != null)
                        {
                            this.ShowDialogError(1, result.Error as ApiException);
                            this.NavigationService.GoBack();
                            return;
                        }

                        Supplier = result.Result;

                    }
                    catch (Exception ex)
                    {
                        this.ShowDialogError(1, ex as ApiException);
                        this.NavigationService.GoBack();
                    }
                    finally
                    {
                        this.IsLoading = false;
                    }
                }));
            }
        }


        private RelayCommand<Deal> _SpecialOfferTappedCommand;
        public RelayCommand<Deal> SpecialOfferTappedCommand
        {
            get
            {
                return _SpecialOfferTappedCommand ?? (_SpecialOfferTappedCommand = new RelayCommand<Deal>((Deal item) =>
                {
                    Analytics.Checkpoint("SpecialOfferTappedCommand");

                    // Both values are set on the shared container instance before navigating, so
                    // the special offer view finds them when it appears. Its supplier entry is
                    // made non-tappable because the user is already on this supplier's page.
                    SimpleIoc.Default.GetInstance<SpecialOfferViewModel>().SpecialOffer = item;
                    SimpleIoc.Default.GetInstance<SpecialOfferViewModel>().SupplierInListViewTappable = false;
                    this.NavigationService.NavigateTo("SpecialOfferView");
                }));
            }
        }

        private RelayCommand<SupplierService> _WishlistItemTappedCommand;
        public RelayCommand<SupplierService> WishlistItemTappedCommand
        {
            get
            {
                // Toggles the item's wish-list state. An item already in My Services is ignored.
                // The count and the item flag change only after the service call succeeds. A
                // failed removal shows dialog 3 and a failed add shows dialog 2, and in both cases
                // the state is left unchanged.
                return _WishlistItemTappedCommand ?? (_WishlistItemTappedCommand = new RelayCommand<SupplierService>(async (SupplierService item) =>
                {
                    Analytics.Checkpoint("WishlistItemTappedCommand");

                    if (item.IsInMyServices == true)
                    {
                        //Can't be in wish list and my services at the same time!
                        return;
                    }

                    try
                    {
                        if(item.IsInWishList == true)
                        {
                            IsLoading = true;
                            LoadingText = GetResourceString("lblWishListRemove");

                            var wishListItem = this.CreateWishListItemObjectFromSupplierService(item);

                            var deleteResult = await SimpleIoc.Default.GetInstance<WishListService>().DeleteWishList(wishListItem);
                            if (deleteResult.Error != null)
                            {
                                this.ShowDialogError(3, deleteResult.Error as ApiException);
                                return;
                            }

                            this.AppSettings.WishListCount--;
                            item.IsInWishList = false;
                            // Notifies on Supplier rather than on the item, so views bound to the
                            // supplier re-read the changed service.
                            this.RaisePropertyChanged(SupplierPropertyName);
                        }
                        else
                        {
                            IsLoading = true;
                            LoadingText = GetResourceString("lblWishListAdd");

                            var wishListItem = this.CreateWishListItemObjectFromSupplierService(item);
                            var addResult = await SimpleIoc.Default.GetInstance<WishListService>().AddWishList(wishListItem);
                            if (addResult.Error != null)
                            {
                                this.ShowDialogError(2, addResult.Error as ApiException);
                                return;
                            }

                            this.AppSettings.WishListCount++;
                            item.IsInWishList = true;
                            this.RaisePropertyChanged(SupplierPropertyName);
                        }
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }

        private RelayCommand<SupplierService> _AddToServicesTappedHanlder;
        public RelayCommand<SupplierService> AddToServicesTappedHanlder
        {
            get
            {
                // Adds the service through MyServicesService and appends the returned record to
                // the current ValdaZa held by the shared MyValdaZanerViewModel. A failure shows
                // dialog 4 and leaves the item unchanged.
                return _AddToServicesTappedHanlder ?? (_AddToServicesTappedHanlder = new RelayCommand<SupplierService>(async (SupplierService item) =>
                {
                    Analytics.Checkpoint("AddToServicesTappedHanlder");

                    LoadingText = GetResourceString("lblAddService");
                    IsLoading = true;

                    try
                    {
                        var result = await SimpleIoc.Default.GetInstance<MyServicesService>().Add(item.SupplierServiceId, 0M);
                        if(result.Error != null)
                        {
                            this.ShowDialogError(4, result.Error as ApiException);
                            return;
                        }
                        else
                        {
                            SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().CurrentValdaZa.MyServices.Add(result.Result);
                            item.IsInMyServices = true;
                            this.RaisePropertyChanged(SupplierPropertyName);
                        }

                        // Runs inside the try block, so IsLoading stays true while the yes/no
                        // prompt is open and is cleared only after the user answers.
                        if (await this.ShowYesNo(5, item.Name))
                        {
                            this.NavigationService.NavigateTo("MyValdaZanerView", true);
                        }

                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }


        private RelayCommand<SupplierService> _SupplierServiceSelectedCommand;
        public RelayCommand<SupplierService> SupplierServiceSelectedCommand
        {
            get
            {
                return _SupplierServiceSelectedCommand ?? (_SupplierServiceSelectedCommand = new RelayCommand<SupplierService>((SupplierService item) =>
                {
                    Analytics.Checkpoint("SupplierServiceSelectedCommand");

                    // Hands the service's URL to the platform URL opener; no navigation within the
                    // app takes place.
                    SimpleIoc.Default.GetInstance<IUrlOpenerService>().OpenUrl(item.Url);

                }));
            }
        }


        #endregion
    }
}
