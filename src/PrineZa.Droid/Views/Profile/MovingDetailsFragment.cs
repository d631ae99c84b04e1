/*
 * Hosts a two-page pager for the move details screen, with a move-date page at position 0 and an
 * addresses page at position 1. OnCreateView attaches the pager adapter and links a sliding tab
 * strip that shows the page titles. ShowAddresses jumps to page 1 without animation.
 */
using System;
using Android.OS;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Views;
using com.refractored;
using GalaSoft.MvvmLight.Ioc;
using Java.Lang;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Profile
{
    internal class MovingDetailsFragment : RBFragment<CustomerProfileViewModel>
    {
        public class MovingDetailsPagerAdapter : FragmentPagerAdapter
        {
            /// <summary>
            /// The order of these titles matches the positions GetItem uses.
            /// </summary>
            string[] Titles = { "Move Date", "Addresses" };

            public MovingDetailsPagerAdapter(FragmentManager fm) : base(fm)
            {
            }

            public override ICharSequence GetPageTitleFormatted(int position)
            {
                return new Java.Lang.String(Titles[position]);
            }

            public override int Count => Titles.Length;

            public override Fragment GetItem(int position)
            {
                // Any position other than 1 yields the move-date page.
                if(position == 1)
                {
                    return new AddressesTabFragment();
                }

                return new MoveDateTabFragment();
            }
        }

        /// <summary>
        /// Looked up through _view on every access, so it is only usable after OnCreateView.
        /// </summary>
        public ViewPager ViewPagerControl => _view.FindViewById<ViewPager>(Resource.Id.moveAndDatePager);

        public MovingDetailsFragment() : base(Resource.Layout.activity_moving_details)
        {

        }
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            View ret = base.OnCreateView(inflater, container, savedInstanceState);

            // ChildFragmentManager is used because the pages are nested inside this fragment.
            ViewPagerControl.Adapter = new MovingDetailsPagerAdapter(ChildFragmentManager);

            var pagerTab = ret.FindViewById<PagerSlidingTabStrip>(Resource.Id.pagertab);
            pagerTab.SetViewPager(ViewPagerControl);

            return ret;
        }

        internal void ShowAddresses()
        {
            ViewPagerControl.SetCurrentItem(1, false);
        }
    }
}
