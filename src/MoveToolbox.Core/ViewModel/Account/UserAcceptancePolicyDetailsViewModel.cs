/*
 * Backs a screen that shows a policy the user must accept, decoding its stored content to HTML and
 * sending an acceptance to the server. Item must be assigned before GetPolicyAsHtml or the accept
 * command runs, because both read it. Accepting marks Item as accepted only after the service
 * reports no error, then navigates back. Cancelling navigates back without touching Item.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using SymeFen.Analytics;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using System;
using System.Text;
using PrineZa.Core.Services.Api;
using PrineZa.Core.Models;

namespace PrineZa.Core.ViewModels
{
    public class UserAcceptancePolicyDetailsViewModel :ViewModelBase
    {
        private RelayCommand _AcceptClickedCommand;
        private RelayCommand _CancelClickedCommand;
        public UserAcceptancePolicyDetailsViewModel(AnalyticsService analytics) : base(analytics)
        {
            
        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        /// <summary>
        /// The policy shown on the page. It is changed in place on acceptance, so any other holder
        /// of the same instance also sees the new Accepted and DateAccepted values.
        /// </summary>
        public UserPolicyAcceptance Item
        {
            get;
            set;
        }


        #region Public Method

        public string GetPolicyAsHtml()
        {
            // ContentData is Base64 text, and Convert.FromBase64String throws a FormatException if
            // it is malformed. The bytes are read as UTF-8, so "SGk=" becomes "Hi".
            return Encoding.UTF8.GetString(Convert.FromBase64String(Item.ContentData));
        }

        #endregion

        #region Commands

        public RelayCommand AcceptClickedCommand
        {
            get
            {
                return _AcceptClickedCommand
                    ?? (_AcceptClickedCommand = new RelayCommand(
                    async () =>
                    {
                        Analytics.Checkpoint("AcceptClickedCommand");

                       
                        IsLoading = true;
                        LoadingText = GetResourceString("loadingAccept");

                        try
                        {
                            var policyService = SimpleIoc.Default.GetInstance<UserPolicyAcceptanceService>();
                            var acceptResult = await policyService.AcceptPolicy(Item);
                            // On failure the Error is cast to ApiException, and its message fills
                            // the placeholder in message entry 1. Returning here leaves Item
                            // unaccepted and the page open, while finally still clears IsLoading.
                            if (acceptResult.Error != null)
                            {
                                var tmpError = GetErrorMessage(1);
                                await DialogService.ShowError(string.Format(tmpError.Message, ((ApiException)acceptResult.Error).ApiError.Message), tmpError.Title, "OK", null);
                                return;
                            }
                            Item.Accepted = true;
                            Item.DateAccepted = DateTimeOffset.Now;
                            NavigationService.GoBack();
                        }
                        finally
                        {
                            IsLoading = false;
                        }
                    }));
            }
        }
        public RelayCommand CancelClickedCommand
        {
            get
            {
                return _CancelClickedCommand
                    ?? (_CancelClickedCommand = new RelayCommand(() =>
                    {
                        Analytics.Checkpoint("CancelClickedCommand");
                        NavigationService.GoBack();
                    }));
            }
        }

        #endregion
    }
}
