/*
 * Drives the profile screen: it loads the customer profile from CustomerProfileService, lets the
 * screens edit it through string-based update methods, and saves it back. Picker values arrive as
 * text and are turned into enums or decimal amounts before they are written into the profile or
 * its current move's lump-sum data. A failure becomes a formatted error message and raises
 * ShowErrorMessage, and a successful save also resets the explore-location view model. The update
 * and save members work on CustomerProfile in place, so a profile must be loaded first.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using PrineZa.Core.Services.Api;
using SymeFen;
using SymeFen.Analytics;
using SymeFen.Core;

namespace PrineZa.Core.ViewModels
{
    public class CustomerProfileViewModel : GeoViewModelBase
    {
        public CustomerProfileViewModel(AnalyticsService analytics)
            : base(analytics)
        {
        }

        // <PropertyResource name="CustomerProfile" type="CustomerProfile">
        public const string CustomerProfilePropertyName = "CustomerProfile";
        private CustomerProfile _CustomerProfile = null;
        public CustomerProfile CustomerProfile
        {
            get
            {
                return _CustomerProfile;
            }
            set
            {
                // Raises the change notice on every assignment, even when the same profile is set
                // again.
                _CustomerProfile = value;
                RaisePropertyChanged(CustomerProfilePropertyName);
            }
        }

        // <PropertyResource name="IsProfileVisible" type="bool">
        public const string IsProfileVisiblePropertyName = "IsProfileVisible";
        private bool _IsProfileVisible = false;
        public bool IsProfileVisible
        {
            get
            {
                return _IsProfileVisible;
            }
            set
            {
                // MVVM Light's Set raises a notice only when the value actually changes.
                Set(() => IsProfileVisible, ref _IsProfileVisible, value);
            }
        }

        // <PropertyResource name="IsMoveDetailsVisible" type="bool">
        public const string IsMoveDetailsVisiblePropertyName = "IsMoveDetailsVisible";
        private bool _IsMoveDetailsVisible = false;
        public bool IsMoveDetailsVisible
        {
            get
            {
                return _IsMoveDetailsVisible;
            }
            set
            {
                Set(() => IsMoveDetailsVisible, ref _IsMoveDetailsVisible, value);
            }
        }

        // <PropertyResource name="ShowErrorMessage" type="bool">
        public const string ShowErrorMessagePropertyName = "ShowErrorMessage";
        /// <summary>
        /// Has a private setter without notification; ShowError raises its change notice itself.
        /// </summary>
        public bool ShowErrorMessage { get; private set; }

        public List<string> Currencies { get; } = new List<string> { "USD", "CAD", "EUR", "GBP", "MXN" };

        #region Commands

        private RelayCommand _LoadCustomerProfileCommand;
        public RelayCommand LoadCustomerProfileCommand
        {
            get
            {
                // The command is built on the first read and reused afterwards.
                return _LoadCustomerProfileCommand ?? (_LoadCustomerProfileCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("LoadCustomerProfileCommand");
                    IsLoading = true;
                    LoadingText = GetResourceString("lblLoading");
                    try
                    {
                        var result = await SimpleIoc.Default.GetInstance<CustomerProfileService>().GetCustomerProfile();
                        if (result.Error != null)
                        {
                            // Shows message 2 of this view model's table with the server's message
                            // filled in; the current profile is left as it was.
                            ShowError(2, result.Error as ApiException);
                            return;
                        }
                        CustomerProfile = result.Result;
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }

        private RelayCommand _SaveCustomerProfileClickedCommand;
        public RelayCommand SaveCustomerProfileClickedCommand
        {
            get
            {
                return _SaveCustomerProfileClickedCommand ?? (_SaveCustomerProfileClickedCommand = new RelayCommand(async () =>
                {
                    Analytics.Checkpoint("SaveCustomerProfileClickedCommand");
                    // The SSN match is checked before any request; a mismatch shows message 1 with
                    // no server text.
                    if (CustomerProfile.ShouldValidateSsn && CustomerProfile.ValidateSsn != CustomerProfile.Ssn)
                    {
                        ShowError(1, null);
                        return;
                    }

                    IsLoading = true;
                    LoadingText = GetResourceString("lblSaving");
                    try
                    {
                        var result = await SimpleIoc.Default.GetInstance<CustomerProfileService>().UpdateCustomerProfile(CustomerProfile);
                        if (result.Error != null)
                        {
                            ShowError(3, result.Error as ApiException);
                            return;
                        }
                        // Takes the profile returned by the service, which is the server's reply,
                        // in place of the edited copy.
                        CustomerProfile = result.Result;
                        // Runs only after a successful save, so a failed save leaves the
                        // explore-location view model untouched.
                        SimpleIoc.Default.GetInstance<ExploreLocationViewModel>().ResetViewModel();
                        // Cleared before the success dialog is awaited, so loading ends while the
                        // dialog is open; the finally block clears it again on every path.
                        IsLoading = false;
                        await ShowOk(4);
                    }
                    finally
                    {
                        IsLoading = false;
                    }
                }));
            }
        }

        private RelayCommand<BankingDetails> _BankDetailItemClickedCommand;
        /// <summary>
        /// Opens a bank account of the profile, or a new one when the item is null
        /// </summary>
        public RelayCommand<BankingDetails> BankDetailItemClickedCommand
        {
            get
            {
                return _BankDetailItemClickedCommand ?? (_BankDetailItemClickedCommand = new RelayCommand<BankingDetails>((item) =>
                {
                    Analytics.Checkpoint("BankDetailItemClickedCommand");
                    // The shared detail view model receives the item before navigation, so the
                    // detail page opens on it.
                    SimpleIoc.Default.GetInstance<BankDetailItemViewModel>().BankDetailItem = item ?? BankingDetails.CreateNew();
                    NavigationService.NavigateTo("BankDetailsItemView");
                }));
            }
        }

        #endregion

        #region Updates from the screens

        public void UpdateHomeownerStatus(string value)
        {
            // Needs CurrentMove and its LumpSumInformation to be present; if either is missing, a
            // NullReferenceException is thrown.
            CustomerProfile.CurrentMove.LumpSumInformation.Homeowner = ParseEnum<HomeownerStatus>(value);
        }

        public void UpdateAccompanyMove(string value)
        {
            CustomerProfile.CurrentMove.LumpSumInformation.AccompanyingPartner = ParseEnum<PartnerType>(value);
        }

        public void UpdateTaxFilignType(string value)
        {
            CustomerProfile.CurrentMove.LumpSumInformation.TaxFilingStatus = ParseEnum<TaxFilingStatus>(value);
        }

        public void UpdatePrimaryPhoneType(string value)
        {
            CustomerProfile.PrimaryPhoneType = ParseEnum<PhoneType>(value);
        }

        public void UpdateSecondaryPhoneType(string value)
        {
            CustomerProfile.SecondaryPhoneType = ParseEnum<PhoneType>(value);
        }

        /// <summary>
        /// Takes typed text or the formatted value the screen writes back
        /// </summary>
        public void UpdatedCurrentAnnualSalary(string value)
        {
            CustomerProfile.CurrentMove.LumpSumInformation.CurrentAnnualSalary = ParseAmount(value);
        }

        public void UpdatedNewAnnualSalary(string value)
        {
            CustomerProfile.CurrentMove.LumpSumInformation.NewAnnualSalary = ParseAmount(value);
        }

        static T ParseEnum<T>(string value)
        {
            // Enum.Parse is case-sensitive here and throws ArgumentException when the converted
            // text names no member of T.
            return (T)Enum.Parse(typeof(T), value.ConvertSpaceToCamelCase());
        }

        static decimal? ParseAmount(string value)
        {
            decimal amount;
            // NumberStyles.Currency accepts a currency symbol, group separators and parentheses,
            // so "$85,000.00" under en-US becomes 85000.00, and text that does not parse stores
            // null.
            return decimal.TryParse(value, NumberStyles.Currency, CultureInfo.CurrentCulture, out amount) ? amount : (decimal?)null;
        }

        #endregion

        void ShowError(int id, ApiException ex)
        {
            var message = GetErrorMessage(id);
            // The message text is a format string whose first placeholder takes the server's
            // message; when there is no ApiException, as with the SSN mismatch, the placeholder
            // gets an empty string.
            message.Message = string.Format(message.Message, ex?.ApiError.Message);
            ErrorMessage = message;
            ShowErrorMessage = true;
            RaisePropertyChanged(ShowErrorMessagePropertyName);
        }
    }
}
