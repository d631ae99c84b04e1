/*
 * Base activity for the drawer screen. Seven fragments live in one MainFrame container and are
 * switched by hiding and showing them, never recreated. mCurrentFragment tracks the visible
 * fragment and page, and mStackFragments holds the back history of (fragment, page) entries.
 * Drawer taps, navigation items, Back and intercepted StartActivity calls all end in ShowFragment,
 * which updates both. After setting the layout, subclasses must call SetupNavLayoutMenu and then
 * SetupFragments, which create the cached views, fragments and stack that later calls use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.OS;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Widget;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Core.Models;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Help;
using PrineZa.Droid.Views.Location;
using PrineZa.Droid.Views.ValdaZaner;
using PrineZa.Droid.Views.Navigation;
using PrineZa.Droid.Views.Profile;
using PrineZa.Droid.Views.Services;
using SymeFen.Core;
using SymeFen.Core.ViewModels;

namespace PrineZa.Droid.Views
{
    public abstract class RBNavLayoutActivity<T> : RBActivityBase where T : ViewModelBase
    {
        public abstract MyValdaZanerViewModel ViewModel { get; }

        public NavigationView NavView { get; set; }
        public DrawerLayout DrawLayout { get; set; }

        bool _MenuOpen=false;

        public abstract void AddButtonClicked();
    
        ProfileFragment profileFragment;
        HelpFragment helpFragment;
        ExploreLocationFragment exploreLocationFragment;
        ValdaZanerFragment valdaZanerFragment;
        ServicesFragment servicesFragment;
        NotificationFragment notificationFragment;
        WishlistFragment wishlistFragment;

        /// <summary>
        /// Creates each fragment and the history stack, then adds all seven to MainFrame in one
        /// transaction and hides all but the planner, which starts visible. The planner's MY_TASKS
        /// entry becomes both the current fragment and the bottom of the stack. No pop path in this
        /// class removes that bottom entry, and GetClosestValdaZanerPage depends on it.
        /// </summary>
        internal void SetupFragments()
        {
            profileFragment = new ProfileFragment();
            helpFragment = new HelpFragment();
            exploreLocationFragment = new ExploreLocationFragment();
            valdaZanerFragment = new ValdaZanerFragment();
            servicesFragment = new ServicesFragment();
            notificationFragment = new NotificationFragment();
            wishlistFragment = new WishlistFragment();
            mStackFragments = new Stack<FragmentWithPage>();

            //create all fragments once, keep them instantiated and toggle their visibility state
            FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
            transaction.Add(Resource.Id.MainFrame, profileFragment);
            transaction.Add(Resource.Id.MainFrame, helpFragment);
            transaction.Add(Resource.Id.MainFrame , exploreLocationFragment);
            transaction.Add(Resource.Id.MainFrame , valdaZanerFragment);
            transaction.Add(Resource.Id.MainFrame , servicesFragment);
            transaction.Add(Resource.Id.MainFrame , notificationFragment);
            transaction.Add(Resource.Id.MainFrame , wishlistFragment);

            transaction.Hide(helpFragment);
            transaction.Hide(exploreLocationFragment);
            transaction.Hide(servicesFragment);
            transaction.Hide(profileFragment);
            transaction.Hide(notificationFragment);
            transaction.Hide(wishlistFragment);

            transaction.Commit();

            mCurrentFragment = new FragmentWithPage(valdaZanerFragment, (int) ValdaZaner_Pages.MY_TASKS);
            AddFragmentToNavigationStack(mCurrentFragment);
        }


        TextView HeartCount;
        TextView BellCount;

        TextView ProfileName;
        TextView MenuTotal;
        TextView MenuRemaining;
        TextView MenuMovedate;

        /// <summary>
        /// Wires the toolbar as action bar with a drawer toggle, hooks every drawer tap to a
        /// fragment switch or a view model command, and caches the header and badge TextViews that
        /// later refreshes write to. It must run after the layout is set, since every lookup is by
        /// id within it.
        /// </summary>
        public void SetupNavLayoutMenu()
        {
            var toolbar= FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            // IOS version has a button with a transparent background but as we have
            // a bg colour in the toolbar we need to use an image
            SupportActionBar.SetHomeAsUpIndicator(Resource.Drawable.Menu);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            DrawLayout = FindViewById<DrawerLayout>(Resource.Id.draw_layout);
            NavView = FindViewById<NavigationView>(Resource.Id.nav_view);
            var drawerToggle = new Android.Support.V7.App.ActionBarDrawerToggle(this, DrawLayout, toolbar,
                Resource.String.drawer_open, Resource.String.drawer_close);

            var profileTab = FindViewById<LinearLayout>(Resource.Id.menu_profile);
            profileTab.Click += (a, b) => 
            {
                ShowFragment(new FragmentWithPage(profileFragment, (int) Profile_Pages.PROFILE));
                SupportActionBar.Title = "Profile";
                DrawLayout.CloseDrawers();
            };

            // This tab opens the profile fragment on its BANK page, whereas the footer
            // change-password button below runs a view model command instead.
            var passwordTab = FindViewById<LinearLayout>(Resource.Id.menu_change_password);
            passwordTab.Click += (a, b) =>
            {
                ShowFragment(new FragmentWithPage(profileFragment, (int)Profile_Pages.BANK));
                SupportActionBar.Title = "Profile";
                DrawLayout.CloseDrawers();
            };

            // Navigation Menu
            var wishlistHeart = FindViewById<ImageView>(Resource.Id.menu_nav_wishlist_img);
            wishlistHeart.Click += (a,b) =>
            {
                ShowWishlist();
            };
            var wishlistText = FindViewById<TextView>(Resource.Id.menu_nav_wishlist_text);
            wishlistText.Click += (a, b) =>
            {
                ShowWishlist();
            };
            var bellImg = FindViewById<ImageView>(Resource.Id.menu_nav_notifications_img);
            bellImg.Click += (a, b) =>
            {
                ShowNotifications();
            };
            var bellText = FindViewById<TextView>(Resource.Id.menu_nav_notifications_text);
            bellText.Click += (a, b) =>
            {
                ShowNotifications();
            };
            // The title is set from the menu item before HandleNavigation runs, so a fragment
            // implementing IRBFragment overwrites it with its own page title inside ShowFragment.
            NavView.NavigationItemSelected += (sender, e) => 
            {
                //recheck the item to send it to the back in case updates the state
                e.MenuItem.SetChecked(true);

                SupportActionBar.TitleFormatted = e.MenuItem.TitleFormatted;

                HandleNavigation(e.MenuItem.ItemId);

                DrawLayout.CloseDrawers();
            };

            // FOOTER menu
            var logoutBtn = FindViewById<TextView>(Resource.Id.nav_users_profile_menu_logout_btn);
            // Logout and change password go to view model commands with a null parameter, not to a
            // fragment.
            logoutBtn.Click += (a,b) =>
            {
                ViewModel.MenuLogoutClickedCommand.Execute(null);
            };
            var changePasswordBtn = FindViewById<TextView>(Resource.Id.nav_users_profile_menu_change_password_btn);
            changePasswordBtn.Click += (a,b) =>
            {
                ViewModel.MenuChangePasswordTappedCommand.Execute(null);
            };

            DrawLayout.SetDrawerListener(drawerToggle);

            ProfileName = FindViewById<TextView>(Resource.Id.profile_name);
            MenuTotal = FindViewById<TextView>(Resource.Id.menu_total);
            MenuRemaining = FindViewById<TextView>(Resource.Id.menu_remaining);
            MenuMovedate = FindViewById<TextView>(Resource.Id.menu_movedate);
            // POPULATE PANE

            HeartCount = FindViewById<TextView>(Resource.Id.menu_nav_wishlist_text);
            // HeartCount and BellCount are the same views as the wishlist and notification labels
            // found above, so showing the counts replaces those labels' text.
            BellCount = FindViewById<TextView>(Resource.Id.menu_nav_notifications_text);

            DrawLayout.DrawerStateChanged += DrawLayout_DrawerStateChanged;
         }

        /// <summary>
        /// Shows the notification fragment on page 0, then sets a literal title that replaces any
        /// title ShowFragment took from the fragment, closes the drawer and asks the fragment to
        /// load.
        /// </summary>
        void ShowNotifications()
        {
            ShowFragment(new FragmentWithPage(notificationFragment, 0));
            SupportActionBar.Title = "Notifications";
            DrawLayout.CloseDrawers();
            notificationFragment.LoadNotifications();
        }

        void ShowWishlist()
        {
            ShowFragment(new FragmentWithPage(wishlistFragment, 0));
            wishlistFragment.Reload();
            SupportActionBar.Title = "My Wish List";
            DrawLayout.CloseDrawers();
        }

        /// <summary>
        /// Any exception is swallowed, for example when nothing has focus and CurrentFocus is null,
        /// so callers are never interrupted by this call.
        /// </summary>
        protected void TryHideKeyboard()
        {
            try
            {
                var inputManager = (Android.Views.InputMethods.InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
                inputManager.HideSoftInputFromWindow(CurrentFocus.WindowToken, Android.Views.InputMethods.HideSoftInputFlags.None);
            }
            catch (Exception) { }
        }

        /// <summary>
        /// Runs on every drawer state change, so several times per open or close. It hides the
        /// keyboard, and while the drawer is open it starts the count reload on a worker thread.
        /// Meanwhile the badges and header are refreshed at once from the values the view model
        /// already holds.
        /// </summary>
        private void DrawLayout_DrawerStateChanged(object sender, DrawerLayout.DrawerStateChangedEventArgs e)
        {
            TryHideKeyboard();

            if (DrawLayout.IsDrawerOpen(Android.Support.V4.View.GravityCompat.Start))
            {
                //refresh upon opening the menu
                Task.Factory.StartNew(() =>
                {
                    ViewModel.LoadNotificationsAndWishListCountCommand.Execute(null);
                });
            }
            UpdateNotificationAndWishListCount();

            var profile = ViewModel.CustomerProfile;

            ProfileName.Text = $"{profile.FirstName} {profile.LastName}";
            MenuTotal.Text = $"{ViewModel.MoveSummary.Total:C}";
            MenuRemaining.Text = $"{ViewModel.MoveSummary.Remaining:C}";
            MenuMovedate.Text = ViewModel.MoveSummary.MoveDate.HasValue ? ViewModel.MoveSummary.MoveDate.Value.ToString("dd MMM yyyy") : "";
        }

        void UpdateNotificationAndWishListCount()
        {
            HeartCount.Text = ViewModel.WishListCount.ToString();
            BellCount.Text = ViewModel.NotificationsCount.ToString();
        }

        /// <summary>
        /// The fragment and page currently shown. ShowFragment hides this fragment when switching,
        /// so it must match what is actually visible.
        /// </summary>
        protected FragmentWithPage mCurrentFragment;

        /// <summary>
        /// Switches to the given fragment and page, records it as current, optionally adds it to
        /// history, and for IRBFragment sets the title and page. A visible target on the same page
        /// returns at once with no stack change. A visible target on another page skips the
        /// transaction but still updates the page and the stack. Example: from planner MY_TASKS,
        /// choosing Services hides the planner and shows the services fragment; choosing Offers
        /// next only calls SetPage(SPECIAL_OFFERS) on the fragment already visible.
        /// </summary>
        public void ShowFragment(FragmentWithPage fragment, bool addToStack = true)
        {
            // The static flag is true only when the target is the explore fragment and that
            // fragment reports its location view would be visible; every other switch clears it.
            LocationFragment.ViewIsVisible = fragment.Fragment == exploreLocationFragment && exploreLocationFragment.LocationFragmentWouldBeVisible;

            if (fragment.Fragment.IsVisible)
            {
                if (FragmentsAreEqual(fragment, mCurrentFragment))
                    return;
            }
            else
            { 
                //now use visibility toggle
                FragmentTransaction transaction = SupportFragmentManager.BeginTransaction();
                fragment.Fragment.View.BringToFront();
                mCurrentFragment.Fragment.View.BringToFront();

                transaction.Hide(mCurrentFragment.Fragment);
                transaction.Show(fragment.Fragment);
                transaction.Commit();
            }

            mCurrentFragment = fragment;

            // Back navigation passes false because the entry it shows is already on top of the
            // stack.
            if (addToStack)
            {
                AddFragmentToNavigationStack(mCurrentFragment);
            }
            if (mCurrentFragment.Fragment is IRBFragment)
            {
                SupportActionBar.Title = ((IRBFragment)(mCurrentFragment.Fragment)).GetTitle(mCurrentFragment.Page);
                ((IRBFragment)(mCurrentFragment.Fragment)).SetPage(mCurrentFragment.Page);
            }

        }

        /// <summary>
        /// History of shown entries. Only AddFragmentToNavigationStack pushes, and it keeps each
        /// (fragment, page) pair at most once.
        /// </summary>
        Stack<FragmentWithPage> mStackFragments;
        /// <summary>
        /// Revisiting an entry already in history truncates back to it instead of pushing a
        /// duplicate. Example: with history planner MY_TASKS, help, services MY_SERVICES (bottom to
        /// top), adding help pops the services entry and leaves help on top; adding explore instead
        /// pushes it as a fourth entry. The while loop ends because the existence check guarantees
        /// that a match is in the stack.
        /// </summary>
        public void AddFragmentToNavigationStack(FragmentWithPage fragment)
        {
            if (mStackFragments.ToList().Exists(x => FragmentsAreEqual(x, fragment)))
            {
                //pop off the stack any items UNTIL the FragmentsAreEqual match
                while(!FragmentsAreEqual(mStackFragments.Peek(), fragment))
                {
                    mStackFragments.Pop();
                }
            }
            else
                mStackFragments.Push(fragment);
        }

        /// <summary>
        /// Fragments compare by reference, so the same fragment on two different pages counts as
        /// two separate history entries.
        /// </summary>
        bool FragmentsAreEqual(FragmentWithPage f1, FragmentWithPage f2)
        {
            return f1.Fragment == f2.Fragment && f1.Page == f2.Page;
        }

        void PrintStackDetails()
        {
            var builder = new StringBuilder();
            builder.Append("\n");
            foreach (var stackitem in mStackFragments.ToList())
                builder.Append($"{stackitem.Fragment.GetType().ToString()} : {stackitem.Page} \n");
        }



        /// <summary>
        /// An open drawer is closed and consumes the press. Otherwise the current entry is popped
        /// and the one below is shown; with only the bottom entry left, Back shows planner MY_TASKS
        /// again. base.OnBackPressed is never called here, so Back never finishes the activity
        /// through this method.
        /// </summary>
        public override void OnBackPressed()
        {
            if (DrawLayout.IsDrawerOpen(Android.Support.V4.View.GravityCompat.Start))
            {
                DrawLayout.CloseDrawers();
                return;
            }

            if (mStackFragments.Count > 1)
            {
                mStackFragments.Pop();
                ShowFragment(mStackFragments.Peek(), false);
            }
            else
            {
                ShowFragment(new FragmentWithPage(valdaZanerFragment, (int)ValdaZaner_Pages.MY_TASKS), false);
            }

            PrintStackDetails();
        }


        /// <summary>
        /// The location flag is cleared first, and ShowFragment recomputes it from the explore
        /// fragment's state. Ids outside the switch do nothing beyond clearing the flag.
        /// </summary>
        public void HandleNavigation(int itemId)
        {
            LocationFragment.ViewIsVisible = false;
            switch (itemId)
            {
                case Resource.Id.menu_nav_help:
                    ShowFragment(new FragmentWithPage(helpFragment, 0));
                    break;
                case Resource.Id.menu_nav_explore:
                    if (exploreLocationFragment.LocationFragmentWouldBeVisible)
                    {
                        LocationFragment.ViewIsVisible = true;
                    }
                    ShowFragment(new FragmentWithPage(exploreLocationFragment, 0));
                    break;
                case Resource.Id.menu_nav_move_planner:
                    // Returning to the planner restores the page it was last on, discarding all
                    // history above the latest planner entry.
                    ShowFragment(new FragmentWithPage(valdaZanerFragment, GetClosestValdaZanerPage()));
                    break;
                case Resource.Id.menu_nav_services:
                    ShowFragment(new FragmentWithPage(servicesFragment, (int)Services_Pages.MY_SERVICES));
                    break;
                case Resource.Id.menu_nav_offers:
                    ShowFragment(new FragmentWithPage(servicesFragment, (int)Services_Pages.SPECIAL_OFFERS));
                    break;
            }
        }

        /// <summary>
        /// Pops until a planner entry is on top and returns its page, leaving that entry on top so
        /// the following AddFragmentToNavigationStack trims nothing more. Example: history planner
        /// MY_TASKS, help, services MY_SERVICES yields MY_TASKS and removes the two later entries.
        /// The bottom planner entry from SetupFragments stops the loop before the stack empties.
        /// </summary>
        int GetClosestValdaZanerPage()
        {
            //pop off back stack until you find a move planner fragment
            while (mStackFragments.Peek().Fragment != valdaZanerFragment)
                mStackFragments.Pop();

            return mStackFragments.Peek().Page;

        }

        /// <summary>
        /// Intents whose component class name ends in "MainActivity" are not launched. Instead, the
        /// running drawer screen switches the planner to its services, tasks or budget page, with
        /// the view model flags checked in that order. Every other intent, including a null one,
        /// goes to the base implementation.
        /// </summary>
        public override void StartActivity(Android.Content.Intent intent)
        {
            if(intent != null &&
                intent.Component != null && 
                !string.IsNullOrEmpty(intent.Component.ClassName) &&
                intent.Component.ClassName.EndsWith("MainActivity"))
            {
                //use when returning to this activity from a nav link
                if(ViewModel.IsMyServicesVisible)
                {
                    ShowFragment(new FragmentWithPage(valdaZanerFragment, (int)ValdaZaner_Pages.MY_SERVICES));
                }
                else if(ViewModel.IsMyTasksVisible)
                {
                    ShowFragment(new FragmentWithPage(valdaZanerFragment, (int)ValdaZaner_Pages.MY_TASKS));
                }
                else//budget
                {
                    ShowFragment(new FragmentWithPage(valdaZanerFragment, (int)ValdaZaner_Pages.MOVE_BUDGET));
                }
            }
            else
            {
                base.StartActivity(intent);
            }
        }

        /// <summary>
        /// Subscribes to the view model's property changes; OnDestroy removes the same handler
        /// after base teardown.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            ViewModel.PropertyChanged += ViewModel_PropertyChanged;
        }

        /// <summary>
        /// Only the two count properties refresh the badges; all other property names are ignored
        /// here, and subclasses can override to handle more.
        /// </summary>
        protected virtual void ViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "NotificationsCount":
                case "WishListCount":
                    UpdateNotificationAndWishListCount();
                    break;
            }
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            ViewModel.PropertyChanged -= ViewModel_PropertyChanged;
        }
    }
}
