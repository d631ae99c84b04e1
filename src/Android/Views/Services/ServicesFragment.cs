/*
 * Shows a two-tab pager for services and special offers. SetBinding builds the page adapter only
 * while none exists. SetupPage links the adapter to the tab strip and reports each page change to
 * the hosting MainActivity. Other callers switch tabs either through the Services_Pages values or
 * by a raw page index.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Android.OS;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using PrineZa.Core.ViewModels;
using PrineZa.Core.Models;
using PrineZa.Droid.Platform.Views;
using PrineZa.Droid.Views.Services.Controls;

namespace PrineZa.Droid.Views.Services
{
    class ServicesFragment : RBFragment<MyValdaZanerViewModel>
    {
        public ServicesFragment() : base(Resource.Layout.services_view){}

        public ViewPager ViewPagerControl => _view.FindViewById<ViewPager>(Resource.Id.ViewPager);

        SimplePageAdapter _pageAdapter;

        public override void SetBinding(View v)
        {
            // Guards against adding the tabs a second time when binding runs again.
            if (_pageAdapter == null)
                SetupPage();
        }

        public void SetupPage()
        {
            SymeFen.App.Locator.GetViewModel<ServicesViewModel>().ResetViewModel();
            _pageAdapter = new SimplePageAdapter(ChildFragmentManager);

            // The order of these calls fixes each tab's position, which the Services_Pages casts
            // below rely on.
            _pageAdapter.AddFragment("Services", new ServicesServicesTabFragment());
            _pageAdapter.AddFragment("Special Offers", new ServicesSpecialOffersTabFragment());


            ViewPagerControl.Adapter = _pageAdapter;
            _view.FindViewById<com.refractored.PagerSlidingTabStrip>(Resource.Id.PagerSlidingTabStrip).SetViewPager(ViewPagerControl);


            // Removing the handler before adding it keeps a single subscription even if SetupPage
            // is called more than once.
            ViewPagerControl.PageSelected -= ViewPagerControl_PageSelected;
            ViewPagerControl.PageSelected += ViewPagerControl_PageSelected;
        }

        private void ViewPagerControl_PageSelected(object sender, ViewPager.PageSelectedEventArgs e)
        {
            // Page changes are forwarded only when the host is a MainActivity, passing this
            // fragment together with the newly selected position.
            if (Activity as MainActivity != null)
                ((MainActivity)Activity).ShowFragment(new FragmentWithPage(this, e.Position));
        }

        public void ShowSpecialOffers()
        {
            // Passing false jumps to the tab without the scroll animation.
            ViewPagerControl.SetCurrentItem((int)Services_Pages.SPECIAL_OFFERS, false);
        }

        public void ShowServices()
        {
            ViewPagerControl.SetCurrentItem((int)Services_Pages.MY_SERVICES, false);
        }

        public override string GetTitle(int page)
        {
            switch (page)
            {
                case (int)Services_Pages.MY_SERVICES:
                    return "Services";
                case (int)Services_Pages.SPECIAL_OFFERS:
                    return "Special Offers";
            }
            // Any page outside the two known values falls back to the Services title.
            return "Services";
        }

        public override void SetPage(int page)
        {
            // Negative indices are clamped, so a page of -1 shows the first tab.
            if (page < 0)
                page = 0;

            ViewPagerControl.SetCurrentItem(page, true);
        }
    }
}
