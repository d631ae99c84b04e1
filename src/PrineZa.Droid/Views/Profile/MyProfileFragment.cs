/*
 * Hosts the profile tabs in a ViewPager with a tab strip: Personal, Contact, Lump Sum (only when
 * the move's lump sum is calculated) and Bank Details. SetupAdapter builds a fresh adapter when
 * the view is created and again whenever CustomerProfile changes, restoring the last page index.
 * Every page change hides the keyboard.
 */
using Android.OS;
using Android.Views;
using Android.Support.V4.View;

using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;

using static Android.Support.V4.View.ViewPager;
using com.refractored;
using System.ComponentModel;

namespace PrineZa.Droid.Views.Profile {
    class MyProfileFragment : Platform.Views.RBFragment<CustomerProfileViewModel> {
        private Platform.Views.SimplePageAdapter _adapter;
        private ViewPager pager;
        /// <summary>
        /// Holds -1 until the first SetupAdapter, and afterward the last selected page index, which
        /// rebuilds restore by position rather than by tab title.
        /// </summary>
        private int _lastPageSelected = -1;

        public MyProfileFragment() : base(Resource.Layout.FProfile) {}

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            var v = base.OnCreateView(inflater, container, savedInstanceState);

            SetupAdapter(this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.IsCalculated);

            return v;
        }

        private void SetupAdapter(bool showLumpSum) {
            this.pager = _view.FindViewById<ViewPager>(Resource.Id.myProfilePager);
            // A new adapter is built on each call, using ChildFragmentManager so the tab fragments
            // belong to this fragment.
            this._adapter = new Platform.Views.SimplePageAdapter(ChildFragmentManager);
            this._adapter.AddFragment("Personal", new PersonalTabFragment());
            this._adapter.AddFragment("Contact", new ContactTabFragment());

            if (showLumpSum) {
                this._adapter.AddFragment("Lump Sum", new LumpSumTabFragment());
            }

            this._adapter.AddFragment("Bank Details", new BankingDetailsTabFragment());

            this.pager.Adapter = this._adapter;
            var tabs = _view.FindViewById<PagerSlidingTabStrip>(Resource.Id.myProfileTabs);
            tabs.SetViewPager(pager);

            // Only on the first setup is the position-tracking lambda attached and the pager's
            // current item recorded. Later rebuilds jump to the saved page without animation.
            if (this._lastPageSelected == -1) {
                this.pager.PageSelected += (o, e) => {
                    _lastPageSelected = e.Position;
                };

                this._lastPageSelected = this.pager.CurrentItem;
            } else {
                this.pager.SetCurrentItem(this._lastPageSelected, false);
            }

            // Removing before adding keeps exactly one Pager_PageSelected attached, however many
            // times SetupAdapter runs.
            this.pager.PageSelected -= Pager_PageSelected;
            this.pager.PageSelected += Pager_PageSelected;
        }

        public override void OnDestroy() {
            base.OnDestroy();
            // Detaches the keyboard handler; the position-tracking lambda stays attached.
            this.pager.PageSelected -= Pager_PageSelected;
        }

        private void Pager_PageSelected(object sender, PageSelectedEventArgs e) {
            TryHideKeyboard();
        }

        public override void HandleViewModelChanged(object sender, PropertyChangedEventArgs e) {
            base.HandleViewModelChanged(sender, e);

            if (e.PropertyName == "CustomerProfile") {
                this.SetupAdapter(this.ViewModel.CustomerProfile.CurrentMove.LumpSumInformation.IsCalculated);
            }
        }
    }
}
