/*
 * Abstract base for view models behind the app's menu. It keeps the menu's open or closed state
 * and exposes the current profile, move summary and badge counts read from CustomerProfileService
 * and AppSettings. It also lazily builds one RelayCommand per menu action. Each action records an
 * analytics checkpoint, closes or sets the menu, and most navigate through NavigationService,
 * usually only when the target page is not already current. State for the destination screen is
 * handed over by setting properties on view models resolved from SimpleIoc.Default, and the code
 * sets those before calling NavigateTo.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using SymeFen.Core;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen.Analytics;
using PrineZa.Core.ViewModels;
using GalaSoft.MvvmLight.Ioc;
using System.Net.Http;

namespace SymeFen.Core.ViewModels
{
    /// <summary>
    /// Derived view models inherit the menu state and commands; the constructor only forwards the
    /// analytics service to the base class.
    /// </summary>
    public abstract class MenuViewModelBase : ViewModelBase
    {
        #region Constructor
        public MenuViewModelBase(AnalyticsService analytics)
            : base(analytics)
        {
        }
        #endregion

        #region Properties

        #region IsMenuOpen
        /// <summary>
        /// The <see cref="IsMenuOpen" /> property's name.
        /// </summary>
        public const string IsMenuOpenPropertyName = "IsMenuOpen";

        private bool _IsMenuOpen = false;

        /// <summary>
        /// Sets and gets the IsMenuOpen property.
        /// Changes to that property's value raise the PropertyChanged event. 
        /// </summary>
        public bool IsMenuOpen
        {
            get
            {
                return _IsMenuOpen;
            }

            set
            {
                bool oldVal = _IsMenuOpen;
                _IsMenuOpen = value;
                // The change is raised every time the setter runs, even when the value is
                // unchanged, passing the old and new values and a true flag.
                RaisePropertyChanged(IsMenuOpenPropertyName, oldVal, _IsMenuOpen, true);
            }
        }
        #endregion

        #region MoveSummary
        /// <summary>
        /// Read through from CustomerProfileService on every get. Nothing in this class raises a
        /// change notification for it, so a bound view sees a new value only when something else
        /// raises one.
        /// </summary>
        public MoveSummary MoveSummary
        {
            get
            {
                return SimpleIoc.Default.GetInstance<CustomerProfileService>().LastMoveSummary;
            }
        }
        #endregion

        #region CustomerProfile
        /// <summary>
        /// Same read-through as MoveSummary, using LastCustomerProfile.
        /// </summary>
        public CustomerProfile CustomerProfile
        {
            get
            {
                return SimpleIoc.Default.GetInstance<CustomerProfileService>().LastCustomerProfile;
            }
        }
        #endregion

        #region NotificationsCount
        /// <summary>
        /// The <see cref="NotificationsCount" /> property's name.
        /// </summary>
        public const string NotificationsCountPropertyName = "NotificationsCount";

       

        /// <summary>
        /// Gets the NotificationsCount property.
        /// </summary>
        public int NotificationsCount
        {
            // Backed by AppSettings rather than a field; LoadNotifciationsAndWishlistCountInternal
            // updates the setting and then raises the change.
            get
            {
                return AppSettings.NotificationsCount;
            }
           
        }
        #endregion

        #region WishListCount
        /// <summary>
        /// The <see cref="WishListCount" /> property's name.
        /// </summary>
        public const string WishListCountPropertyName = "WishListCount";

       

        /// <summary>
        /// Gets the WishListCount property.
        /// </summary>
        public int WishListCount
        {           
            // Same pattern as NotificationsCount, using AppSettings.WishListCount.
            get
            {
                return AppSettings.WishListCount;
            }
           
        }

        #endregion

        #region LoadNotifciationsAndWishlistCountCommand

        private RelayCommand _LoadNotificationsAndWishListCountCommand;
        /// <summary>
        /// Gets the LoadNotificationsAndWishListCountCommand.
        /// </summary>
        public RelayCommand LoadNotificationsAndWishListCountCommand
        {
            // The command is created on the first get and cached, so every binding receives the
            // same instance; the other command properties below follow this pattern.
            get
            {
                return _LoadNotificationsAndWishListCountCommand
                    ?? (_LoadNotificationsAndWishListCountCommand = new RelayCommand(
                    () =>
                    {
                        LoadNotifciationsAndWishlistCountInternal();
                    }));
            }
        }

        /// <summary>
        /// Fetches the wish-list count and then the notification count, one after the other,
        /// resolving each service from SimpleIoc.Default at call time. A result whose Error is set
        /// leaves the stored count unchanged, so the badge keeps its last value. Being async void,
        /// it cannot be awaited: the command returns before the counts arrive.
        /// </summary>
        internal async void LoadNotifciationsAndWishlistCountInternal()
        {
            var wlr = await SimpleIoc.Default.GetInstance<WishListService>().GetCount();

            if (wlr.Error == null)
            {
                AppSettings.WishListCount = wlr.Result;
            }

            var mr = await SimpleIoc.Default.GetInstance<NotificationService>().GetCount();

            if ( mr.Error == null )
            {
                AppSettings.NotificationsCount = mr.Result;
            }

            // Both notifications are raised even when a request failed, so bindings re-read
            // whatever AppSettings now holds.
            RaisePropertyChanged(NotificationsCountPropertyName);
            RaisePropertyChanged(WishListCountPropertyName);
        }
        #endregion

        #region MyProfileClickedCommand/MoveDetailsClickedCommand
        /// <summary>
        /// RelayCommand MyProfileClickedCommand
        /// </summary>
        private RelayCommand _MyProfileClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand MyProfileClickedCommand
        {
            get
            {
                return _MyProfileClickedCommand ?? (_MyProfileClickedCommand = new RelayCommand(
                     () =>
                     {
                         // Each checkpoint string matches its command property's name, except in
                         // NavigationMenuButtonClickedCommand.
                         Analytics.Checkpoint("MyProfileClickedCommand");
                         // The two visibility flags are set before navigating, and
                         // MoveDetailsClickedCommand sets the same pair the other way round. Both
                         // commands target CustomerProfileView and navigate without checking the
                         // current page.
                         SimpleIoc.Default.GetInstance<CustomerProfileViewModel>().IsProfileVisible = true;
                         SimpleIoc.Default.GetInstance<CustomerProfileViewModel>().IsMoveDetailsVisible = false;
                         IsMenuOpen = false;
                         NavigationService.NavigateTo("CustomerProfileView");
                           
                     }));
            }
        }
        /// <summary>
        /// RelayCommand MoveDetailsClickedCommand
        /// </summary>
        private RelayCommand _MoveDetailsClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand MoveDetailsClickedCommand
        {
            get
            {
                return _MoveDetailsClickedCommand ?? (_MoveDetailsClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("MoveDetailsClickedCommand");
                         SimpleIoc.Default.GetInstance<CustomerProfileViewModel>().IsProfileVisible = false;
                         SimpleIoc.Default.GetInstance<CustomerProfileViewModel>().IsMoveDetailsVisible = true;
                         IsMenuOpen = false;
                         NavigationService.NavigateTo("CustomerProfileView");
                     }));
            }
        }
        /// <summary>
        /// RelayCommand DashboardClickedCommand
        /// </summary>
        private RelayCommand _DashboardClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand DashboardClickedCommand
        {
            get
            {
                return _DashboardClickedCommand ?? (_DashboardClickedCommand = new RelayCommand(
                     () =>
                     {
                         // Only closes the menu; no navigation happens here.
                         Analytics.Checkpoint("DashboardClickedCommand");
                         IsMenuOpen = false;

                         
                     }));
            }
        }
        /// <summary>
        /// RelayCommand MyValdaZanerClickedCommand
        /// </summary>
        private RelayCommand _MyValdaZanerClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand MyValdaZanerClickedCommand
        {
            get
            {
                return _MyValdaZanerClickedCommand ?? (_MyValdaZanerClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("MyValdaZanerClickedCommand");
                         IsMenuOpen = false;
                         // Skips navigation when this view is already current, so choosing the
                         // current entry only closes the menu. ExploreLocation, Services,
                         // SpecialOffers, Help, Notifications and Favorites use the same guard.
                         if (NavigationService.CurrentPageKey != "MyValdaZanerView")
                         {
                             // Passes true as the second NavigateTo argument, as ExploreLocation,
                             // Services, SpecialOffers, Help and Favorites do; the profile, move
                             // details, change password and notifications navigations omit it.
                             NavigationService.NavigateTo("MyValdaZanerView", true);
                         }
                     }));
            }
        }

        private RelayCommand _ExploreLocationClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand ExploreLocationClickedCommand
        {
            get
            {
                return _ExploreLocationClickedCommand ?? (_ExploreLocationClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("ExploreLocationClickedCommand");
                         IsMenuOpen = false;
                         if (NavigationService.CurrentPageKey != "ExploreLocationView")
                         {
                             NavigationService.NavigateTo("ExploreLocationView", true);
                         }
                     }));
            }
        }

        private RelayCommand _ServicesClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand ServicesClickedCommand
        {
            get
            {
                return _ServicesClickedCommand ?? (_ServicesClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("ServicesClickedCommand");
                         IsMenuOpen = false;
                         if (NavigationService.CurrentPageKey != "ServicesView")
                         {
                             // ServicesViewModel is reset only when navigating to it; choosing
                             // Services while ServicesView is current leaves its state untouched.
                             SimpleIoc.Default.GetInstance<ServicesViewModel>().ResetViewModel();
                             NavigationService.NavigateTo("ServicesView", true);
                         }
                     }));
            }
        }


        private RelayCommand _SpecialOffersClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand SpecialOffersClickedCommand
        {
            get
            {
                return _SpecialOffersClickedCommand ?? (_SpecialOffersClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("SpecialOffersClickedCommand");
                         IsMenuOpen = false;
                         // Shares the ServicesView guard, so when ServicesView is already current
                         // neither the reset nor ShowWithSpecialOffersFirst is applied.
                         if (NavigationService.CurrentPageKey != "ServicesView")
                         {
                             SimpleIoc.Default.GetInstance<ServicesViewModel>().ResetViewModel();
                             SimpleIoc.Default.GetInstance<ServicesViewModel>().ShowWithSpecialOffersFirst = true;
                             NavigationService.NavigateTo("ServicesView", true);
                         }
                     }));
            }
        }

        private RelayCommand _HelpClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand HelpClickedCommand
        {
            get
            {
                return _HelpClickedCommand ?? (_HelpClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("HelpClickedCommand");
                         IsMenuOpen = false;
                         if (NavigationService.CurrentPageKey != "HelpView")
                         {
                             NavigationService.NavigateTo("HelpView", true);
                         }
                     }));
            }
        }

        /// <summary>
        /// RelayCommand MenuCloseButtonClicked
        /// </summary>
        private RelayCommand _MenuCloseButtonClicked;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand MenuCloseButtonClicked
        {
            get
            {
                return _MenuCloseButtonClicked ?? (_MenuCloseButtonClicked = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("MenuCloseButtonClicked");
                         // Same effect as DashboardClickedCommand apart from the checkpoint name.
                         IsMenuOpen = false;
                     }));
            }
        }

        /// <summary>
        /// RelayCommand MenuLogoutClickedCommand
        /// </summary>
        private RelayCommand _MenuLogoutClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand MenuLogoutClickedCommand
        {
            get
            {
                return _MenuLogoutClickedCommand ?? (_MenuLogoutClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("MenuLogoutClickedCommand");
                         // Logs out before any navigation, dismisses a visible modal before going
                         // to the root view, and closes the menu last, whereas the other commands
                         // close it before navigating.
                         LogoutFromSystem();
                         if (NavigationService.IsModalVisible)
                         {
                             NavigationService.DismissModalDialog();
                         }
                         NavigationService.GotoRootView();
                         IsMenuOpen = false;
                     }));
            }
        }

        private RelayCommand _MenuChangePasswordTappedCommand;

        /// <summary>
        /// RelayCommand MenuChangePasswordTappedCommand
        /// </summary>
        public RelayCommand MenuChangePasswordTappedCommand
        {
            get
            {
                return _MenuChangePasswordTappedCommand ?? (_MenuChangePasswordTappedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("MenuChangePasswordTappedCommand");
                         IsMenuOpen = false;
                         // A visible modal is dismissed before navigating to ChangePasswordView;
                         // there is no current-page check, so the view is navigated to every time.
                         if (NavigationService.IsModalVisible)
                         {
                             NavigationService.DismissModalDialog();
                         }
                         NavigationService.NavigateTo("ChangePasswordView");
                     }));
            }
        }

        /// <summary>
        /// RelayCommand MenuNotificationsClickedCommand
        /// </summary>
        private RelayCommand _MenuNotificationsClickedCommand;

        /// <summary>
        /// Gets the Command.
        /// </summary>
        public RelayCommand MenuNotificationsClickedCommand
        {
            get
            {
                return _MenuNotificationsClickedCommand ?? (_MenuNotificationsClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("MenuNotificationsClickedCommand");
                         IsMenuOpen = false;
                         if (NavigationService.CurrentPageKey != "NotificationItemsView")
                         {
                             // Unlike most navigations in this class, this call passes no second
                             // argument to NavigateTo.
                             NavigationService.NavigateTo("NotificationItemsView");
                         }
                     }));
            }
        }


        private RelayCommand _MenuFavoritesClickedCommand;

        /// <summary>
        /// RelayCommand MenuFavoritesClickedCommand
        /// </summary>
        public RelayCommand MenuFavoritesClickedCommand
        {
            get
            {
                return _MenuFavoritesClickedCommand ?? (_MenuFavoritesClickedCommand = new RelayCommand(
                     () =>
                     {
                         Analytics.Checkpoint("MenuFavoritesClickedCommand");
                         IsMenuOpen = false;
                         // Opens WishListView, whose count is shown by WishListCount.
                         if (NavigationService.CurrentPageKey != "WishListView")
                         {
                             NavigationService.NavigateTo("WishListView", true);
                         }
                     }));
            }
        }

        /// <summary>
        /// RelayCommand<bool> NavigationMenuButtonClickedCommand
        /// </summary>
        private RelayCommand<bool> _NavigationMenuButtonClickedCommand;

        /// <summary>
        /// Gets the NavigationMenuButtonClickedCommand.
        /// </summary>
        public RelayCommand<bool> NavigationMenuButtonClickedCommand
        {
            get
            {
                return _NavigationMenuButtonClickedCommand
                    ?? (_NavigationMenuButtonClickedCommand = new RelayCommand<bool>(
                   val =>
                    {
                        // The bool parameter is assigned to IsMenuOpen directly, so one command
                        // both opens and closes the menu. Its checkpoint is named
                        // MenuButtonClickedCommand rather than after the property.
                        Analytics.Checkpoint("MenuButtonClickedCommand");
                        IsMenuOpen = val;
                    }));
            }
        }

        /// <summary>
        /// Builds a wish-list entry for the supplier service by copying its description, id and
        /// name, and takes MoveId from MyValdaZanerViewModel.CurrentValdaZa, which must be non-null
        /// when this is called.
        /// </summary>
        internal WishListItem CreateWishListItemObjectFromSupplierService(SupplierService item)
        {
            return new WishListItem {
                MoveId = SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().CurrentValdaZa.MoveId,
                SupplierServiceDescription = item.Description,
                SupplierServiceId = item.SupplierServiceId,
                SupplierServiceName = item.Name
            };
        }
        #endregion
        #endregion


    }
}
