/*
 * Drives a screen for one service item: the item passed in is kept as the original, and a clone
 * with its own budget copy is what the view edits. Unsaved edits are found by comparing the
 * original with the clone, and saving sends the clone to the service and merges the reply into the
 * original. A details pane and a suppliers pane toggle each other, and each assignment of the
 * suppliers flag reloads the assignable supplier list. Supplier actions (unassign, assign,
 * contact, rate, view details) update the original and the list's items, and they notify the view
 * by hand. When the page leaves the stack, the panes and the list are reset; backing out with
 * unsaved edits asks whether to discard them.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using Microsoft.AppCenter.Analytics;
using SymeFen.Analytics;

namespace PrineZa.Core.ViewModels {
    public class MyServiceItemViewModel : ViewModelBase {
        public const string MyServiceItemPropertyName = "MyServiceItem";
        /// <summary>
        /// Editable copy bound to the view. The price commands write into its budget, and save and
        /// supplier loading send this copy to the service.
        /// </summary>
        private MyService _MyServiceItem;
        /// <summary>
        /// The object handed to the setter. It is the baseline for HasChanged, the item that delete
        /// and unassign send, and the target that server results are merged into.
        /// </summary>
        private MyService _OriginalMyServiceItem;

        public MyServiceItemViewModel(AnalyticsService analytics) : base(analytics) {

        }

        /// <summary>
        /// Reads the original, so MyServiceItem must be assigned before the view appears, or this
        /// throws a NullReferenceException.
        /// </summary>
        public override void ViewWillAppear(string pageName) {
            base.ViewWillAppear(pageName);
            this.Title = _OriginalMyServiceItem.SupplierServiceName;
        }


        public override void ViewDidDisappear(string pageName, bool inPageStack) {
            base.ViewDidDisappear(pageName, inPageStack);
            // A page that is still in the stack (for example, under a pushed supplier details or
            // rating page) keeps its state; only a page that has been popped is reset.
            if (!inPageStack) {
                ResetViewModel();
            }
        }

        /// <summary>
        /// Writes the backing fields directly, so no change notifications fire and the suppliers
        /// setter's reload does not run. The item fields are left as they are.
        /// </summary>
        public override void ResetViewModel() {
            base.ResetViewModel();
            _DetailsViewVisible = true;
            _SuppliersViewVisible = false;
            _AvailableSuppliers = null;
        }



        public MyService MyServiceItem {
            get {
                return _MyServiceItem;
            }

            // A null value throws at Clone. The copy's budget is always set afterwards, either as
            // a CloneObject copy or as a new empty budget, and HasChanged and the price commands
            // depend on that. Assigning the same object again rebuilds the copy and drops unsaved
            // edits.
            set {
                _OriginalMyServiceItem = value;
                _MyServiceItem = _OriginalMyServiceItem.Clone();

                if (_OriginalMyServiceItem.Budget != null) {
                    _MyServiceItem.Budget = _OriginalMyServiceItem.Budget.CloneObject();
                }
                else {
                    _MyServiceItem.Budget = new MyServiceBudget();
                }
                // Raised by hand because the setter doesn't go through Set, so it notifies on
                // every assignment.
                RaisePropertyChanged(MyServiceItemPropertyName);
            }
        }

        public const string DetailsViewVisiblePropertyName = "DetailsViewVisible";
        private bool _DetailsViewVisible = true;
        public bool DetailsViewVisible {
            get {
                return _DetailsViewVisible;
            }
            // The opposite flag is written first and notified by hand after Set, so the two flags
            // stay inverse even when Set skips notifying an unchanged value.
            set {
                _SuppliersViewVisible = !value;
                Set<bool>(() => DetailsViewVisible, ref _DetailsViewVisible, value);
                RaisePropertyChanged(SuppliersViewVisiblePropertyName);
            }
        }

        public const string SuppliersViewVisiblePropertyName = "SuppliersViewVisible";
        private bool _SuppliersViewVisible = false;
        public bool SuppliersViewVisible {
            get {
                return _SuppliersViewVisible;
            }
            // Mirrors the DetailsViewVisible setter, but it also runs the supplier load on every
            // assignment, including when the value is false or unchanged.
            set {
                _DetailsViewVisible = !value;
                Set<bool>(() => SuppliersViewVisible, ref _SuppliersViewVisible, value);
                RaisePropertyChanged(DetailsViewVisiblePropertyName);
                LoadAssignedSuppliersForService.Execute(null);
            }
        }

        private RelayCommand _DeleteServiceItemCommand;
        public RelayCommand DeleteServiceItemCommand {
            get {
                // Created lazily and cached, so every binding shares one command instance. del is
                // read after the dialog is awaited, so the Yes/No callback must have run by the
                // time ShowMessage completes.
                return _DeleteServiceItemCommand ?? (_DeleteServiceItemCommand = new RelayCommand(async () => {
                    Analytics.Checkpoint("DeleteServiceItemCommand");
                    var msg = GetErrorMessage((int)ErrorCode.MyServiceItem_Delete);
                    bool del = false;
                    await DialogService.ShowMessage(msg.Message, msg.Title, "Yes", "No", (ret) => {
                        del = ret;
                    });
                    if (del) {
                        IsLoading = true;
                        LoadingText = GetResourceString("lblDeleteMessage");
                        try {
                            MyServicesService Service = SimpleIoc.Default.GetInstance<MyServicesService>();
                            // Deletes the original rather than the edited copy. On success, that
                            // same object is removed from the current ValdaZa's service list
                            // before navigating back.
                            EntityResultArgs<bool> result = await Service.DeleteService(_OriginalMyServiceItem);
                            if (result.Error != null) {
                                ShowDialogError2((int)ErrorCode.MyServiceItem_DeleteError, result.Error as ApiException);
                                return;
                            }
                            SimpleIoc.Default.GetInstance<MyValdaZanerViewModel>().CurrentValdaZa.MyServices.Remove(_OriginalMyServiceItem);
                            NavigationService.GoBack();
                        } finally {
                            IsLoading = false;
                        }
                    }
                }));
            }
        }


        private RelayCommand<string> _UpdatePlannedPriceCommand;
        public RelayCommand<string> UpdatePlannedPriceCommand {
            get {
                // Parses text from the planned price field. For example, in an en-US culture
                // "$12.50" becomes "12.50", which becomes 12.50. "$" alone becomes an empty
                // string, which becomes "0" and then 0. "abc" shows an error and leaves the budget
                // unchanged.
                return _UpdatePlannedPriceCommand ?? (_UpdatePlannedPriceCommand = new RelayCommand<string>((value) => {
                    Analytics.Checkpoint("UpdatePlannedPriceCommand");
                    Decimal val = 0;
                    value = RemoveCurrencySign(value);

                    if (string.IsNullOrEmpty(value)) {
                        value = "0";
                    }
                    // TryParse uses the current culture with number style, so "1,200" parses as
                    // 1200 in en-US.
                    if (Decimal.TryParse(value, out val)) {
                        // The budget of the edited copy is never null after the setter, so this
                        // write doesn't need a check.
                        MyServiceItem.Budget.PlannedPrice = val;
                    }
                    else {
                        ShowDialogError((int)ErrorCode.MyServiceItem_UpdatePriceError, "Planned Cost");
                    }

                }));
            }
        }


        private RelayCommand<string> _UpdateActualPriceCommand;
        public RelayCommand<string> UpdateActualPriceCommand {
            get {
                // Handles the actual price the same way as UpdatePlannedPriceCommand, but writes
                // to ActualPrice and names "Actual Cost" in the error.
                return _UpdateActualPriceCommand ?? (_UpdateActualPriceCommand = new RelayCommand<string>((value) => {
                    Analytics.Checkpoint("UpdateActualPriceCommand");
                    Decimal val = 0;
                    value = RemoveCurrencySign(value);
                    if (string.IsNullOrEmpty(value)) {
                        value = "0";
                    }
                    if (Decimal.TryParse(value, out val)) {
                        MyServiceItem.Budget.ActualPrice = val;
                    }
                    else {
                        ShowDialogError((int)ErrorCode.MyServiceItem_UpdatePriceError, "Actual Cost");
                    }
                }));
            }
        }

        private RelayCommand _SaveBudgetItemCommand;
        /// <summary>
        /// Gets the SaveBudgetItemCommand.
        /// </summary>
        public RelayCommand SaveBudgetItemCommand {
            get {
                return _SaveBudgetItemCommand ?? (_SaveBudgetItemCommand = new RelayCommand(async () => {
                    Analytics.Checkpoint("SaveBudgetItemCommand");
                    // Does nothing when HasChanged is false, so pressing save with no edits makes
                    // no service call and shows no dialog.
                    if (HasChanged) {
                        // The item is validated first; the budget is checked only if the item
                        // passes, so the user sees one validation message at a time.
                        ValidationResult Result = Validator.Default.Validate<MyService>(_MyServiceItem);
                        if (Result.IsValid) {
                            Result = Validator.Default.Validate<MyServiceBudget>(_MyServiceItem.Budget);
                            if (!Result.IsValid) {
                                ShowDialogError((int)ErrorCode.MyServiceItem_Validation, Result.ErrorMessage);
                                return;
                            }

                            IsLoading = true;
                            LoadingText = GetResourceString("lblSaving");
                            try {
                                MyServicesService Service = SimpleIoc.Default.GetInstance<MyServicesService>();
                                // Sends the edited copy to the service.
                                var result = await Service.Update(_MyServiceItem);

                                if (result.Error != null) {
                                    ShowDialogError((int)ErrorCode.MyServiceItem_Update, result.Error as ApiException);
                                    return;
                                }

                                // The reply is merged into the original, not the copy, so later
                                // HasChanged checks compare the copy against what the server
                                // returned.
                                _OriginalMyServiceItem.Merge(result.Result);
                                this.RaisePropertyChanged(MyServiceItemPropertyName);
                            } finally {
                                IsLoading = false;
                            }
                        } else {
                            ShowDialogError((int)ErrorCode.MyServiceItem_Validation, Result.ErrorMessage);
                        }
                    }
                }));
            }
        }

        bool HasChanged {
            get {
				// Null text counts as empty. An original Note of null and a copy Note of "" count
				// as unchanged.
				var isChanged = (_OriginalMyServiceItem.Description ?? "") != (_MyServiceItem.Description ?? "") ||
                                (_OriginalMyServiceItem.Note ?? "") != (_MyServiceItem.Note ?? "");
				if (isChanged)
                    return isChanged;

                // When the original had no budget, the copy holds the fresh budget made by the
                // setter. A price counts as a change only if it is set and rounds to a non-zero
                // amount, so typing 0 or 0.004 is not a change.
                if (_OriginalMyServiceItem.Budget == null) {
                    isChanged = _MyServiceItem.Budget.ActualPrice.HasValue || _MyServiceItem.Budget.PlannedPrice.HasValue;
                    if (isChanged) {
                        isChanged = Math.Round(_MyServiceItem.Budget.ActualPriceValue, 2) != 0m || Math.Round(_MyServiceItem.Budget.PlannedPriceValue, 2) != 0m;
                        return isChanged;
                    }
                }
                else {
                    // Prices are compared after rounding to two places with banker's rounding. For
                    // example, 10.004 against 10.00 is unchanged, and 0.005 rounds to 0.00. Budget
                    // fields other than the two prices are not compared.
                    isChanged = (Math.Round(_MyServiceItem.Budget.ActualPriceValue, 2) != Math.Round(_OriginalMyServiceItem.Budget.ActualPriceValue, 2)) ||
                                    (Math.Round(_MyServiceItem.Budget.PlannedPriceValue, 2) != Math.Round(_OriginalMyServiceItem.Budget.PlannedPriceValue, 2));
                    if (isChanged) return isChanged;
                }
                return false;
            }
        }

        private string RemoveCurrencySign(string val) {
            if (!string.IsNullOrEmpty(val)) {
                // Formats 1 as currency in the current culture and takes its first character,
                // which is "$" for en-US ("$1.00"). Only that one character is compared, and only
                // at the start of the input.
                var sign = (1).ToString("C").Substring(0, 1);
                if (val.StartsWith(sign)) {
                    // A lone sign returns an empty string, which the price commands then treat as
                    // "0".
                    if (val.Length == 1)
                        return string.Empty;
                    else
                        return val.Substring(1, val.Length - 1);
                }
            }
            return val;
        }

        public const string AvailableSuppliersPropertyName = "AvailableSuppliers";
        private IEnumerable<SupplierForAssign> _AvailableSuppliers = null;
        public IEnumerable<SupplierForAssign> AvailableSuppliers {
            get {
                return _AvailableSuppliers;
            }
            set {
                // Set notifies only when the reference changes. The supplier commands therefore
                // raise this name by hand after they change items inside the same collection.
                this.Set<IEnumerable<SupplierForAssign>>(() => AvailableSuppliers, ref _AvailableSuppliers, value);
            }
        }
        private RelayCommand _LoadAssignedSuppliersForService;
        public RelayCommand LoadAssignedSuppliersForService {
            get {
                return _LoadAssignedSuppliersForService ?? (_LoadAssignedSuppliersForService = new RelayCommand(async () => {
                    Analytics.Checkpoint("LoadAssignedSuppliersForService");
                    IsLoading = true;
                    LoadingText = GetResourceString("lblLoadingSuppliers");
                    try {
                        MyServicesService Service = SimpleIoc.Default.GetInstance<MyServicesService>();

                        // Asks for the suppliers that can be assigned to the edited copy. On
                        // error, the previous list stays in place.
                        EntityResultsArgs<SupplierForAssign> results = await Service.GetSuppliersForAssign(MyServiceItem);
                        if (results.Error != null) {
                            ShowDialogError((int)ErrorCode.MyServiceItem_LoadAvailableSuppliersError, results.Error as ApiException);
                            return;
                        }
                        AvailableSuppliers = results.Results;


                    } finally {
                        IsLoading = false;
                    }
                }));
            }
        }

        private RelayCommand<SupplierForAssign> _RateSupplierForAssignCommand;
        public RelayCommand<SupplierForAssign> RateSupplierForAssignCommand {
            get {
                return _RateSupplierForAssignCommand ?? (_RateSupplierForAssignCommand =
                    new RelayCommand<SupplierForAssign>((item) => {
                        Analytics.Checkpoint("RateSupplierForAssignCommand");
                        // Rating is allowed only for the assigned supplier after contact has been
                        // requested. If the service is already rated, nothing happens and no
                        // message is shown.
                        if (item.ContactRequestedDate.HasValue && item.IsAssigned) {
                            if (!MyServiceItem.IsRated) {
                                // Passes the comment, supplier and edited copy to the container's
                                // RateSupplierViewModel instance before navigating to the rating
                                // view.
                                SimpleIoc.Default.GetInstance<RateSupplierViewModel>().Comment = MyServiceItem.RatingComment;
                                SimpleIoc.Default.GetInstance<RateSupplierViewModel>().SupplierForAssign = item;
                                SimpleIoc.Default.GetInstance<RateSupplierViewModel>().MyService = MyServiceItem;
                                NavigationService.NavigateTo("RateSupplierView");
                            }
                        }
                        else {
                            ShowDialogError((int)ErrorCode.MyServiceItem_CannotRateSupplier, item.Name);
                        }
                    }));
            }
        }



        private RelayCommand<SupplierForAssign> _SupplierItemTappedCommand;
        public RelayCommand<SupplierForAssign> SupplierItemTappedCommand {
            get {
                return _SupplierItemTappedCommand ?? (_SupplierItemTappedCommand =
                    new RelayCommand<SupplierForAssign>((item) => {
                        Analytics.Checkpoint("SupplierItemTappedCommand");
                        // Passes the tapped supplier's id and name to the container's
                        // SupplierDetailsViewModel before navigating.
                        SimpleIoc.Default.GetInstance<ViewModels.SupplierDetailsViewModel>().SupplierId = item.SupplierId;
                        SimpleIoc.Default.GetInstance<ViewModels.SupplierDetailsViewModel>().SupplierName = item.Name;
                        NavigationService.NavigateTo("SupplierDetailsView");
                    }));
            }
        }

        private RelayCommand<SupplierForAssign> _SupplierForAssignedButtonTapped;
        public RelayCommand<SupplierForAssign> SupplierForAssignedButtonTapped {
            get {
                return _SupplierForAssignedButtonTapped ?? (_SupplierForAssignedButtonTapped =
                    new RelayCommand<SupplierForAssign>(async (item) => {
                        Analytics.Checkpoint("SupplierForAssignedButtonTapped");
                        try {
                            MyServicesService Service = SimpleIoc.Default.GetInstance<MyServicesService>();

                            // The flags are checked in order: CanChangeSupplier wins over
                            // CanAssignSupplier, and if neither is set the tap sends a contact
                            // request. If the user answers No in the change branch, the tap falls
                            // through to the finally block and nothing changes.
                            if (item.CanChangeSupplier) {
                                var msg = GetErrorMessage((int)ErrorCode.MyServiceItem_ConfirmChangeSupplier);
                                // The message text takes two placeholders: the current supplier's
                                // name and the service name.
                                msg.Message = string.Format(msg.Message, MyServiceItem.SupplierName, MyServiceItem.SupplierServiceName);
                                if (await ShowYesNo(msg.Message, msg.Title)) {
                                    IsLoading = true;
                                    LoadingText = GetResourceString("lblChangeSupplier");
                                    //Change supplier

                                    EntityResultArgs<bool> result = await Service.UnassignSupplier(MyServiceItem);
                                    if (result.Error != null) {
                                        ShowDialogError((int)ErrorCode.MyServiceItem_ChangeSupplier, result.Error as ApiException);
                                        return;
                                    }

                                    // Only the original and the tapped item are cleared. The
                                    // edited copy keeps its supplier fields until MyServiceItem is
                                    // assigned again.
                                    item.IsAssigned = false;
                                    _OriginalMyServiceItem.SupplierName = null;
                                    _OriginalMyServiceItem.SupplierId = null;
                                    if (_OriginalMyServiceItem.Budget != null) {
                                        _OriginalMyServiceItem.Budget.SupplierNameValue = null;
                                        _OriginalMyServiceItem.Budget.SupplierServiceId = 0;
                                    }
                                    // Items were changed in place, so the list is notified by hand
                                    // to make rows refresh.
                                    RaisePropertyChanged(AvailableSuppliersPropertyName);

                                    return;
                                }
                            }
                            else if (item.CanAssignSupplier) {
                                // Finds the supplier that is currently assigned. If there is none,
                                // the assignment proceeds without a confirmation.
                                SupplierForAssign currentSupplier = AvailableSuppliers.Where(t => t.IsAssigned).FirstOrDefault();
                                bool assign = true;
                                if (currentSupplier != null) {
                                    var msg = GetErrorMessage((int)ErrorCode.MyServiceItem_AssignSupplier);
                                    msg.Message = string.Format(msg.Message, item.Name, currentSupplier.Name, MyServiceItem.SupplierServiceName);
                                    assign = await ShowYesNo(msg.Message, msg.Title);
                                }
                                if (assign) {
                                    //Assign new supplier
                                    IsLoading = true;
                                    LoadingText = GetResourceString("lblAssignSupplier");

                                    // The supplier is assigned to the edited copy.
                                    EntityResultArgs<MyService> result = await Service.AssignSupplier(MyServiceItem, item);
                                    if (result.Error != null) {
                                        ShowDialogError((int)ErrorCode.MyServiceItem_ChangeSupplier, result.Error as ApiException);
                                        return;
                                    }
                                    item.IsAssigned = true;
                                    _OriginalMyServiceItem.Merge(result.Result);
                                    if (_OriginalMyServiceItem.Budget != null) {
                                        _OriginalMyServiceItem.Budget.SupplierNameValue = item.Name;
                                        _OriginalMyServiceItem.Budget.SupplierServiceId = item.SupplierId;
                                    }

                                    // Keeps a single assigned supplier in the list: every entry
                                    // whose SupplierId differs from the tapped one is unmarked.
                                    foreach (var supplier in AvailableSuppliers) {
                                        if (supplier.SupplierId != item.SupplierId) {
                                            supplier.IsAssigned = false;
                                        }
                                    }

                                    // Reassigns the merged original, which rebuilds the copy and
                                    // its budget from the server state; any unsaved price or text
                                    // edits are lost.
                                    MyServiceItem = _OriginalMyServiceItem;
                                    RaisePropertyChanged(AvailableSuppliersPropertyName);

                                    return;
                                }
                            }
                            else {
                                IsLoading = true;
                                LoadingText = GetResourceString("lblContactSupplier");

                                EntityResultArgs<MyService> result = await Service.ContactSupplier(MyServiceItem, item);
                                if (result.Error != null) {
                                    ShowDialogError((int)ErrorCode.MyServiceItem_ContactSupplierError, result.Error as ApiException);
                                    return;
                                }
                                // The success message goes through the error dialog helper with a
                                // success code and the supplier's name.
                                ShowDialogError((int)ErrorCode.MyServiceItem_ContactSupplierSuccess, item.Name);
                                // Records the request time locally, which lets
                                // RateSupplierForAssignCommand accept this supplier once it is
                                // assigned.
                                item.ContactRequestedDate = new DateTimeOffset(DateTime.Now);
                                RaisePropertyChanged(AvailableSuppliersPropertyName);
                            }
                        } finally {
                            // Runs on every path, including declined confirmations where no
                            // loading was shown.
                            IsLoading = false;
                        }
                    }));
            }
        }

        /// <summary>
        /// With unsaved edits, back navigation waits for the discard prompt: Yes goes back and No
        /// stays on the page with the edits kept.
        /// </summary>
        internal override async void NavigationButtonBackClickedHandler() {
            if (HasChanged) {
                if (await ShowYesNoCommon((int)ErrorCode.Common_DiscardChanges)) {
                    base.NavigationButtonBackClickedHandler();
                }
            }
            else
                base.NavigationButtonBackClickedHandler();
        }
    }
}
