/*
 * Backs a wishlist screen. It fetches the current wishlist through WishListService into
 * WishlistItems and lets the user either delete an item or move it into their services. The load
 * and refresh commands share one loader; they differ only in whether the loading overlay is shown.
 * The two item commands call a service first. Only on success do they decrement
 * AppSettings.WishListCount, remove the item from the same list instance and raise the change by
 * hand. Services are resolved from SimpleIoc on each call rather than injected.
 */
using System;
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
    public class WishlistViewModel : MenuViewModelBase
    {
        /// <summary>
        /// Passed to RaisePropertyChanged when the list is changed in place, so it must stay equal
        /// to the WishlistItems property name.
        /// </summary>
        public const string WishlistItemsPropertyName = "WishlistItems";

        private List<WishListItem> _WishlistItems;
        private RelayCommand _LoadWishListItemsCommand;
        private RelayCommand _RefreshWishListItemsCommand;
        private RelayCommand<WishListItem> _WishlistItemTappedCommand;

        private RelayCommand<WishListItem> _AddToServicesTappedHanlder;


        public WishlistViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        public List<WishListItem> WishlistItems
        {
            get { return _WishlistItems; }
            // MvvmLight's Set notifies only when the new value differs from the stored one, which
            // for a List means a different instance. Removing from the existing list therefore
            // needs an explicit RaisePropertyChanged.
            set { Set(() => WishlistItems, ref _WishlistItems, value); }
        }


        public RelayCommand LoadWishListItemsCommand
        {
            get
            {
                // The command is built on first access and cached, so every later binding gets the
                // same instance.
                return _LoadWishListItemsCommand ?? (_LoadWishListItemsCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("LoadWishListItemsCommand");

                    await LoadWishListItemsInternal(true);
                }));
            }
        }

        public RelayCommand RefreshWishListItemsCommand
        {
            get
            {
                return _RefreshWishListItemsCommand ?? (_RefreshWishListItemsCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("RefreshListItemsCommand");

                    await LoadWishListItemsInternal(false);
                }));
            }
        }

        /// <summary>
        /// The showLoading flag controls both raising and clearing IsLoading. A refresh (false)
        /// therefore never touches the overlay, even in the finally block.
        /// </summary>
        private async Task LoadWishListItemsInternal(bool showLoading)
        {
            if (showLoading)
            {
                LoadingText = GetResourceString("lblLoading");
                IsLoading = true;
            }


            try
            {
                var list =
                    await SimpleIoc.Default.GetInstance<WishListService>()
                                 .GetCurrentList();

                // On an API error the previously loaded items are kept. If nothing was ever
                // loaded, an empty list is assigned so bindings receive a non-null value;
                // otherwise a change is re-raised without replacing the list. Returning here still
                // runs the finally block.
                if (list.Error != null)
                {
                    if (WishlistItems == null)
                        WishlistItems = new List<WishListItem>();
                    else
                        RaisePropertyChanged(WishlistItemsPropertyName);

                    ShowDialogError(1, list.Error as ApiException);
                    return;
                }

                // ToList produces a new instance, so Set always raises a change here.
                WishlistItems = list.Results.ToList();
            }
            finally
            {
                if (showLoading)
                {
                    IsLoading = false;
                }
            }
        }

        public RelayCommand<WishListItem> WishlistItemTappedCommand
        {
            get
            {
                return _WishlistItemTappedCommand ?? (_WishlistItemTappedCommand = new RelayCommand<WishListItem>(async item =>
                {
                    Analytics.Checkpoint("WishlistItemTappedCommand");

                    try
                    {
                        var wishlistService =
                                       SimpleIoc.Default.GetInstance<WishListService>();
                        IsLoading = true;
                        LoadingText = GetResourceString("lblWishListRemove");

                        var result =
                            await wishlistService.DeleteWishList(item);

                        // On failure the item stays in the list and the count is left unchanged.
                        if (result.Error != null) { ShowDialogError(2, result.Error as ApiException); return; }
                        // The shared count is adjusted by one, not recomputed from the list, so it
                        // stays correct only if it matched the list beforehand.
                        AppSettings.WishListCount--;
                        WishlistItems.Remove(item);
                        RaisePropertyChanged(WishlistItemsPropertyName);
                    }
                    finally
                    {
                        // The overlay is cleared on every exit path: success, error return or
                        // exception.
                        IsLoading = false;
                    }
                }));
            }
        }

        public RelayCommand<WishListItem> AddToServicesTappedHanlder
        {
            get
            {
                return _AddToServicesTappedHanlder ?? (_AddToServicesTappedHanlder = new RelayCommand<WishListItem>(async item =>
                {
                    Analytics.Checkpoint("AddToServicesTappedHanlder");

                    try
                    {
                        var myServicesService =
                                       SimpleIoc.Default.GetInstance<MyServicesService>();
                        IsLoading = true;
                        LoadingText = GetResourceString("lblAddingServiceItem");

                        var result =
                            await myServicesService.Add(item.SupplierServiceId, 0);

                        if (result.Error != null) { ShowDialogError(3, result.Error as ApiException); return; }
                        // Moving an item into services takes it off the wishlist, so the count and
                        // list are updated exactly as for a delete.
                        AppSettings.WishListCount--;
                        WishlistItems.Remove(item);
                        RaisePropertyChanged(WishlistItemsPropertyName);
                        // Runs the services view model's refresh command so that screen picks up
                        // the newly added service. Null is passed because that command takes no
                        // parameter.
                        SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().RefreshMyServicesCommand.Execute(null);
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }
    }
}
