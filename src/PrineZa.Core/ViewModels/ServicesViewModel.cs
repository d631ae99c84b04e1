/*
 * Drives a two-tab screen of supplier services and special offers. Tab changes flip two visibility
 * flags, and turning a flag on runs a load command that fetches only on the first visit, while the
 * refresh commands always refetch without the loading overlay. Downloads are kept in unfiltered
 * private lists, and the public lists bound to the view are rebuilt from them through filtering
 * properties whenever a category, supplier or search text changes. Loading special offers first
 * reloads the service categories and services. Tap commands write the chosen item into shared view
 * models from the SimpleIoc container before navigating.
 */
using SymeFen.Analytics;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using PrineZa.Core.Models;


namespace PrineZa.Core.ViewModels
{
    /// <summary>
    /// Menu-based view model. The analytics service passed to the constructor goes to the base
    /// class, and every command below logs a checkpoint through it before doing its work.
    /// </summary>
    public class ServicesViewModel :
        SymeFen.Core.ViewModels.MenuViewModelBase
    {
        public ServicesViewModel(AnalyticsService analytics) :
            base(analytics)
        {
        }

        /// <summary>
        /// Adds nothing to the base behaviour; data loads when a tab's visibility flag is set to
        /// true, not here.
        /// </summary>
        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        /// <summary>
        /// Clears both tabs' data, filters and flags so the next visit starts fresh. Backing fields
        /// are written directly, so no change notifications are raised and the visibility setters
        /// are not run. The null item lists left behind make the next load command fetch again.
        /// </summary>
        public override void ResetViewModel()
        {
            base.ResetViewModel();

            this.ResetSpecialOffers();
            this.ResetSupplierServices();

            this._IsServicesVisible = false;
            this._IsSpecialOffersVisible = false;

            this._ShowWithSpecialOffersFirst = false;
        }

        #region ShowWithSpecialOffersFirst

        /// <summary>
        /// Name string of the property below, for code that refers to its change notification by
        /// name.
        /// </summary>
        public const string ShowWithSpecialOffersFirstPropertyName = "ShowWithSpecialOffersFirst";

        private bool _ShowWithSpecialOffersFirst = false;

        public bool ShowWithSpecialOffersFirst
        {
            get
            {
                return this._ShowWithSpecialOffersFirst;
            }

            set
            {
                // MvvmLight's Set stores the value and raises PropertyChanged only when it differs
                // from the current one.
                this.Set<bool>(() => this.ShowWithSpecialOffersFirst, ref this._ShowWithSpecialOffersFirst, value);

            }
        }
        #endregion

        #region  IsServicesVisible

        public const string IsServicesVisiblePropertyName = "IsServicesVisible";

        private bool _IsServicesVisible = false;
        public bool IsServicesVisible
        {
            get
            {
                return this._IsServicesVisible;
            }

            set
            {
                // Notification is raised first, then a true value starts the services load.
                // LoadSupplierServices skips the fetch once items are cached, so switching back to
                // this tab does not refetch; a false value only hides the tab.
                this.Set<bool>(() => this.IsServicesVisible, ref this._IsServicesVisible, value);

                if (value)
                {
                    this.LoadSupplierServices.Execute(null);
                }
            }
        }
        #endregion

        #region  IsSpecialOffersVisible

        public const string IsSpecialOffersVisiblePropertyName = "IsSpecialOffersVisible";

        private bool _IsSpecialOffersVisible = false;
        public bool IsSpecialOffersVisible
        {
            get
            {
                return this._IsSpecialOffersVisible;
            }

            set
            {
                // Same pattern as IsServicesVisible: a true value runs LoadSpecialOffersCommand,
                // which fetches only while no offers are cached.
                this.Set<bool>(() => this.IsSpecialOffersVisible, ref this._IsSpecialOffersVisible, value);

                if (value)
                {
                    this.LoadSpecialOffersCommand.Execute(null);
                }
            }
        }
        #endregion

        #region TabItemChangedCommand

        private GalaSoft.MvvmLight.Command.RelayCommand<int> _TabItemChangedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand<int> TabItemChangedCommand
        {
            get
            {
                // Maps the view's tab index to ServicesTab. Enum.IsDefined drops indices with no
                // enum member, so an out-of-range index changes nothing. The command object is
                // created on first access and reused afterwards.
                return this._TabItemChangedCommand ?? (this._TabItemChangedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<int>(index =>
                {
                    this.Analytics.Checkpoint();

                    if (System.Enum.IsDefined(typeof(ServicesTab), index))
                    {
                        switch ((ServicesTab)index)
                        {
                            // The chosen tab's flag is set true, which may start its load, and the
                            // other is set false, so one tab is visible at a time.
                            case ServicesTab.Services:
                                this.IsServicesVisible = true;
                                this.IsSpecialOffersVisible = false;

                                break;
                            case ServicesTab.SpecialOffers:
                                this.IsServicesVisible = false;
                                this.IsSpecialOffersVisible = true;
                                break;
                        }
                    }
                }));
            }
        }
        #endregion

        #region  Special Offers (Special Offers Tab)

        /// <summary>
        /// Clears special-offer data and filters through the backing fields without notifications;
        /// the null _specialOfferItems makes LoadSpecialOffersCommand fetch again.
        /// </summary>
        private void ResetSpecialOffers()
        {
            this._SpecialOffers = null;
            this._SpecialOfferCategories = null;

            this._specialOfferItems = null;
            this._selectedCategorySpecialOffer = null;
            this._selectedSupplierSpecialOffer = null;
            this._SpecialOfferSuppliers = null;
        }

        #region  SpecialOffers

        public const string SpecialOffersPropertyName = "SpecialOffers";

        /// <summary>
        /// List bound to the view: the current filtered result of
        /// SpecialOffersFromSelectedCategory, not the full download.
        /// </summary>
        private List<Deal> _SpecialOffers = null;

        public List<Deal> SpecialOffers
        {
            get
            {
                return this._SpecialOffers;
            }

            set
            {
                this.Set<List<Deal>>(() => this.SpecialOffers, ref this._SpecialOffers, value);
            }
        }
        #endregion
        #region  SpecialOfferCategories

        public const string SpecialOfferCategoriesPropertyName = "SpecialOfferCategories";

        private List<SupplierServiceCategory> _SpecialOfferCategories = null;

        public List<SupplierServiceCategory> SpecialOfferCategories
        {
            get
            {
                return this._SpecialOfferCategories;
            }

            set
            {
                this.Set<List<SupplierServiceCategory>>(() => this.SpecialOfferCategories, ref this._SpecialOfferCategories, value);
            }
        }

        #endregion

        /// <summary>
        /// Picker entries for the supplier filter: "All Suppliers" comes first, then one name per
        /// loaded supplier in download order. With suppliers A and B the result is ["All
        /// Suppliers", "A", "B"]; before suppliers load it holds just the first entry. A new list
        /// is built on every read.
        /// </summary>
        public List<string> SupplierNames
        {
            get
            {
                var _ret = new List<string>();
                _ret.Add("All Suppliers");

                if (this._SpecialOfferSuppliers != null &&
                    this._SpecialOfferSuppliers.Count > 0)
                {
                    _ret.AddRange(this._SpecialOfferSuppliers.Select(t => t.Name));
                }

                return _ret;
            }
        }

        #region  LoadSpecialOffersCommand

        private GalaSoft.MvvmLight.Command.RelayCommand _LoadSpecialOffersCommand = null;
        public GalaSoft.MvvmLight.Command.RelayCommand LoadSpecialOffersCommand
        {
            get
            {
                // Loads special offers with the loading overlay only while _specialOfferItems is
                // null, so it fetches once per reset. A failed load leaves the field null and the
                // next call tries again.
                return this._LoadSpecialOffersCommand ?? (this._LoadSpecialOffersCommand = new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
                {
                    this.Analytics.Checkpoint();

                    if (this._specialOfferItems == null)
                    {
                        await this.LoadSpecialOffersInternal(true);
                    }
                }));
            }
        }
        #endregion
        #region  RefreshSpecialOffersCommand

        private GalaSoft.MvvmLight.Command.RelayCommand _RefreshSpecialOffersCommand = null;
        public GalaSoft.MvvmLight.Command.RelayCommand RefreshSpecialOffersCommand
        {
            get
            {
                // Always refetches, without the overlay since showLoading is false. The current
                // category and supplier choices are kept and applied to the new data.
                return this._RefreshSpecialOffersCommand ?? (this._RefreshSpecialOffersCommand = new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
                {
                    this.Analytics.Checkpoint();

                    await this.LoadSpecialOffersInternal(false);
                }));
            }
        }
        #endregion

        #region SpecialOfferCategoryChangedCommand

        private GalaSoft.MvvmLight.Command.RelayCommand<string> _SpecialOfferCategoryChangedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand<string> SpecialOfferCategoryChangedCommand
        {
            get
            {
                // Looks the chosen name up in the services' category list. A name with no match,
                // such as "All Categories", gives null, which SpecialOffersFromSelectedCategory
                // treats as no category filter. The supplier choice stays as it was.
                return this._SpecialOfferCategoryChangedCommand ?? (this._SpecialOfferCategoryChangedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<string>((item) =>
                {
                    this.Analytics.Checkpoint();

                    var ssc = this.SupplierServiceCategories.Where(t => t.Name == item)
                                .FirstOrDefault();

                    this._selectedCategorySpecialOffer = ssc;

                    this.SpecialOffers = this.SpecialOffersFromSelectedCategory;
                }));
            }
        }
        #endregion
        #region SpecialOfferSupplierChanged

        private GalaSoft.MvvmLight.Command.RelayCommand<string> _SpecialOfferSupplierChanged;
        public GalaSoft.MvvmLight.Command.RelayCommand<string> SpecialOfferSupplierChanged
        {
            get
            {
                return this._SpecialOfferSupplierChanged ?? (this._SpecialOfferSupplierChanged = new GalaSoft.MvvmLight.Command.RelayCommand<string>((item) =>
                {
                    this.Analytics.Checkpoint();

                    // Same pattern for suppliers. "All Suppliers" matches no supplier unless one
                    // has that name, so it clears the supplier filter; among equal names the first
                    // supplier wins.
                    var supplier = this._SpecialOfferSuppliers.Where(t => t.Name == item)
                                .FirstOrDefault();

                    this._selectedSupplierSpecialOffer = supplier;

                    this.SpecialOffers = this.SpecialOffersFromSelectedCategory;
                }));
            }
        }
        #endregion

        #region SpecialOfferSupplierTapped

        private GalaSoft.MvvmLight.Command.RelayCommand<Deal> _SpecialOfferSupplierTappedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand<Deal> SpecialOfferSupplierTappedCommand
        {
            get
            {
                return this._SpecialOfferSupplierTappedCommand ?? (this._SpecialOfferSupplierTappedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Deal>((item) =>
                {
                    this.Analytics.Checkpoint();

                    // SimpleIoc.Default hands back the registered instance, so the id and name
                    // written here are what the details page reads; they are set before NavigateTo
                    // so the page sees them on arrival.
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<SupplierDetailsViewModel>().SupplierId = item.SupplierId;
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<SupplierDetailsViewModel>().SupplierName = item.SupplierName;

                    this.NavigationService.NavigateTo(nameof(Models.CouchbaseModels.ApplicationPageName.SupplierDetailsView));
                }));
            }
        }
        #endregion
        #region SpecialOfferTapped

        private GalaSoft.MvvmLight.Command.RelayCommand<Deal> _SpecialOfferTappedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand<Deal> SpecialOfferTappedCommand
        {
            get
            {
                return this._SpecialOfferTappedCommand ?? (this._SpecialOfferTappedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<Deal>((item) =>
                {
                    this.Analytics.Checkpoint();

                    // Hands the tapped deal to the offer page and marks its supplier entry as
                    // tappable, both before navigating.
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<SpecialOfferViewModel>().SpecialOffer = item;
                    GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<SpecialOfferViewModel>().SupplierInListViewTappable = true;

                    this.NavigationService.NavigateTo(nameof(Models.CouchbaseModels.ApplicationPageName.SpecialOfferView));
                }));
            }
        }
        #endregion

        /// <summary>
        /// Unfiltered special-offer state: the downloaded lists and the current filter choices. A
        /// null selection means no filter on that field; a null _specialOfferItems means nothing
        /// has loaded yet.
        /// </summary>
        private Supplier _selectedSupplierSpecialOffer = null;
        private SupplierServiceCategory _selectedCategorySpecialOffer = null;
        private List<Deal> _specialOfferItems = null;
        private List<Supplier> _SpecialOfferSuppliers = null;

        /// <summary>
        /// Runs the services load first, without its own overlay, and stops if that load fails. It
        /// then fetches offers and suppliers in turn; each API error shows a dialog with its own
        /// code and leaves the cached lists unchanged. The lists are stored only when both calls
        /// succeed.
        /// </summary>
        private async Task LoadSpecialOffersInternal(bool showLoading)
        {
            if (showLoading)
            {
                this.LoadingText = this.GetResourceString("lblLoadingSpecialOffers");
                this.IsLoading = true;
            }

            try
            {
                var servicesLoaded = await this.LoadSupplierServicesInternal(false);

                if (servicesLoaded)
                {
                    var service = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Services.Api.SupplierServiceService>();

                    var _result = await service.GetSpecialOffers();

                    if (_result.Error != null)
                    {
                        this.ShowDialogError(7, _result.Error as SymeFen.Core.ApiException);
                    }
                    else
                    {
                        var suppliersResult = await service.GetSuppliers();

                        if (suppliersResult.Error != null)
                        {
                            this.ShowDialogError(8, suppliersResult.Error as SymeFen.Core.ApiException);
                        }
                        else
                        {
                            // Suppliers and offers are stored together, then the bound list is
                            // rebuilt with the current category and supplier choices.
                            this._SpecialOfferSuppliers = suppliersResult.Results.ToList();

                            this._specialOfferItems = _result.Results.ToList();
                            this.SpecialOffers = this.SpecialOffersFromSelectedCategory;
                        }
                    }
                }
            }
            finally
            {
                // The overlay is cleared in finally, so an exception from an API call cannot leave
                // it showing; it is only touched when this call turned it on.
                if (showLoading)
                {
                    this.IsLoading = false;
                }
            }
        }

        /// <summary>
        /// Builds the bound offer list from _specialOfferItems: an optional category filter, then
        /// an optional supplier filter, sorted by name. Each Deal lists category ids, which are
        /// compared with the selected category's id. Example: with category 5 selected, a deal with
        /// Categories [3, 5] yields one join row for 5 and is kept, a deal with [3] is dropped; if
        /// supplier 9 is also selected, only kept deals with SupplierId 9 remain.
        /// </summary>
        private List<Deal> SpecialOffersFromSelectedCategory
        {
            get
            {
                IEnumerable<Deal> ret = null;

                if (this._selectedCategorySpecialOffer == null)
                {
                    ret = this._specialOfferItems;
                }
                else
                {
                    //a manual inner join between the collections
                    ret = this._specialOfferItems
                                    .SelectMany(i => i.Categories, (i, c) => new { i, c })
                                    .Where(a => a.c == this._selectedCategorySpecialOffer.SupplierServiceCategoryId)
                                    .Select(a => a.i);
                }

                if (this._selectedSupplierSpecialOffer != null)
                {
                    ret = ret.Where(i => i.SupplierId == this._selectedSupplierSpecialOffer.SupplierId);
                }

                // Distinct removes the repeated rows the join yields when a deal lists the
                // selected id more than once; those rows hold the same object.
                return ret.OrderBy(s => s.Name)
                            .Distinct()
                            .ToList();
            }
        }

        #endregion  Special Offers

        #region  Services

        #region  SupplierServices

        public const string SupplierServicesPropertyName = "SupplierServices";

        /// <summary>
        /// Bound list: the filtered view of _supplierServiceItems.
        /// </summary>
        private List<SupplierService> _SupplierServices = null;

        public List<SupplierService> SupplierServices
        {
            get
            {
                return this._SupplierServices;
            }

            // Writes the field and raises notification every time, unlike Set, so assigning the
            // same list still refreshes bindings. The wishlist and add commands call
            // RaisePropertyChanged with this name after changing item flags in place.
            set
            {
                this._SupplierServices = value;
                this.RaisePropertyChanged(SupplierServicesPropertyName);
            }
        }

        /// <summary>
        /// Builds the bound services list from _supplierServiceItems: filters by the selected
        /// category, matching each service category's SupplierServiceCategoryId against the
        /// selected one, then by _searchText, and sorts by name.
        /// </summary>
        private List<SupplierService> SupplierServiceFromSelectedCategory
        {
            get
            {
                IEnumerable<SupplierService> ret = null;

                if (this._selectedCategory == null)
                {
                    ret = this._supplierServiceItems;
                }
                else
                {
                    //a manual inner join between the collections
                    ret = this._supplierServiceItems
                                    .SelectMany(i => i.Categories, (i, c) => new { i, c })
                                    .Where(a => a.c.SupplierServiceCategoryId == this._selectedCategory.SupplierServiceCategoryId)
                                    .Select(a => a.i);
                }

                // Pairs each service with each of its tags; DefaultIfEmpty gives an untagged
                // service one row with a null tag so its name and description can still match. A
                // row passes on an exact case-insensitive tag match or a case-insensitive
                // substring of name or description. Example: search "cake" on "Wedding Cakes"
                // tagged cake and dessert gives two passing rows, and Distinct below keeps the
                // service once.
                if (!string.IsNullOrEmpty(this._searchText))
                {
                    ret = ret.SelectMany(i => i.Tags.DefaultIfEmpty(), (i, tag) => new { i, tag })
                            .Where(a => (a.tag != null && a.tag.Name.ToLower().Equals(this._searchText.ToLower())) ||
                                        a.i.Name.ToLower().Contains(this._searchText.ToLower()) ||
                                        a.i.Description.ToLower().Contains(this._searchText.ToLower()))
                            .Select(a => a.i);
                }

                return ret.OrderBy(t => t.Name)
                            .Distinct()
                            .ToList();
            }
        }

        #endregion

        #region  SupplierServiceCategories

        /// <summary>
        /// Name string of the category list property, for code that refers to its change
        /// notification by name.
        /// </summary>
        public const string SupplierServiceCategoriesPropertyName = "SupplierServiceCategories";

        private List<SupplierServiceCategory> _SupplierServiceCategories = null;

        public List<SupplierServiceCategory> SupplierServiceCategories
        {
            get
            {
                return this._SupplierServiceCategories;
            }

            set
            {
                this.Set<List<SupplierServiceCategory>>(() => this.SupplierServiceCategories, ref this._SupplierServiceCategories, value);
            }
        }

        /// <summary>
        /// Category picker entries: "All Categories" first, then loaded category names in download
        /// order. Choosing that first entry matches no category, so the category commands set a
        /// null selection and the filter is cleared.
        /// </summary>
        public List<string> SupplierCategoryNames
        {
            get
            {
                var _ret = new List<string>();
                _ret.Add("All Categories");

                if (this._SupplierServiceCategories != null &&
                    this._SupplierServiceCategories.Count > 0)
                {
                    _ret.AddRange(this._SupplierServiceCategories.Select(t => t.Name));
                }

                return _ret;
            }
        }

        #endregion

        #region  LoadSupplierServices

        private GalaSoft.MvvmLight.Command.RelayCommand _LoadSupplierServices = null;
        public GalaSoft.MvvmLight.Command.RelayCommand LoadSupplierServices
        {
            get
            {
                // First-load command for the services tab: fetches with the overlay only while
                // _supplierServiceItems is null.
                return this._LoadSupplierServices ?? (this._LoadSupplierServices = new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
                {
                    this.Analytics.Checkpoint();

                    if (this._supplierServiceItems == null)
                    {
                        await this.LoadSupplierServicesInternal(true);
                    }
                }));
            }
        }

        #endregion

        #region  RefreshSupplierServices

        private GalaSoft.MvvmLight.Command.RelayCommand _RefreshSupplierServices = null;
        public GalaSoft.MvvmLight.Command.RelayCommand RefreshSupplierServices
        {
            get
            {
                // Always refetches categories and services without the overlay; the current
                // category and search text are applied to the new data.
                return this._RefreshSupplierServices ?? (this._RefreshSupplierServices = new GalaSoft.MvvmLight.Command.RelayCommand(async () =>
                {
                    this.Analytics.Checkpoint();

                    await this.LoadSupplierServicesInternal(false);
                }));
            }
        }

        #endregion

        #region  WishlistItemTapped

        private GalaSoft.MvvmLight.Command.RelayCommand<SupplierService> _WishlistItemTappedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand<SupplierService> WishlistItemTappedCommand
        {
            get
            {
                // Toggles the service's wishlist membership on the server. Items already in My
                // Services return before the try, so the overlay is never shown for them. On
                // success the shared WishListCount and item.IsInWishList change and the list
                // re-raises notification so rows redraw; on failure an error dialog appears and
                // nothing local changes.
                return this._WishlistItemTappedCommand ?? (this._WishlistItemTappedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<SupplierService>(async (SupplierService item) =>
                {
                    this.Analytics.Checkpoint();

                    //if in my services , then they have to remove it from there first to remove from Wish List
                    if (item.IsInMyServices)
                    {
                        return;
                    }

                    try
                    {
                        var service = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Services.Api.WishListService>();

                        if (item.IsInWishList)
                        {
                            this.IsLoading = true;
                            this.LoadingText = this.GetResourceString("lblWishListRemove");

                            // Both branches build the wishlist item the same way; only the API
                            // call, the error code and the counter direction differ.
                            WishListItem wishListItem = this.CreateWishListItemObjectFromSupplierService(item);

                            var result = await service.DeleteWishList(wishListItem);

                            if (result.Error != null)
                            {
                                this.ShowDialogError(3, result.Error as SymeFen.Core.ApiException);
                            }
                            else
                            {
                                this.AppSettings.WishListCount--;
                                item.IsInWishList = false;
                                this.RaisePropertyChanged(SupplierServicesPropertyName);
                            }
                        }
                        else
                        {
                            this.IsLoading = true;
                            this.LoadingText = this.GetResourceString("lblWishListAdd");

                            WishListItem wishListItem = this.CreateWishListItemObjectFromSupplierService(item);

                            var result = await service.AddWishList(wishListItem);

                            if (result.Error != null)
                            {
                                this.ShowDialogError(2, result.Error as SymeFen.Core.ApiException);
                            }
                            else
                            {
                                this.AppSettings.WishListCount++;
                                item.IsInWishList = true;
                                this.RaisePropertyChanged(SupplierServicesPropertyName);
                            }
                        }

                    }
                    finally
                    {
                        // Clears the overlay however the call ends, including exceptions.
                        this.IsLoading = false;
                    }
                }));
            }
        }

        #endregion

        #region  AddToServicesTapped

        private GalaSoft.MvvmLight.Command.RelayCommand<SupplierService> _AddToServicesTappedHanlder;
        public GalaSoft.MvvmLight.Command.RelayCommand<SupplierService> AddToServicesTappedHanlder
        {
            get
            {
                // Adds the service through the API, then appends the returned record to
                // MyValdaZanerViewModel's CurrentValdaZa.MyServices so that screen shows it
                // without a reload, marks the item and refreshes the list. An API error shows
                // dialog 4 and changes nothing.
                return this._AddToServicesTappedHanlder ?? (this._AddToServicesTappedHanlder = new GalaSoft.MvvmLight.Command.RelayCommand<SupplierService>(async (item) =>
                {
                    this.Analytics.Checkpoint();

                    this.LoadingText = this.GetResourceString("lblAddService");
                    this.IsLoading = true;

                    try
                    {
                        var service = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Services.Api.MyServicesService>();
                        var _result = await service.Add(item.SupplierServiceId, 0);

                        if (_result.Error != null)
                        {
                            this.ShowDialogError(4, _result.Error as SymeFen.Core.ApiException);
                        }
                        else
                        {
                            var vm = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>();

                            vm.CurrentValdaZa.MyServices.Add(_result.Result);
                            item.IsInMyServices = true;
                            this.RaisePropertyChanged(SupplierServicesPropertyName);

                            var errMsg = this.GetErrorMessage(5);
                            // The message from error entry 5 is formatted with the service name. A
                            // false answer from ShowYesNo leads to My Services: that view model is
                            // set to show My Services and hide the budget and tasks sections
                            // before navigating.
                            var _keepBrowsing = await this.ShowYesNo(string.Format(errMsg.Message, item.Name), errMsg.Title, "Keep Browsing", "Go To My Services");

                            if (!_keepBrowsing)
                            {
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().IsMyServicesVisible = true;
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().IsMoveBudgetVisible = false;
                                GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().IsMyTasksVisible = false;

                                this.NavigationService.NavigateTo(nameof(Models.CouchbaseModels.ApplicationPageName.MyValdaZanerView), true);
                            }
                        }
                    }
                    finally
                    {
                        this.IsLoading = false;
                    }
                }));
            }
        }

        #endregion

        #region  FilterListByCategoryCommand

        private GalaSoft.MvvmLight.Command.RelayCommand<string> _CategoryChangedCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand<string> CategoryChangedCommand
        {
            get
            {
                // Selects a category by name; a name with no match, such as "All Categories", sets
                // null and removes the category filter. The current search text is kept and
                // applied again.
                return this._CategoryChangedCommand ?? (this._CategoryChangedCommand = new GalaSoft.MvvmLight.Command.RelayCommand<string>((item) =>
                {
                    this.Analytics.Checkpoint();

                    var ssc = this.SupplierServiceCategories.Where(t => t.Name == item)
                                .FirstOrDefault();

                    this._selectedCategory = ssc;

                    this.SupplierServices = this.SupplierServiceFromSelectedCategory;
                }));
            }
        }
        #endregion
        #region FilterListByTextAndCategoryCommand

        private GalaSoft.MvvmLight.Command.RelayCommand<string> _FilterListByTextAndCategoryCommand;
        public GalaSoft.MvvmLight.Command.RelayCommand<string> FilterListByTextAndCategoryCommand
        {
            get
            {
                // Stores the typed text and rebuilds the list with the current category; null or
                // empty text removes the text filter.
                return this._FilterListByTextAndCategoryCommand ?? (this._FilterListByTextAndCategoryCommand = new GalaSoft.MvvmLight.Command.RelayCommand<string>((text) =>
                {
                    this.Analytics.Checkpoint();

                    this._searchText = text;
                    this.SupplierServices = this.SupplierServiceFromSelectedCategory;
                }));
            }
        }
        #endregion

        /// <summary>
        /// Unfiltered download, current category choice and search text. A null
        /// _supplierServiceItems means not loaded yet; an empty _searchText means no text filter.
        /// </summary>
        private List<SupplierService> _supplierServiceItems = null;
        private SupplierServiceCategory _selectedCategory = null;
        private string _searchText = string.Empty;

        /// <summary>
        /// Fetches categories, then services, and returns false as soon as either call reports an
        /// error, after a dialog with code 1 or 6; true means both lists were refreshed. Categories
        /// are published before the services call, so the category picker updates even if services
        /// fail. The special-offer load calls this with showLoading false and uses the result to
        /// decide whether to go on.
        /// </summary>
        private async Task<bool> LoadSupplierServicesInternal(bool showLoading)
        {
            if (showLoading)
            {
                this.LoadingText = this.GetResourceString("lblLoading");
                this.IsLoading = true;
            }

            try
            {
                var service = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<Services.Api.SupplierServiceService>();
                var _result = await service.GetSupplierServiceCategories();

                if (_result.Error != null)
                {
                    this.ShowDialogError(1, _result.Error as SymeFen.Core.ApiException);
                    return false;
                }
                else
                {
                    this.SupplierServiceCategories = _result.Results.ToList();

                    if (this._selectedCategory != null)
                    {
                        this.SupplierServiceCategories.Where(ssc => ssc.SupplierServiceCategoryId == this._selectedCategory.SupplierServiceCategoryId).FirstOrDefault();
                    }

                    var _serviceResult = await service.GetSupplierServicesOnly();

                    if (_serviceResult.Error != null)
                    {
                        this.ShowDialogError(6, _serviceResult.Error as SymeFen.Core.ApiException);
                        return false;
                    }
                    else
                    {
                        this._supplierServiceItems = _serviceResult.Results.ToList();
                        // Categories are matched by id in the filter, so a _selectedCategory
                        // object kept from an earlier download still filters the new list, and the
                        // choice and search text carry over a refresh.
                        this.SupplierServices = this.SupplierServiceFromSelectedCategory;
                    }
                }
            }
            finally
            {
                if (showLoading)
                {
                    this.IsLoading = false;

                }
            }

            return true;
        }

        /// <summary>
        /// Clears services data and filters through the fields without notifications; a null
        /// _supplierServiceItems makes the next LoadSupplierServices fetch again, and an empty
        /// _searchText turns the text filter off.
        /// </summary>
        private void ResetSupplierServices()
        {
            this._SupplierServices = null;
            this._SupplierServiceCategories = null;

            this._selectedCategory = null;
            this._supplierServiceItems = null;
            this._searchText = string.Empty;
        }
        #endregion

    }
}
