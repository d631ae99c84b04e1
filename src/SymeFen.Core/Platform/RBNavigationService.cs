using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using GalaSoft.MvvmLight.Ioc;
using PrineZa.Droid;
using PrineZa.Droid.Views;
using SymeFen.Core;
using SymeFen.Core.ViewModels;
using Fragment = Android.Support.V4.App.Fragment;

namespace SymeFen.Platform
{
    /// <summary>
    /// Navigation by page key: an activity page is started, a fragment page is shown in the main activity's frame,
    /// on its page stack. The pages' view models are told when their page appears and disappears.
    /// </summary>
    public class RBNavigationService : IRBNavigationService
    {
        const string ROOT_PAGE_KEY = "LoginView";

        readonly Dictionary<string, Type> _Pages = new Dictionary<string, Type>();

        public void Configure(string key, Type type)
        {
            _Pages[key] = type;
        }

        #region State

        public string CurrentPageKey
        {
            get
            {
                var activity = RBActivityBase.CurrentActivity;
                if (activity == null)
                {
                    return null;
                }
                var main = activity as MainActivity;
                if (main != null)
                {
                    var fragment = main.SupportFragmentManager.Fragments.LastOrDefault(f => f.IsVisible && _Pages.ContainsValue(f.GetType()));
                    if (fragment != null)
                    {
                        return _Pages.First(p => p.Value == fragment.GetType()).Key;
                    }
                }
                return activity.ActivityKey ?? _Pages.FirstOrDefault(p => p.Value == activity.GetType()).Key;
            }
        }

        public bool IsOnRootPage => CurrentPageKey == ROOT_PAGE_KEY;

        public bool IsModalVisible { get; private set; }

        #endregion

        #region Forward

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, false);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            NavigateTo(pageKey, false);
        }

        public void NavigateTo(string pageKey, bool removeLastPage)
        {
            Type type;
            if (!_Pages.TryGetValue(pageKey, out type))
            {
                SimpleIoc.Default.GetInstance<Core.Interfaces.ILogManager>().Trace("No page is configured for " + pageKey);
                return;
            }
            var lastPageKey = CurrentPageKey;
            PageViewModel(lastPageKey)?.ViewDidDisappear(lastPageKey, !removeLastPage);
            PageViewModel(pageKey).ViewWillAppear(pageKey);

            if (typeof(Fragment).IsAssignableFrom(type))
            {
                ShowInMainFrame((Fragment)Activator.CreateInstance(type));
                return;
            }
            StartActivity(pageKey, type, removeLastPage);
        }

        public void ShowModalDialog(string pageKey, object parameter = null)
        {
            PageViewModel(pageKey).ViewWillAppear(pageKey);
            IsModalVisible = true;
            StartActivity(pageKey, _Pages[pageKey], false);
        }

        // the page in front is closed first when asked, then the next page starts from the one below
        // (the main activity takes its own page back and shows the tab its view model asks for)
        static async void StartActivity(string pageKey, Type type, bool removeLastPage)
        {
            if (removeLastPage && RBActivityBase.CurrentActivity.GetType() != type)
            {
                await CloseCurrentActivity();
            }
            var current = RBActivityBase.CurrentActivity;
            RBActivityBase.NextPageKey = pageKey;
            current.StartActivity(new Intent(current, type));
        }

        // the activities above the main one (a page opened from an activity page) are closed first
        static async void ShowInMainFrame(Fragment fragment)
        {
            while (!(RBActivityBase.CurrentActivity is MainActivity))
            {
                await CloseCurrentActivity();
            }
            var main = (MainActivity)RBActivityBase.CurrentActivity;
            main.SupportFragmentManager.BeginTransaction().Add(Resource.Id.MainFrame, fragment).Hide(fragment).Commit();
            main.SupportFragmentManager.ExecutePendingTransactions();
            main.ShowFragment(new FragmentWithPage(fragment, 0));
        }

        // finishes the activity in front and waits until the one below has resumed
        static async System.Threading.Tasks.Task CloseCurrentActivity()
        {
            var current = RBActivityBase.CurrentActivity;
            current.Finish();
            while (RBActivityBase.CurrentActivity == current)
            {
                await System.Threading.Tasks.Task.Yield();
            }
        }

        #endregion

        #region Back

        public void GoBack()
        {
            if (IsModalVisible)
            {
                DismissModalDialog();
                return;
            }
            var pageKey = CurrentPageKey;
            PageViewModel(pageKey)?.ViewDidDisappear(pageKey, false);
            RBActivityBase.GoBack();
            pageKey = CurrentPageKey;
            PageViewModel(pageKey)?.ViewWillAppear(pageKey);
        }

        public void GoBack(string pageKey)
        {
            for (var i = 0; i < 20 && CurrentPageKey != null && CurrentPageKey != pageKey; i++)
            {
                GoBack();
            }
        }

        public void DismissModalDialog()
        {
            if (IsModalVisible)
            {
                IsModalVisible = false;
                RBActivityBase.CurrentActivity.Finish();
            }
        }

        /// <summary>
        /// Back to the login page, every other page closed
        /// </summary>
        public void GotoRootView()
        {
            IsModalVisible = false;
            var current = RBActivityBase.CurrentActivity;
            RBActivityBase.NextPageKey = ROOT_PAGE_KEY;
            var intent = new Intent(current, _Pages[ROOT_PAGE_KEY]);
            intent.AddFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            current.StartActivity(intent);
        }

        #endregion

        /// <summary>
        /// The view model of a page: the type argument of its generic page base (RBNavigationActivity&lt;T&gt;, RBFragment&lt;T&gt;, ...)
        /// </summary>
        ViewModelBase PageViewModel(string pageKey)
        {
            Type type;
            if (pageKey == null || !_Pages.TryGetValue(pageKey, out type))
            {
                return null;
            }
            for (; type != null; type = type.BaseType)
            {
                var viewModelType = type.IsGenericType ? type.GetGenericArguments().FirstOrDefault(t => typeof(ViewModelBase).IsAssignableFrom(t)) : null;
                if (viewModelType != null)
                {
                    return (ViewModelBase)SimpleIoc.Default.GetInstance(viewModelType);
                }
            }
            return null;
        }
    }
}
