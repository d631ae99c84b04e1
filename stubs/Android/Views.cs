// Stand-in for Xamarin.Android's Android.Views, Android.Views.InputMethods, Android.Text, Android.Graphics and Android.Webkit (no drawing: views hold their state).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum LayerType { None = 0, Software = 1, Hardware = 2 }
    public enum Keycode { Back = 4, Enter = 66 }
    public enum KeyEventActions { Down = 0, Up = 1 }

    public class InflateException : Java.Lang.RuntimeException { public InflateException(string message) : base(message) { } }

    public class KeyEvent : Java.Lang.Object
    {
        public KeyEvent(KeyEventActions action, Keycode code) { Action = action; KeyCode = code; }
        public KeyEventActions Action { get; }
        public Keycode KeyCode { get; }
        /// <summary>
        /// Always 0 in this stub; on a device a held key sends repeat events counted here.
        /// </summary>
        public int RepeatCount => 0;
    }

    public class View : Java.Lang.Object
    {
        internal ViewGroup ParentGroup;
        internal Activity WindowOwner;
        internal string LayoutGravity;
        Dictionary<int, Java.Lang.Object> tags;
        EventHandler click;

        public View(Context context) { Context = context; }
        public View(Context context, Android.Util.IAttributeSet attrs) : this(context) { if (attrs is XmlAttrs a) Apply(a); }
        protected View(IntPtr javaReference, JniHandleOwnership transfer) { }
        internal virtual void Apply(XmlAttrs a)
        {
            if (a["id"] != null) Id = a.Ref("id", "id");
            if (a["visibility"] != null) Visibility = Inflater.ParseVisibility(a["visibility"]);
            Enabled = a.Bool("enabled") ?? Enabled;
            Focusable = a.Bool("focusable") ?? Focusable;
            FocusableInTouchMode = a.Bool("focusableInTouchMode") ?? (a.Bool("focusable") == false ? false : FocusableInTouchMode);
            LayoutGravity = a["layout_gravity"];
        }
        internal virtual void FinishInflate(XmlAttrs a) { }
        internal virtual bool LayoutPass() => false;

        public Context Context { get; }
        public virtual int Id { get; set; }
        public virtual ViewStates Visibility { get; set; }
        public virtual bool Enabled { get; set; } = true;
        public bool Clickable { get; set; }
        public bool Focusable { get; set; }
        public bool FocusableInTouchMode { get; set; }
        public Android.OS.IBinder WindowToken => IsAttached ? AppHost.Token : null;
        public bool IsShown { get { for (var v = this; v != null; v = v.ParentGroup) if (v.Visibility != ViewStates.Visible) return false; return IsAttached; } }
        internal bool IsAttached { get { var v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v.WindowOwner != null; } }
        internal Activity OwnerActivity { get { var v = this; while (v.ParentGroup != null) v = v.ParentGroup; return v.WindowOwner ?? AppHost.ActivityOf(Context); } }

        public void SetTag(int key, Java.Lang.Object tag) => (tags ?? (tags = new Dictionary<int, Java.Lang.Object>()))[key] = tag;
        public Java.Lang.Object GetTag(int key) => tags != null && tags.TryGetValue(key, out var t) ? t : null;

        public event EventHandler Click { add { click += value; Clickable = true; } remove => click -= value; }
        public event EventHandler<FocusChangeEventArgs> FocusChange;
        internal bool HasClick => click != null;
        public virtual bool PerformClick() { if (click == null) return false; click(this, EventArgs.Empty); return true; }

        public T FindViewById<T>(int id) where T : View => Cast<T>(FindById(id), id);
        internal virtual View FindById(int id) => id != 0 && Id == id ? this : null;
        internal static T Cast<T>(View v, int id) where T : View =>
            v == null || v is T ? (T)v : throw new InvalidCastException($"view '{Res.Name("id", id) ?? id.ToString()}' is a {v.GetType().FullName}, not a {typeof(T).FullName}");

        public bool IsFocused => OwnerActivity?.Focused == this;
        public bool RequestFocus()
        {
            var a = OwnerActivity;
            // Focus is granted only as in touch mode, so FocusableInTouchMode is needed too; on a
            // device out of touch mode Focusable alone suffices.
            if (a == null || !Focusable || !FocusableInTouchMode || Visibility != ViewStates.Visible) return false;
            SetFocus(a, this);
            return true;
        }
        public bool RequestFocusFromTouch() => RequestFocus();
        public void ClearFocus() { var a = OwnerActivity; if (a != null && a.Focused == this) SetFocus(a, null); }
        // A focused view that leaves the window loses focus there, as on a phone.
        internal static void LoseFocus(View leaving)
        {
            var a = leaving.OwnerActivity;
            for (var v = a?.Focused; v != null; v = v.ParentGroup) if (v == leaving) { SetFocus(a, null); return; }
        }
        static void SetFocus(Activity a, View v)
        {
            var old = a.Focused;
            if (old == v) return;
            a.Focused = v;
            old?.FocusChange?.Invoke(old, new FocusChangeEventArgs(false));
            v?.FocusChange?.Invoke(v, new FocusChangeEventArgs(true));
        }

        public void BringToFront() { var p = ParentGroup; if (p != null) { p.Children.Remove(this); p.Children.Add(this); } }
        /// <summary>
        /// Does nothing in this stub; Android switches the view's rendering layer.
        /// </summary>
        public void SetLayerType(LayerType layerType, Paint paint) { }

        public class FocusChangeEventArgs : EventArgs { public FocusChangeEventArgs(bool hasFocus) { HasFocus = hasFocus; } public bool HasFocus { get; } }
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new List<View>();
        public ViewGroup(Context context) : base(context) { }
        public ViewGroup(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        protected ViewGroup(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public virtual void AddView(View child)
        {
            if (child == null) throw new Java.Lang.IllegalArgumentException("Cannot add a null child view to a ViewGroup");
            if (child.ParentGroup != null) throw new Java.Lang.IllegalStateException("The specified child already has a parent. You must call removeView() on the child's parent first.");
            AddChild(child);
        }
        internal void AddChild(View child, int index = -1)
        {
            child.ParentGroup = this;
            if (index < 0) Children.Add(child); else Children.Insert(index, child);
        }
        public virtual void RemoveView(View view) { if (view != null && Children.Contains(view)) { LoseFocus(view); Children.Remove(view); view.ParentGroup = null; } }
        public virtual int ChildCount => Children.Count;
        public virtual View GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;
        public virtual void RemoveAllViews() { foreach (var c in Children.ToList()) LoseFocus(c); foreach (var c in Children) c.ParentGroup = null; Children.Clear(); }
        internal override View FindById(int id)
        {
            var self = base.FindById(id);
            if (self != null) return self;
            foreach (var c in Children.ToList()) { var r = c.FindById(id); if (r != null) return r; }
            return null;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context context;
        internal LayoutInflater(Context context) { this.context = context; }
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Inflater.Inflate(context, resource, root, attachToRoot);
    }

    public interface IMenu : IJavaObject { IMenuItem FindItem(int id); int Size(); }

    public interface IMenuItem : IJavaObject
    {
        int ItemId { get; }
        Java.Lang.ICharSequence TitleFormatted { get; }
        bool IsChecked { get; }
        bool IsVisible { get; }
        IMenuItem SetChecked(bool @checked);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetTitle(string title);
    }

    internal sealed class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();
        internal Menu(Context context) { }
        internal MenuItem Add(int group, int id, string title, bool exclusive = false) { var i = new MenuItem(this) { GroupId = group, ItemId = id, Title = title, Exclusive = exclusive }; Items.Add(i); return i; }
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public int Size() => Items.Count;
    }

    internal sealed class MenuItem : Java.Lang.Object, IMenuItem
    {
        readonly Menu menu;
        internal MenuItem(Menu menu) { this.menu = menu; }
        internal string Title;
        internal bool Exclusive, Checkable, Enabled = true;
        internal int GroupId;
        public int ItemId { get; internal set; }
        public Java.Lang.ICharSequence TitleFormatted => new Java.Lang.String(Title ?? "");
        public bool IsChecked { get; private set; }
        public bool IsVisible { get; private set; } = true;
        public IMenuItem SetChecked(bool @checked)
        {
            if (@checked && Exclusive) foreach (var o in menu.Items.Where(o => o.GroupId == GroupId && o.Exclusive)) o.IsChecked = false;
            IsChecked = @checked;
            return this;
        }
        public IMenuItem SetVisible(bool visible) { IsVisible = visible; return this; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        public MenuInflater(Context context) { }
        public void Inflate(int menuRes, IMenu menu) => Fill(Res.Xml("menu", menuRes), (Menu)menu, 0, false);
        static void Fill(System.Xml.Linq.XElement e, Menu menu, int group, bool exclusive)
        {
            foreach (var c in e.Elements())
            {
                var a = new XmlAttrs(c);
                if (c.Name.LocalName == "group") Fill(c, menu, a["id"] != null ? a.Ref("id", "id") : 0, a["checkableBehavior"] == "single");
                if (c.Name.LocalName != "item") continue;
                var item = menu.Add(group, a["id"] != null ? a.Ref("id", "id") : 0, a.Text("title"), exclusive);
                item.Checkable = exclusive || a.Bool("checkable") == true;
                item.Enabled = a.Bool("enabled") ?? true;
                item.SetChecked(a.Bool("checked") == true).SetVisible(a.Bool("visible") ?? true);
                foreach (var sub in c.Elements().Where(x => x.Name.LocalName == "menu")) Fill(sub, menu, group, exclusive);
            }
        }
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { ImeNull = 0, None = 1, Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
    [Flags] public enum HideSoftInputFlags { None = 0, ImplicitOnly = 1, NotAlways = 2 }
    public class InputMethodManager : Java.Lang.Object
    {
        /// <summary>
        /// Returns true whenever a window token is given and ignores the flags; Android returns
        /// true only if the keyboard was shown and got hidden.
        /// </summary>
        public bool HideSoftInputFromWindow(Android.OS.IBinder windowToken, HideSoftInputFlags flags) => windowToken != null;
    }
}

namespace Android.Text
{
    public interface IEditable : Java.Lang.ICharSequence { }
    internal sealed class Editable : Java.Lang.Object, IEditable
    {
        readonly Func<string> get;
        internal Editable(Func<string> get) { this.get = get; }
        public override string ToString() => get();
    }
    public class AfterTextChangedEventArgs : EventArgs { public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; } public IEditable Editable { get; } }
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) { this.argb = argb; }
        public int ToArgb() => argb;
        public static explicit operator int(Color c) => c.argb;
        /// <summary>
        /// Unlike Android, which takes only #RRGGBB, #AARRGGBB and color names such as "red", this
        /// stub widens three- or four-digit forms, e.g. #F80 to #FF8800 giving 0xFFFF8800, and
        /// throws on names.
        /// </summary>
        public static Color ParseColor(string colorString)
        {
            var h = (colorString ?? "").Trim().TrimStart('#');
            if (h.Length == 3 || h.Length == 4) h = string.Concat(h.Select(c => new string(c, 2)));
            if (colorString?.Trim().StartsWith("#") == true && (h.Length == 6 || h.Length == 8) && uint.TryParse(h, System.Globalization.NumberStyles.HexNumber, null, out var v))
                return new Color(h.Length == 6 ? (int)(v | 0xFF000000) : (int)v);
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }
        public override string ToString() => $"#{argb:X8}";
    }

    public class Bitmap : Java.Lang.Object { internal string Source; }
    public class Paint : Java.Lang.Object { }

    public static class BitmapFactory
    {
        /// <summary>
        /// Any existing file gives a Bitmap here and no pixels are read; Android returns null when
        /// the file can't be decoded.
        /// </summary>
        public static Bitmap DecodeFile(string pathName) => pathName != null && File.Exists(pathName) ? new Bitmap { Source = pathName } : null;
        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null) return null;
            var m = new MemoryStream();
            stream.CopyTo(m);
            // Any non-empty stream counts as an image in this stub; Android returns null for data
            // it can't decode.
            return m.Length > 0 ? new Bitmap { Source = "stream" } : null;
        }
        /// <summary>
        /// Completes synchronously here; the library decodes off the calling thread.
        /// </summary>
        public static Task<Bitmap> DecodeStreamAsync(Stream stream) => Task.FromResult(DecodeStream(stream));
    }
}

namespace Android.Webkit
{
    using Android.Views;

    public class WebView : ViewGroup
    {
        internal string Html;
        WebViewClient client;
        public WebView(Context context) : base(context) { }
        public WebView(Context context, Android.Util.IAttributeSet attrs) : base(context, attrs) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url { get; private set; }
        public void SetWebViewClient(WebViewClient client) => this.client = client;
        // an app asset (file:///android_asset/...) is read from the app, other pages are not fetched
        public void LoadUrl(string url)
        {
            var asset = url != null && url.StartsWith("file:///android_asset/") ? Android.Runtime.Res.Open("Assets/" + url.Substring(22)) : null;
            Url = url; Html = asset == null ? null : new StreamReader(asset).ReadToEnd(); Loaded(url);
        }
        public void LoadData(string data, string mimeType, string encoding)
        {
            data = data ?? "";
            if (encoding == "base64") data = System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(data));
            else
            {
                if (data.IndexOf('#') >= 0) data = data.Substring(0, data.IndexOf('#'));
                data = System.Text.RegularExpressions.Regex.Replace(data, "(%[0-9A-Fa-f]{2})+", m => { try { return Uri.UnescapeDataString(m.Value); } catch { return m.Value; } });
            }
            Url = "data:" + mimeType; Html = data; Loaded(Url);
        }
        public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl) { Url = baseUrl ?? "about:blank"; Html = data ?? ""; Loaded(Url); }
        void Loaded(string url)
        {
            AppHost.Logcat("WebView", "load " + url);
            var c = client;
            // Both callbacks run back to back with a null favicon and no page is rendered, so
            // JavaScriptEnabled and the other settings have no effect.
            if (c != null) UiThread.Run(() => { c.OnPageStarted(this, url, null); c.OnPageFinished(this, url); });
        }
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool UseWideViewPort { get; set; }
        public bool LoadWithOverviewMode { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual void OnPageStarted(WebView view, string url, Bitmap favicon) { }
        public virtual void OnPageFinished(WebView view, string url) { }
    }
}
