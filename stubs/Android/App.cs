// Stand-in for Xamarin.Android's Android.App, Android.Content(.PM/.Res), Android.OS, Android.Net and Android.Util (activities and dialogs are driven by the device's activity manager).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using RT = Android.Runtime.Res;

namespace Android
{
    public sealed class Resource
    {
        public sealed class Id { public const int Home = 16908332, Text1 = 16908308; }
        public sealed class Layout { public const int SimpleListItem1 = 17367043, SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049; }
    }
}

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public string RoundIcon { get; set; }
        public ScreenOrientation ScreenOrientation { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, Inherited = false)]
    public sealed class ApplicationAttribute : Attribute { public string Label { get; set; } public string Icon { get; set; } public string Theme { get; set; } }

    public class Application : ContextWrapper
    {
        public Application() { }
        /// <summary>
        /// Both arguments are ignored here. In Xamarin.Android this constructor binds the managed
        /// object to an existing Java instance.
        /// </summary>
        protected Application(IntPtr javaReference, JniHandleOwnership transfer) { }
        public static Context Context => AppHost.Application;
        public override Context ApplicationContext => this;
        public virtual void OnCreate() { }
    }

    public class Activity : ContextThemeWrapper
    {
        internal enum LifeState { None, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal LifeState Life;
        internal bool finishing, superCalled;
        internal FrameLayout Decor;
        internal View Focused;

        public Activity() { Title = GetType().GetCustomAttribute<ActivityAttribute>()?.Label ?? GetType().Name; }
        public Intent Intent { get; set; }
        public string Title { get; set; }
        public bool IsFinishing => finishing;
        public bool IsDestroyed => Life == LifeState.Destroyed;
        public bool IsTaskRoot => AppHost.Stack.FirstOrDefault() == this;
        public LayoutInflater LayoutInflater => new LayoutInflater(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        /// <summary>
        /// With no focused view, this stub returns the decor frame, or null before any
        /// SetContentView, whereas Android returns null when nothing has focus.
        /// </summary>
        public View CurrentFocus => Focused ?? Decor;

        void Check(string what, Action call)
        {
            superCalled = false;
            call();
            if (!superCalled) throw new Android.Util.SuperNotCalledException($"Activity {GetType().FullName} did not call through to super.{what}()");
        }
        /// <summary>
        /// A null Bundle is always passed here, unlike Android, which passes the saved state when
        /// an activity is recreated.
        /// </summary>
        internal void DoCreate() { Check("onCreate", () => OnCreate(null)); Life = LifeState.Created; }
        internal void DoStart() { Check("onStart", OnStart); Life = LifeState.Started; }
        internal void DoResume() { Check("onResume", OnResume); Life = LifeState.Resumed; OnPostResume(); }
        internal void DoPause() { Check("onPause", OnPause); Life = LifeState.Paused; }
        internal void DoStop() { Check("onStop", OnStop); Life = LifeState.Stopped; }
        internal void DoDestroy() { Check("onDestroy", OnDestroy); Life = LifeState.Destroyed; }

        protected virtual void OnCreate(Bundle savedInstanceState) => superCalled = true;
        protected virtual void OnStart() => superCalled = true;
        protected internal virtual void OnRestart() { }
        protected virtual void OnResume() => superCalled = true;
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => superCalled = true;
        protected virtual void OnStop() => superCalled = true;
        protected virtual void OnDestroy() => superCalled = true;
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        internal virtual void CreateFragmentMenus(IMenu menu, MenuInflater inflater) { }
        internal virtual bool FragmentItemSelected(IMenuItem item) => false;
        public virtual void Finish() => AppHost.Finish(this);

        public virtual void SetContentView(int layoutResID) { NewDecor(); Inflater.Inflate(this, layoutResID, Decor, true); }
        public virtual void SetContentView(View view) { NewDecor(); Decor.AddView(view); }
        void NewDecor() { if (Decor != null) Decor.RemoveAllViews(); else Decor = new FrameLayout(this) { WindowOwner = this }; }
        public T FindViewById<T>(int id) where T : View => View.Cast<T>(Decor?.FindById(id), id);
        public View FindViewById(int id) => Decor?.FindById(id);
        public void RunOnUiThread(Action action) { if (UiThread.IsCurrent) action(); else UiThread.Run(action); }
    }

    public class Dialog : Java.Lang.Object
    {
        internal readonly AlertData Alert = new AlertData();
        internal readonly Activity Owner;
        internal FrameLayout Content;
        internal bool Cancelable = true;

        public Dialog(Context context)
        {
            Context = context ?? throw new Java.Lang.NullPointerException("Attempt to invoke virtual method on a null Context");
            Owner = AppHost.ActivityOf(context);
        }
        public Context Context { get; }
        public bool IsShowing => AppHost.Dialogs.Contains(this);
        public virtual void Show()
        {
            if (Owner == null) throw new WindowManagerBadTokenException("Unable to add window -- token null is not valid; is your activity running?");
            if (!UiThread.IsCurrent) { AppHost.Logcat("WindowManager", "Dialog.Show() called off the UI thread; posted to it"); UiThread.Run(Show); return; }
            if (Owner.IsDestroyed) throw new WindowManagerBadTokenException($"Unable to add window -- token for {Owner.GetType().Name} is not valid; is your activity running?");
            if (IsShowing) return;
            AppHost.Dialogs.Add(this);
            if (Content != null) Content.WindowOwner = Owner;
        }
        public void Dismiss() { if (!UiThread.IsCurrent) UiThread.Run(Dismiss); else AppHost.Dialogs.Remove(this); }
        /// <summary>
        /// This only dismisses the dialog. Android's cancel also notifies the dialog's cancel
        /// listener before dismissing.
        /// </summary>
        public void Cancel() => Dismiss();
        public void SetCancelable(bool flag) => Cancelable = flag;
        /// <summary>
        /// The flag is ignored in this stub. On Android it decides whether a touch outside the
        /// dialog cancels it.
        /// </summary>
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetTitle(string title) => Alert.Title = title;
        public void SetContentView(View view) { Content = new FrameLayout(Context); Content.AddView(view); }
        public void SetContentView(int layoutResID) { Content = new FrameLayout(Context); Inflater.Inflate(Context, layoutResID, Content, true); }
        public T FindViewById<T>(int id) where T : View => View.Cast<T>(Content?.FindById(id), id);
        internal virtual void Press(int which)
        {
            Alert.Buttons.FirstOrDefault(x => x.Which == which).Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }
    }

    internal sealed class AlertData
    {
        internal string Title, Message;
        internal bool Cancelable = true;
        internal View View;
        internal List<(int Which, string Text, EventHandler<DialogClickEventArgs> Handler)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
        internal void SetButton(int which, string text, EventHandler<DialogClickEventArgs> h) { Buttons.RemoveAll(b => b.Which == which); Buttons.Add((which, text, h)); }
        internal T Fill<T>(T d) where T : Dialog
        {
            d.Alert.Title = Title; d.Alert.Message = Message; d.Alert.Buttons = Buttons.ToList(); d.SetCancelable(Cancelable);
            if (View != null) d.SetContentView(View);
            return d;
        }
    }

    // The builder both AlertDialogs (Android.App and support v7) share.
    public abstract class AlertBuilderBase<TBuilder, TDialog> : Java.Lang.Object where TBuilder : AlertBuilderBase<TBuilder, TDialog> where TDialog : Dialog
    {
        internal readonly AlertData Data = new AlertData();
        protected AlertBuilderBase(Context context) { Context = context; }
        public Context Context { get; }
        TBuilder Me(Action a) { a(); return (TBuilder)this; }
        public TBuilder SetTitle(string title) => Me(() => Data.Title = title);
        public TBuilder SetTitle(int titleId) => SetTitle(Context.GetString(titleId));
        public TBuilder SetMessage(string message) => Me(() => Data.Message = message);
        public TBuilder SetMessage(int messageId) => SetMessage(Context.GetString(messageId));
        public TBuilder SetCancelable(bool cancelable) => Me(() => Data.Cancelable = cancelable);
        public TBuilder SetView(View view) => Me(() => Data.View = view);
        public TBuilder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Me(() => Data.SetButton(-1, text, handler));
        public TBuilder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Me(() => Data.SetButton(-2, text, handler));
        public TBuilder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Me(() => Data.SetButton(-3, text, handler));
        public abstract TDialog Create();
        public TDialog Show() { var d = Create(); d.Show(); return d; }
    }

    public class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }
        public void SetMessage(string message) => Alert.Message = message;
        public class Builder : AlertBuilderBase<Builder, AlertDialog>
        {
            public Builder(Context context) : base(context) { }
            public override AlertDialog Create() => Data.Fill(new AlertDialog(Context));
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; } = true;
    }

    public class DatePickerDialog : AlertDialog
    {
        readonly EventHandler<DateSetEventArgs> callBack;
        public DatePickerDialog(Context context, EventHandler<DateSetEventArgs> callBack, int year, int monthOfYear, int dayOfMonth) : base(context)
        {
            this.callBack = callBack;
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
            Alert.SetButton(-2, "Cancel", null);
            Alert.SetButton(-1, "OK", null);
        }
        public DatePicker DatePicker { get; }
        public void UpdateDate(int year, int monthOfYear, int dayOfMonth) => DatePicker.UpdateDate(year, monthOfYear, dayOfMonth);
        internal override void Press(int which)
        {
            if (which == -1) callBack?.Invoke(this, new DateSetEventArgs(DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth));
            base.Press(which);
        }
        public class DateSetEventArgs : EventArgs
        {
            public DateSetEventArgs(int year, int monthOfYear, int dayOfMonth) { Year = year; MonthOfYear = monthOfYear; DayOfMonth = dayOfMonth; }
            public int Year { get; }
            public int MonthOfYear { get; }
            public int DayOfMonth { get; }
            public DateTime Date => new DateTime(Year, MonthOfYear + 1, DayOfMonth, 0, 0, 0, DateTimeKind.Local);
        }
    }

    public class WindowManagerBadTokenException : Java.Lang.RuntimeException { public WindowManagerBadTokenException(string message) : base(message) { } }
}

namespace Android.Content
{
    public class DialogClickEventArgs : EventArgs { public DialogClickEventArgs(int which) { Which = which; } public int Which { get; } }
    public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string message) : base(message) { } }

    public abstract class Context : Java.Lang.Object
    {
        public const string InputMethodService = "input_method", LayoutInflaterService = "layout_inflater";
        public virtual Context ApplicationContext => AppHost.Application;
        public Android.Content.Res.Resources Resources => Android.Content.Res.Resources.Shared;
        public Android.Content.Res.AssetManager Assets => new Android.Content.Res.AssetManager();
        public Java.IO.File FilesDir { get { var d = Path.Combine(AppHost.DataDir ?? Path.GetTempPath(), "files"); Directory.CreateDirectory(d); return new Java.IO.File(d); } }
        public Java.Lang.Object GetSystemService(string name) =>
            name == InputMethodService ? new Android.Views.InputMethods.InputMethodManager() : name == LayoutInflaterService ? new LayoutInflater(this) : null;
        public virtual void StartActivity(Intent intent) => AppHost.Start(this, intent);
        public void StartActivity(Type type) => StartActivity(new Intent(this, type));
        public string GetString(int resId) => Resources.GetString(resId);
        public string GetString(int resId, params Java.Lang.Object[] formatArgs) => Resources.GetString(resId, formatArgs);
    }

    public class ContextWrapper : Context { internal Context BaseContext; }
    public class ContextThemeWrapper : ContextWrapper { }

    [Flags]
    public enum ActivityFlags { NoHistory = 0x40000000, NewTask = 0x10000000, ClearTask = 0x00008000 }

    public sealed class ComponentName : Java.Lang.Object
    {
        internal Type Type;
        /// <summary>
        /// The package argument is dropped and Type stays null, unlike Android's ComponentName,
        /// which keeps the package name.
        /// </summary>
        public ComponentName(string pkg, string cls) { ClassName = cls; }
        public ComponentName(Context pkg, Type cls) { ClassName = cls.FullName; Type = cls; }
        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionMain = "android.intent.action.MAIN", ActionView = "android.intent.action.VIEW", CategoryLauncher = "android.intent.category.LAUNCHER";
        readonly HashSet<string> categories = new HashSet<string>();
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public ComponentName Component { get; set; }
        public ActivityFlags Flags { get; set; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public bool HasCategory(string category) => categories.Contains(category);
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation { Unspecified = -1, Landscape = 0, Portrait = 1 }
    [Flags] public enum ConfigChanges { Keyboard = 16, KeyboardHidden = 32, Orientation = 128, ScreenSize = 1024 }
}

namespace Android.Content.Res
{
    public sealed class Resources : Java.Lang.Object
    {
        internal static readonly Resources Shared = new Resources();
        public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string message) : base(message) { } }
        public string GetString(int id) => RT.String(id);
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => RT.Format(RT.String(id), formatArgs);
        public string[] GetStringArray(int id) => RT.Array(id);
        public Android.Graphics.Color GetColor(int id) => RT.Color(id);
    }

    // Assets are embedded in the app assembly as "Assets/<name>".
    public sealed class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName) => RT.Open("Assets/" + fileName.Replace('\\', '/')) ?? throw new FileNotFoundException("asset not embedded: Assets/" + fileName);
    }
}

namespace Android.OS
{
    public interface IBinder : IJavaObject { }
    public sealed class Bundle : Java.Lang.Object { }
    /// <summary>
    /// These are fixed strings in this stub, not values read from a device.
    /// </summary>
    public static class Build { public static readonly string Serial = "STANDIN0001", Model = "Stand-in phone"; }
}

namespace Android.Net
{
    public sealed class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string s) { text = s; }
        public static Uri Parse(string uriString) => new Uri(uriString ?? throw new Java.Lang.NullPointerException("uriString"));
        public override string ToString() => text;
    }
}

namespace Android.Util
{
    public interface IAttributeSet : IJavaObject { string GetAttributeValue(string namespace_, string name); }
    public class SuperNotCalledException : Java.Lang.RuntimeException { public SuperNotCalledException(string message) : base(message) { } }
    public class AndroidRuntimeException : Java.Lang.RuntimeException { public AndroidRuntimeException(string message) : base(message) { } }
}
