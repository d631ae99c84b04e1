/*
 * Hosts three pages (services, tasks, budget) in a ViewPager with a tab strip and opens on the
 * tasks page. A swipe to another page is reported to MainActivity through ShowFragment, with the
 * new position carried in a FragmentWithPage. SetPage moves the pager, and SetPage and OnResume
 * both reload tasks, milestones and budget. The add menu item goes through
 * MainActivity.AddButtonClicked. This fragment's AddButtonClicked chooses a view-model command
 * from whichever tab is visible.
 */
using Android.OS;
using Android.Support.V4.View;
using Android.Views;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.ValdaZaner
{
    public class ValdaZanerFragment : RBFragment<MyValdaZanerViewModel>
    {
        public ValdaZanerFragment() : base(Resource.Layout.ValdaZanerFragment) { }

        /// <summary>
        /// The pager is looked up on every access, so it is only usable once the view has been
        /// created.
        /// </summary>
        public ViewPager ViewPagerControl => _view.FindViewById<ViewPager>(Resource.Id.move_planner_pager);

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            var view = base.OnCreateView(inflater, container, savedInstanceState);

            // ChildFragmentManager is used because the pages are nested inside this fragment. The
            // order of the AddFragment calls fixes each page's position, which is the index that
            // ShowPage and PageSelected use.
            var adapter = new SimplePageAdapter(ChildFragmentManager);
            adapter.AddFragment("My Services", new MyServicesTabFragment());
            adapter.AddFragment("My Tasks", new MyTasksTabFragment());
            adapter.AddFragment("Move Budget", new MoveBudgetTabFragment());
            ViewPagerControl.Adapter = adapter;
            view.FindViewById<com.refractored.PagerSlidingTabStrip>(Resource.Id.move_planner_tabs).SetViewPager(ViewPagerControl);

            // The first page is set before the PageSelected handler is attached, so this initial
            // selection is not reported to MainActivity.
            ShowPage((int)ValdaZaner_Pages.MY_TASKS);
            ViewPagerControl.PageSelected += (sender, e) => ((MainActivity)Activity).ShowFragment(new FragmentWithPage(this, e.Position));

            return view;
        }

        public override void OnResume()
        {
            base.OnResume();
            // Data is reloaded on every resume, so changes made on detail pages show up when the
            // user returns.
            Reload();
        }

        void Reload()
        {
            ViewModel.LoadTasksAndMilestonesCommand.Execute(null);
            ViewModel.LoadBudgetCommand.Execute(null);
        }

        void ShowPage(int page)
        {
            // The view model learns the tab index before the pager jumps to it; false means the
            // jump is not animated.
            ViewModel.TabItemChangedCommand.Execute(page);
            ViewPagerControl.SetCurrentItem(page, false);
        }

        public override void SetPage(int page)
        {
            ShowPage(page);
            Reload();
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
        {
            inflater.Inflate(Resource.Menu.task_list_menu, menu);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // Only the add item is handled here; every other item goes to the base.
            if (item.ItemId != Resource.Id.task_list_add)
                return base.OnOptionsItemSelected(item);

            ((MainActivity)Activity).AddButtonClicked();
            return true;
        }

        public void AddButtonClicked()
        {
            // The checks run in order: services tab, then budget tab. Otherwise the tasks tab is
            // assumed, and the list style decides between adding a milestone and adding a task.
            if (ViewModel.IsMyServicesVisible)
                ViewModel.RecommendedServicesTappedCommand.Execute(null);
            else if (ViewModel.IsMoveBudgetVisible)
                ViewModel.AddNewBudgetItemCommand.Execute(null);
            else if (ViewModel.TaskListStyle == TaskListStyles.MilestoneView)
                ViewModel.AddNewMilestoneCommand.Execute(null);
            else
                ViewModel.AddNewTaskCommand.Execute(null);
        }
    }
}
