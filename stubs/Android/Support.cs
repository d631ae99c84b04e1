// Stand-in for Xamarin.Android's support libraries: Android.Support.V4 (fragments, ViewPager, DrawerLayout, SwipeRefreshLayout), .V7 (AppCompat, Toolbar, AlertDialog) and .Design (NavigationView, TextInputLayout); fragments run their lifecycle through the stand-in's FragmentManager.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        internal int State, ContainerId;
        internal FragmentManager Fm;
        internal string Tag;
        internal bool Added, Hidden, Detached, Removing, MenuVisible = true;
        FragmentManager childFm;
        FragmentActivity host;

        public FragmentActivity Activity => host;
        public Context Context => host;
        public global::Android.Views.View View { get; internal set; }
        public bool IsAdded => host != null && Added;
        public bool IsVisible => IsAdded && !Hidden && View != null && View.IsAttached && View.Visibility == ViewStates.Visible;
        public bool HasOptionsMenu { get; set; }
        public virtual bool UserVisibleHint { get; set; } = true;
        public virtual void SetMenuVisibility(bool menuVisible) => MenuVisible = menuVisible;
        public FragmentManager ChildFragmentManager => childFm ?? (childFm = new FragmentManager(null, this) { State = State });
        public Android.Content.Res.Resources Resources => (host ?? throw new Java.Lang.IllegalStateException($"Fragment {GetType().Name} not attached to Activity")).Resources;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual global::Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(global::Android.Views.View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnViewStateRestored(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnHiddenChanged(bool hidden) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual bool OnContextItemSelected(IMenuItem item) => false;

        internal int Target => Fm == null ? 0 : Detached ? Math.Min(Fm.State, 1) : Added ? Fm.State : 0;

        // Up: attach+create, view (created, activity-created, state restored), start, resume; down the reverse. Children follow their parent.
        internal void MoveTo(int target)
        {
            while (State < target)
                switch (State)
                {
                    // Every callback here gets a null savedInstanceState because this stub keeps
                    // no saved state, unlike Android, which passes the saved bundle when a
                    // fragment is recreated.
                    case 0: host = Fm.Host; OnAttach(host); OnCreate(null); State = 1; childFm?.MoveTo(1); break;
                    case 1:
                        if (View == null) CreateView(Fm.Container(this));
                        OnActivityCreated(null); childFm?.MoveTo(2); OnViewStateRestored(null); State = 2; break;
                    case 2: OnStart(); State = 3; childFm?.MoveTo(3); break;
                    default: OnResume(); State = 4; childFm?.MoveTo(4); break;
                }
            while (State > target)
                switch (State)
                {
                    case 4: childFm?.MoveTo(3); OnPause(); State = 3; break;
                    case 3: childFm?.MoveTo(2); OnStop(); State = 2; break;
                    case 2: childFm?.MoveTo(1); OnDestroyView(); View?.ParentGroup?.RemoveView(View); View = null; State = 1; break;
                    default: childFm?.MoveTo(0); OnDestroy(); OnDetach(); host = null; State = 0; break;
                }
        }

        internal void CreateView(ViewGroup container)
        {
            View = OnCreateView(new LayoutInflater(host), container, null);
            if (View == null) return;
            container?.AddView(View);
            if (Hidden) View.Visibility = ViewStates.Gone;
            OnViewCreated(View, null);
        }

        internal void CreateMenus(IMenu menu, MenuInflater inflater)
        {
            if (Hidden) return;
            if (HasOptionsMenu && MenuVisible) OnCreateOptionsMenu(menu, inflater);
            childFm?.CreateMenus(menu, inflater);
        }
        internal bool ItemSelected(IMenuItem item) => !Hidden && (HasOptionsMenu && MenuVisible && OnOptionsItemSelected(item) || childFm != null && childFm.ItemSelected(item));
    }

    public class FragmentActivity : Android.App.Activity
    {
        FragmentManager fm;
        public FragmentManager SupportFragmentManager => fm ?? (fm = new FragmentManager(this, null));
        protected override void OnCreate(Bundle savedInstanceState) { base.OnCreate(savedInstanceState); SupportFragmentManager.MoveTo(1); }
        protected override void OnStart() { base.OnStart(); SupportFragmentManager.MoveTo(2); SupportFragmentManager.MoveTo(3); }
        protected override void OnPostResume() { base.OnPostResume(); SupportFragmentManager.MoveTo(4); }
        protected override void OnPause() { SupportFragmentManager.MoveTo(3); base.OnPause(); }
        protected override void OnStop() { SupportFragmentManager.MoveTo(2); base.OnStop(); }
        protected override void OnDestroy() { SupportFragmentManager.MoveTo(0); base.OnDestroy(); }
        internal override void CreateFragmentMenus(IMenu menu, MenuInflater inflater) => SupportFragmentManager.CreateMenus(menu, inflater);
        internal override bool FragmentItemSelected(IMenuItem item) => SupportFragmentManager.ItemSelected(item);
    }

    public class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity HostActivity;
        internal readonly Fragment Parent;
        internal readonly List<Fragment> AddedList = new List<Fragment>(), Active = new List<Fragment>();
        readonly List<FragmentTransaction> pending = new List<FragmentTransaction>();
        bool scheduled;
        internal int State;

        internal FragmentManager(FragmentActivity host, Fragment parent) { HostActivity = host; Parent = parent; }
        internal FragmentActivity Host => HostActivity ?? Parent?.Activity;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        public IList<Fragment> Fragments => AddedList.ToList();
        public Fragment FindFragmentByTag(string tag) => tag == null ? null : Active.LastOrDefault(f => f.Tag == tag);
        public bool ExecutePendingTransactions() { var any = pending.Count > 0; ExecPending(); return any; }

        internal void Schedule(FragmentTransaction t)
        {
            pending.Add(t);
            if (!scheduled) { scheduled = true; UiThread.Run(ExecPending); }
        }
        internal void ExecPending()
        {
            scheduled = false;
            while (pending.Count > 0) { var t = pending[0]; pending.RemoveAt(0); t.Run(); }
        }
        internal void MoveTo(int state)
        {
            ExecPending();
            State = state;
            foreach (var f in Active.ToList()) f.MoveTo(f.Target);
            Active.RemoveAll(f => f.State == 0 && f.Removing);
        }
        internal ViewGroup Container(Fragment f)
        {
            if (f.ContainerId == 0) return null;
            var v = Parent != null ? Parent.View?.FindViewById<global::Android.Views.View>(f.ContainerId) : HostActivity?.FindViewById(f.ContainerId);
            return v as ViewGroup ?? throw new Java.Lang.IllegalArgumentException($"No view found for id 0x{f.ContainerId:x} ({Res.Name("id", f.ContainerId)}) for fragment {f.GetType().Name}");
        }
        internal void CreateMenus(IMenu menu, MenuInflater inflater) { foreach (var f in AddedList.ToList()) f.CreateMenus(menu, inflater); }
        internal bool ItemSelected(IMenuItem item) => AddedList.ToList().Any(f => f.ItemSelected(item));
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager fm;
        readonly List<Action> ops = new List<Action>();
        readonly List<Fragment> touched = new List<Fragment>();
        bool committed;
        internal FragmentTransaction(FragmentManager fm) { this.fm = fm; }

        FragmentTransaction Do(Fragment f, Action op)
        {
            touched.Add(f ?? throw new Java.Lang.NullPointerException("fragment"));
            ops.Add(op);
            return this;
        }
        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) => Do(fragment, () =>
        {
            if (fragment.Added) throw new Java.Lang.IllegalStateException("Fragment already added: " + fragment.GetType().Name);
            fragment.Fm = fm; fragment.ContainerId = containerViewId;
            if (tag != null) fragment.Tag = tag;
            fragment.Added = true; fragment.Removing = fragment.Detached = false;
            if (!fm.Active.Contains(fragment)) fm.Active.Add(fragment);
            fm.AddedList.Add(fragment);
        });
        public FragmentTransaction Remove(Fragment fragment) => Do(fragment, () => RemoveNow(fragment));
        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            ops.Add(() => { foreach (var o in fm.AddedList.Where(o => o.ContainerId == containerViewId && o != fragment).ToList()) RemoveNow(o); });
            return Add(containerViewId, fragment);
        }
        void RemoveNow(Fragment f) { touched.Add(f); f.Added = false; f.Removing = true; fm.AddedList.Remove(f); }
        public FragmentTransaction Hide(Fragment fragment) => Do(fragment, () => Hidden(fragment, true));
        public FragmentTransaction Show(Fragment fragment) => Do(fragment, () => Hidden(fragment, false));
        public FragmentTransaction Attach(Fragment fragment) => Do(fragment, () =>
        {
            if (!fragment.Detached) return;
            fragment.Detached = false;
            if (!fragment.Added) { fragment.Added = true; fm.AddedList.Add(fragment); }
        });
        public FragmentTransaction Detach(Fragment fragment) => Do(fragment, () =>
        {
            if (fragment.Detached) return;
            fragment.Detached = true; fragment.Added = false; fm.AddedList.Remove(fragment);
        });
        static void Hidden(Fragment f, bool hide)
        {
            if (f.Hidden == hide) return;
            f.Hidden = hide;
            if (f.View != null) f.View.Visibility = hide ? ViewStates.Gone : ViewStates.Visible;
            f.OnHiddenChanged(hide);
        }
        /// <summary>
        /// Commit makes no state-loss check, so CommitAllowingStateLoss is the same call; Android
        /// throws IllegalStateException when committing after the activity has saved its state.
        /// </summary>
        public int Commit()
        {
            if (committed) throw new Java.Lang.IllegalStateException("commit already called");
            committed = true;
            fm.Schedule(this);
            return -1;
        }
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNowAllowingStateLoss() { Commit(); fm.ExecutePendingTransactions(); }

        internal void Run()
        {
            foreach (var op in ops.ToList()) op();
            foreach (var f in touched.Distinct().ToList()) f.MoveTo(f.Target);
            fm.Active.RemoveAll(f => f.State == 0 && f.Removing);
        }
    }

    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        readonly FragmentManager fm;
        FragmentTransaction current;
        Fragment primary;
        public FragmentPagerAdapter(FragmentManager fm) { this.fm = fm; }
        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;
        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (container.Id == 0) throw new Java.Lang.IllegalStateException($"ViewPager with adapter {GetType().Name} requires a view id");
            current = current ?? fm.BeginTransaction();
            var name = $"android:switcher:{container.Id}:{GetItemId(position)}";
            var f = fm.FindFragmentByTag(name);
            if (f != null) current.Attach(f);
            else { f = GetItem(position); current.Add(container.Id, f, name); }
            if (f != primary) { f.SetMenuVisibility(false); f.UserVisibleHint = false; }
            return f;
        }
        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => (current = current ?? fm.BeginTransaction()).Detach((Fragment)@object);
        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var f = @object as Fragment;
            if (f == primary) return;
            if (primary != null) { primary.SetMenuVisibility(false); primary.UserVisibleHint = false; }
            if (f != null) { f.SetMenuVisibility(true); f.UserVisibleHint = true; }
            primary = f;
        }
        public override void FinishUpdate(ViewGroup container)
        {
            var t = current;
            current = null;
            t?.CommitNowAllowingStateLoss();
        }
        public override bool IsViewFromObject(global::Android.Views.View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }
}

namespace Android.Support.V4.View
{
    public static class GravityCompat { public const int Start = 8388611; }

    public abstract class PagerAdapter : Java.Lang.Object
    {
        public const int PositionUnchanged = -1, PositionNone = -2;
        internal ViewPager Pager;
        public abstract int Count { get; }
        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;
        public string GetPageTitle(int position) => GetPageTitleFormatted(position)?.ToString();
        /// <summary>
        /// This stub throws IllegalStateException, where Android's PagerAdapter throws
        /// UnsupportedOperationException with the same message; DestroyItem below does the same.
        /// </summary>
        public virtual Java.Lang.Object InstantiateItem(ViewGroup container, int position) => throw new Java.Lang.IllegalStateException("Required method instantiateItem was not overridden");
        public virtual void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object) => throw new Java.Lang.IllegalStateException("Required method destroyItem was not overridden");
        public virtual void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object) { }
        public virtual void StartUpdate(ViewGroup container) { }
        public virtual void FinishUpdate(ViewGroup container) { }
        public abstract bool IsViewFromObject(global::Android.Views.View view, Java.Lang.Object @object);
        public virtual int GetItemPosition(Java.Lang.Object @object) => PositionUnchanged;
        public void NotifyDataSetChanged() => Pager?.DataSetChanged();
    }

    // Pages are created (current one and one each side) during the device's layout pass, as Android does.
    public class ViewPager : ViewGroup
    {
        PagerAdapter adapter;
        int current;
        bool needsPopulate;
        readonly List<(int Position, Java.Lang.Object Item)> items = new List<(int, Java.Lang.Object)>();
        readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        public ViewPager(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                if (adapter != null)
                {
                    adapter.Pager = null;
                    adapter.StartUpdate(this);
                    foreach (var it in items) adapter.DestroyItem(this, it.Position, it.Item);
                    adapter.FinishUpdate(this);
                    items.Clear();
                    current = 0;
                }
                adapter = value;
                if (adapter != null) adapter.Pager = this;
                needsPopulate = true;
            }
        }
        public int CurrentItem { get => current; set => SetCurrentItem(value, true); }
        public void SetCurrentItem(int item, bool smoothScroll)
        {
            if (adapter == null || adapter.Count <= 0) return;
            item = Math.Max(0, Math.Min(item, adapter.Count - 1));
            if (item == current && items.Count > 0) return;
            var changed = item != current;
            current = item;
            needsPopulate = true;
            if (!changed) return;
            foreach (var l in listeners.ToList()) l.OnPageSelected(item);
            PageSelected?.Invoke(this, new PageSelectedEventArgs(item));
        }
        public event EventHandler<PageSelectedEventArgs> PageSelected;
        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        internal global::Android.Views.View CurrentPage
        {
            get { var o = items.FirstOrDefault(i => i.Position == current).Item; return o == null ? null : Children.FirstOrDefault(c => adapter.IsViewFromObject(c, o)); }
        }
        internal override bool LayoutPass()
        {
            if (adapter == null || !needsPopulate) return false;
            needsPopulate = false;
            adapter.StartUpdate(this);
            // The offscreen limit is fixed at one page on each side here, whereas Android's
            // ViewPager lets setOffscreenPageLimit change it.
            int lo = Math.Max(0, current - 1), hi = Math.Min(adapter.Count - 1, current + 1);
            foreach (var it in items.Where(i => i.Position < lo || i.Position > hi).ToList()) { adapter.DestroyItem(this, it.Position, it.Item); items.Remove(it); }
            for (int p = lo; p <= hi; p++)
                if (!items.Any(i => i.Position == p)) items.Add((p, adapter.InstantiateItem(this, p)));
            adapter.SetPrimaryItem(this, current, items.FirstOrDefault(i => i.Position == current).Item);
            adapter.FinishUpdate(this);
            return true;
        }
        internal void DataSetChanged()
        {
            adapter.StartUpdate(this);
            for (int i = items.Count - 1; i >= 0; i--)
            {
                var it = items[i];
                var np = adapter.GetItemPosition(it.Item);
                if (np == PagerAdapter.PositionNone) { items.RemoveAt(i); adapter.DestroyItem(this, it.Position, it.Item); }
                else if (np != PagerAdapter.PositionUnchanged && np != it.Position) { if (it.Position == current) current = np; items[i] = (np, it.Item); }
            }
            adapter.FinishUpdate(this);
            current = Math.Max(0, Math.Min(current, adapter.Count - 1));
            needsPopulate = true;
        }

        public interface IOnPageChangeListener : IJavaObject
        {
            void OnPageScrollStateChanged(int state);
            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);
            void OnPageSelected(int position);
        }
        public class PageSelectedEventArgs : EventArgs { public PageSelectedEventArgs(int position) { Position = position; } public int Position { get; } }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        internal bool Open;
        IDrawerListener listener;
        public DrawerLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal global::Android.Views.View Drawer =>
            Children.FirstOrDefault(c => c.LayoutGravity != null && new[] { "start", "left", "end", "right" }.Any(c.LayoutGravity.Contains))
            ?? Children.OfType<Android.Support.Design.Widget.NavigationView>().FirstOrDefault();
        global::Android.Views.View CheckedDrawer => Drawer ?? throw new Java.Lang.IllegalArgumentException("No drawer view found with gravity START");
        public bool IsDrawerOpen(int drawerGravity) { var _ = CheckedDrawer; return Open; }
        /// <summary>
        /// The gravity argument is ignored, as is drawerGravity in IsDrawerOpen; the single drawer
        /// found by Drawer is used, whereas Android opens or checks the drawer at the given
        /// gravity.
        /// </summary>
        public void OpenDrawer(int gravity) => Move(true);
        public void CloseDrawers() => Move(false);
        public void SetDrawerListener(IDrawerListener listener) => this.listener = listener;
        public event EventHandler<DrawerStateChangedEventArgs> DrawerStateChanged;

        // Like the animation: settling, then opened/closed, then idle, after the current callback.
        internal void Move(bool open)
        {
            var d = CheckedDrawer;
            if (Open == open) return;
            UiThread.Run(() =>
            {
                if (Open == open) return;
                // No OnDrawerSlide calls and no dragging state (1) are ever produced here, unlike
                // Android's DrawerLayout, which reports slide offsets while the drawer moves.
                StateChanged(2);
                Open = open;
                if (open) listener?.OnDrawerOpened(d); else listener?.OnDrawerClosed(d);
                StateChanged(0);
            });
        }
        void StateChanged(int state) { listener?.OnDrawerStateChanged(state); DrawerStateChanged?.Invoke(this, new DrawerStateChangedEventArgs(state)); }

        public interface IDrawerListener : IJavaObject
        {
            void OnDrawerClosed(global::Android.Views.View drawerView);
            void OnDrawerOpened(global::Android.Views.View drawerView);
            void OnDrawerSlide(global::Android.Views.View drawerView, float slideOffset);
            void OnDrawerStateChanged(int newState);
        }
        public class DrawerStateChangedEventArgs : EventArgs { public DrawerStateChangedEventArgs(int newState) { NewState = newState; } public int NewState { get; } }
    }

    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool Refreshing { get; set; }
        public event EventHandler Refresh;
        /// <summary>
        /// The colours are ignored here; Android uses them for the refresh spinner.
        /// </summary>
        public void SetColorSchemeColors(params int[] colors) { }
        internal void UserRefresh() { if (!Enabled || Refreshing) return; Refreshing = true; Refresh?.Invoke(this, EventArgs.Empty); }
    }

}

namespace Android.Support.V4.Content
{
    /// <summary>
    /// The context is ignored, and the colour comes from the app's values resources, whereas
    /// Android resolves it through that context's resources and configuration.
    /// </summary>
    public static class ContextCompat { public static int GetColor(Context context, int id) => Res.Color(id).ToArgb(); }
}

namespace Android.Support.V7.App
{
    using Android.Support.V4.Widget;
    using Toolbar = Android.Support.V7.Widget.Toolbar;

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        ActionBar bar;
        internal Toolbar Toolbar;
        public ActionBar SupportActionBar => bar ?? (bar = new ActionBar(this, null));
        public void SetSupportActionBar(Toolbar toolbar)
        {
            Toolbar = toolbar;
            bar = new ActionBar(this, toolbar);
            if (toolbar != null) toolbar.NavAction = HomeSelected;
        }
        internal void HomeSelected()
        {
            var item = new global::Android.Views.Menu(this).Add(0, Android.Resource.Id.Home, "home");
            if (!OnOptionsItemSelected(item)) FragmentItemSelected(item);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        readonly Toolbar toolbar;
        string title;
        internal bool HomeAsUp;
        internal ActionBar(Android.App.Activity activity, Toolbar toolbar)
        {
            this.toolbar = toolbar;
            Title = string.IsNullOrEmpty(toolbar?.Title) ? activity.Title : toolbar.Title;
        }
        public string Title { get => title; set { title = value; if (toolbar != null) toolbar.Title = value; } }
        public Java.Lang.ICharSequence TitleFormatted { get => new Java.Lang.String(title ?? ""); set => Title = value?.ToString(); }
        /// <summary>
        /// The resource is ignored here; Android shows it as the home-as-up icon.
        /// </summary>
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => HomeAsUp = showHomeAsUp;
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
    {
        /// <summary>
        /// The activity and both description resources are unused here, and nothing draws or syncs
        /// a drawer indicator as Android's toggle does.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
            if (toolbar != null) toolbar.NavAction = () => { if (drawerLayout.Open) drawerLayout.CloseDrawers(); else drawerLayout.Move(true); };
        }
        public virtual void OnDrawerClosed(global::Android.Views.View drawerView) { }
        public virtual void OnDrawerOpened(global::Android.Views.View drawerView) { }
        public virtual void OnDrawerSlide(global::Android.Views.View drawerView, float slideOffset) { }
        public virtual void OnDrawerStateChanged(int newState) { }
    }

    public class AlertDialog : Android.App.Dialog
    {
        public AlertDialog(Context context) : base(context) { }
        public void SetMessage(string message) => Alert.Message = message;
        public class Builder : Android.App.AlertBuilderBase<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }
            public override AlertDialog Create() => Data.Fill(new AlertDialog(Context));
        }
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        internal Action NavAction;
        public Toolbar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override void Apply(XmlAttrs a) { base.Apply(a); Title = a.Text("title"); }
        public string Title { get; set; }
        public void SetNavigationIcon(int resId) { }
        public event EventHandler<NavigationClickEventArgs> NavigationClick
        {
            add { navigationClick += value; NavAction = () => navigationClick?.Invoke(this, new NavigationClickEventArgs(this)); }
            remove => navigationClick -= value;
        }
        EventHandler<NavigationClickEventArgs> navigationClick;
        public class NavigationClickEventArgs : EventArgs { public NavigationClickEventArgs(global::Android.Views.View view) { View = view; } public global::Android.Views.View View { get; } }
    }
}

namespace Android.Support.Design.Widget
{
    public class NavigationView : FrameLayout
    {
        internal readonly global::Android.Views.Menu NavMenu;
        int headers;
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs) { NavMenu = new global::Android.Views.Menu(context); }
        internal override void FinishInflate(XmlAttrs a)
        {
            if (a["headerLayout"] != null) AddChild(Inflater.Inflate(Context, a.Ref("headerLayout", "layout"), this, false), headers++);
            if (a["menu"] != null) new MenuInflater(Context).Inflate(a.Ref("menu", "menu"), NavMenu);
        }
        public IMenu Menu => NavMenu;
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        internal void Select(global::Android.Views.MenuItem item)
        {
            var e = new NavigationItemSelectedEventArgs(true, item);
            NavigationItemSelected?.Invoke(this, e);
            if (e.Handled && item.Checkable) item.SetChecked(true);
        }
        public class NavigationItemSelectedEventArgs : EventArgs
        {
            public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; }
            public bool Handled { get; set; }
            public IMenuItem MenuItem { get; }
        }
    }

    public class TextInputLayout : LinearLayout
    {
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override void Apply(XmlAttrs a) { base.Apply(a); Hint = a.Text("hint"); }
        public string Hint { get; set; }
        /// <summary>
        /// Error is only stored here; Android's TextInputLayout shows it below the field.
        /// </summary>
        public string Error { get; set; }
    }
}
