/*
 * Shows the customer profile as two tabbed pages, moving details and my profile, in a ViewPager
 * linked to a sliding tab strip. When the user changes page, the change is reported to a hosting
 * MainActivity as a FragmentWithPage. SetPage then drives the pager back to the requested page and
 * reloads the profile through the view model. A ShowErrorMessage change that turns the flag on
 * opens an alert with the view model's error title and message. The save menu item hides the
 * keyboard and runs the save command.
 */
using Android.App;
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Profile
{
    [Activity(Label = "Profile")]
    public class ProfileFragment : RBFragment<CustomerProfileViewModel>
    {
        public ProfileFragment()
            : base(Resource.Layout.fragment_profile)
        {
        }
        
        /// <summary>
        /// Looked up from the fragment's view on every access rather than cached.
        /// </summary>
        public ViewPager ViewPagerControl
        {
            get
            {
               return _view.FindViewById<ViewPager>(Resource.Id.viewPagerProfile);
            }
        }
        
        SimplePageAdapter _adapter;
        
        public override Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View view= base.OnCreateView(inflater, container, savedInstanceState);
            
            // The child fragment manager is used because the pages are nested inside this
            // fragment.
            _adapter = new SimplePageAdapter(this.ChildFragmentManager);

            // The order of these calls fixes the page indexes. ShowMoveDetails, ShowProfile and
            // SetPage select pages by casting Profile_Pages values, so this order must match those
            // values.
            _adapter.AddFragment("Moving Details", new MovingDetailsFragment());            
            _adapter.AddFragment("My Profile", new MyProfileFragment());

            ViewPagerControl.Adapter = _adapter;

            var pagerSlide =view.FindViewById<com.refractored.PagerSlidingTabStrip>(Resource.Id.pagerslidingtabProfile);
            pagerSlide.SetViewPager(ViewPagerControl);

            // Removing the handler before adding it keeps a repeated OnCreateView from subscribing
            // twice, which would report each page change twice.
            ViewPagerControl.PageSelected -= ViewPagerControl_PageSelected;
            ViewPagerControl.PageSelected += ViewPagerControl_PageSelected;

            return view;
        }

        void ViewPagerControl_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Page changes are reported only when the host is MainActivity; any other host ignores
            // them.
            if (Activity is MainActivity)
            {
                ((MainActivity)Activity).ShowFragment(new FragmentWithPage(this, e.Position), true);
            }
        }

        public override void HandleViewModelChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only this property is handled, and a dialog appears only when the flag changes to
            // true.
            if (e.PropertyName== "ShowErrorMessage")
            {
                if (ViewModel.ShowErrorMessage)
                {
                    var dialog = new Android.Support.V7.App.AlertDialog.Builder(Activity);
                    dialog.SetTitle(ViewModel.ErrorMessage.Title);
                    // The OK button does nothing beyond the dialog's own dismissal.
                    dialog.SetPositiveButton("OK", (a, b) => {});
                    dialog.SetMessage(ViewModel.ErrorMessage.Message);
                    dialog.Create().Show();
                }
            }
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.profilemenu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            if (item.ItemId == Resource.Id.menu_save_profile)
            {
                // The keyboard is hidden before saving.
                TryHideKeyboard();
                SymeFen.App.Locator.GetViewModel<CustomerProfileViewModel>().SaveCustomerProfileClickedCommand.Execute(null);
            }

            return base.OnOptionsItemSelected(item);
        }

        internal void ShowMoveDetails(bool refresh = true, bool showAddresses = false)
        {
            // Passing false switches page immediately, without the scroll animation.
            ViewPagerControl.SetCurrentItem((int)Profile_Pages.MOVING_DETAILS, false);

            // The address list is opened only on request, after the moving details page is already
            // selected.
            if (showAddresses)
            {
                var fragment = _adapter.GetItem((int)Profile_Pages.MOVING_DETAILS) as MovingDetailsFragment;
                fragment.ShowAddresses();
            }

            // Refresh defaults to true, so a plain call reloads the customer profile.
            if (refresh)
                ViewModel.LoadCustomerProfileCommand.Execute(null);
        }

        internal void ShowProfile(bool refresh = true)
        {
            ViewPagerControl.SetCurrentItem((int)Profile_Pages.PROFILE, false);

            if (refresh)
                ViewModel.LoadCustomerProfileCommand.Execute(null);
        }

        public override string GetTitle(int page)
        {
            return base.GetTitle (page);
        }

        /// <summary>
        /// Any page other than moving details falls through to the profile page; for example, page
        /// 5 calls ShowProfile. Both branches use the defaults, so every SetPage reloads the
        /// profile.
        /// </summary>
        public override void SetPage(int page)
        {
            TryHideKeyboard();
            if (page == (int)Profile_Pages.MOVING_DETAILS)
            {
                ShowMoveDetails();
            }
            else
            {
                ShowProfile ();
            }
        }
    }
}
