/*
 * Presents a list of policy acceptance items and drives navigation from them. Selecting an item
 * hands it to the details view model taken from the default container and opens the details view.
 * Done proceeds only when every item in Policies is accepted and otherwise shows an error dialog.
 * Cancel simply goes back.
 */
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Services.Api;
using SymeFen.Core.ViewModels;
using System.Collections.Generic;
using PrineZa.Core.Models;
using System.Linq;
using SymeFen.Analytics;

namespace PrineZa.Core.ViewModels
{
    public class UserAcceptancePolicyViewModel :ViewModelBase
    {
        /// <summary>
        /// Backing fields for the commands, each built on first read of its property and reused
        /// afterwards.
        /// </summary>
        private RelayCommand<UserPolicyAcceptance> _UserPolicyClickedCommand;
        private RelayCommand _DoneClickedCommand;
        private RelayCommand _CancelClickedCommand;
        public UserAcceptancePolicyViewModel(AnalyticsService analytics) : base(analytics)
        {
            
        }

        public override void ViewWillAppear(string pageName)
        {
            base.ViewWillAppear(pageName);
        }

        /// <summary>
        /// Must be assigned before Done runs, because Done enumerates it to count unaccepted items.
        /// </summary>
        public List<UserPolicyAcceptance> Policies
        {
            get;
            set;
        }

        #region Commands

        public RelayCommand<UserPolicyAcceptance> UserPolicyClickedCommand
        {
            get
            {
                return _UserPolicyClickedCommand
                    ?? (_UserPolicyClickedCommand = new RelayCommand<UserPolicyAcceptance>((item) =>
                    {
                        this.Analytics.Checkpoint("UserPolicyClickedCommand");

                        // Item is set on the container's default instance before navigating, so
                        // the details view sees the clicked item.
                        var viewModel = SimpleIoc.Default.GetInstance<UserAcceptancePolicyDetailsViewModel>();
                        viewModel.Item = item;

                        NavigationService.NavigateTo("UserAcceptancePolicyDetailsView");
                    }));
            }
        }

        public RelayCommand DoneClickedCommand
        {
            get
            {
                return _DoneClickedCommand
                    ?? (_DoneClickedCommand = new RelayCommand(() =>
                    {
                        Analytics.Checkpoint("DoneClickedCommand");
                        // Counts unaccepted items: with three policies and two accepted, the count
                        // is 1, so the error branch runs.
                        var invalidItemsCount = Policies.Where(t => !t.Accepted).ToList().Count;
                        if (invalidItemsCount == 0)
                        {
							// Leaves this page first, then opens the next view.
							NavigationService.GoBack();
                            NavigationService.NavigateTo("MyValdaZanerView");
                        }
                        else
                        {
                            ShowDialogError(1);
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
                        // Leaves without checking Policies or changing any item.
                        NavigationService.GoBack();
                    }));
            }
        }

        #endregion
    }
}
