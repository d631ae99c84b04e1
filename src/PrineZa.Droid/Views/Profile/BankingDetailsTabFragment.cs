/*
 * Lists the customer's bank accounts from CustomerProfile.BankingDetails. Tapping an account runs
 * BankDetailItemClickedCommand with it, while the add button runs the same command with null. The
 * list is rebuilt on every resume and on every CustomerProfile change.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Android.OS;
using Android.Views;
using Android.Widget;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Profile.Controls;

namespace PrineZa.Droid.Views.Profile
{
    public class BankingDetailsTabFragment : RBFragment<CustomerProfileViewModel>
    {
        public BankingDetailsTabFragment() : base(Resource.Layout.ProfileMyProfileBankingDetailsFragment) { }

        ListView BankList => _view.FindViewById<ListView>(Resource.Id.profile_banking_details_bank_list);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // The position indexes BankingDetails directly, matching the adapter built from the
            // same list in ShowBanks.
            BankList.ItemClick += (s, e) => ViewModel.BankDetailItemClickedCommand.Execute(ViewModel.CustomerProfile.BankingDetails[e.Position]);
            // Null stands for no existing entry, so one command serves both editing and adding.
            view.FindViewById<Button>(Resource.Id.profile_banking_details_add_bank).Click += (s, e) => ViewModel.BankDetailItemClickedCommand.Execute(null);

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            ShowBanks();
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e)
        {
            // The base handler runs first and this one only reacts to CustomerProfile changes.
            base.HandleViewModelChanged(sender, e);
            if (e.PropertyName == "CustomerProfile")
            {
                ShowBanks();
            }
        }

        void ShowBanks()
        {
            // A profile without banking details gets an empty list rather than null, so the list
            // just shows no rows.
            BankList.Adapter = new BankListAdapter(Activity, ViewModel.CustomerProfile.BankingDetails ?? new List<BankingDetails>());
        }
    }
}
