// Stand-in for Xamarin.Android's Android.Widget and Android.Database (no drawing: views hold their state; lists render rows and spinners report selections during the device's layout pass).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object { public virtual void OnChanged() { } }
    internal sealed class ActionObserver : DataSetObserver
    {
        readonly Action action;
        internal ActionObserver(Action a) { action = a; }
        public override void OnChanged() => action();
    }
}

namespace Android.Widget
{
    using Android.Database;

    public enum ToastLength { Short = 0, Long = 1 }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }
    public class ScrollView : FrameLayout { public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { } }

    public class TextView : View
    {
        string text = "";
        internal bool Password;
        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override void Apply(XmlAttrs a)
        {
            base.Apply(a);
            text = a.Text("text") ?? "";
            Hint = a.Text("hint");
            Password = a["inputType"]?.Contains("assword") == true && a["inputType"]?.Contains("visiblePassword") != true;
        }
        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, old.Length, text.Length));
                AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(new Editable(() => text)));
            }
        }
        public string Hint { get; set; }
        public ImeAction ImeOptions { get; set; }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;
        public void OnEditorAction(ImeAction actionCode) => EditorAction?.Invoke(this, new EditorActionEventArgs(false, actionCode, null));
        /// <summary>
        /// Has an empty body in this stub, so the colour is not kept, unlike Android, where the
        /// text colour of the view changes.
        /// </summary>
        public void SetTextColor(Color color) { }
        /// <summary>
        /// Has an empty body here, so the text is neither changed nor shown in capitals, unlike
        /// Android, which displays the text in upper case.
        /// </summary>
        public void SetAllCaps(bool allCaps) { }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = FocusableInTouchMode = Clickable = true; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { if (!(attrs is XmlAttrs)) Focusable = FocusableInTouchMode = Clickable = true; }
        internal override void Apply(XmlAttrs a) { Focusable = FocusableInTouchMode = Clickable = true; base.Apply(a); }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
    }

    public abstract class CompoundButton : Button
    {
        bool isChecked;
        protected CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; }
        internal override void Apply(XmlAttrs a) { base.Apply(a); isChecked = a.Bool("checked") ?? false; }
        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                if (value && this is RadioButton r && ParentGroup is RadioGroup g) g.Checked(r);
            }
        }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;
        internal virtual void Toggle() => Checked = !Checked;
        /// <summary>
        /// Returns true in every case in this stub, unlike Android, where performClick returns true
        /// only when a click listener was called.
        /// </summary>
        public override bool PerformClick() { Toggle(); base.PerformClick(); return true; }
        public class CheckedChangeEventArgs : EventArgs { public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; } public bool IsChecked { get; } }
    }
    public class CheckBox : CompoundButton { public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { } }
    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override void Toggle() { if (!Checked) Checked = true; }
    }
    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal void Checked(RadioButton b) { foreach (var r in Children.OfType<RadioButton>().Where(r => r != b)) r.Checked = false; }
    }

    public class ImageView : View
    {
        public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal Bitmap Image;
        public void SetImageBitmap(Bitmap bm) => Image = bm;
    }
    /// <summary>
    /// Rating accepts any value in this stub, unlike Android, where the rating is limited to the
    /// range from zero to the number of stars and snapped to the step size.
    /// </summary>
    public class RatingBar : View
    {
        public RatingBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
        internal override void Apply(XmlAttrs a) { base.Apply(a); NumStars = int.TryParse(a["numStars"], out var n) ? n : 5; }
        public float Rating { get; set; }
        public int NumStars { get; set; } = 5;
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
        public int Year { get; private set; }
        public int Month { get; private set; }
        public int DayOfMonth { get; private set; }
        /// <summary>
        /// Year, month and day start at zero in this stub until this is called, unlike Android,
        /// where a new DatePicker shows the current date.
        /// </summary>
        public void UpdateDate(int year, int month, int dayOfMonth) { Year = year; Month = month; DayOfMonth = dayOfMonth; }
    }

    public class Toast : Java.Lang.Object
    {
        string text;
        public static Toast MakeText(Context context, string text, ToastLength duration) =>
            context == null ? throw new Java.Lang.NullPointerException("context") : new Toast { text = text };
        public static Toast MakeText(Context context, int resId, ToastLength duration) => MakeText(context, context?.GetString(resId), duration);
        public void Show()
        {
            // Off the UI thread this stub posts the call to that thread, unlike Android, where
            // showing a toast from a thread without a prepared Looper throws.
            if (!UiThread.IsCurrent) { AppHost.Logcat("Toast", "Show() called off the UI thread; posted to it"); UiThread.Run(Show); return; }
            AppHost.Notes.Add("toast: " + text);
            AppHost.Logcat("Toast", text);
        }
    }

    public interface IAdapter : IJavaObject
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(DataSetObserver observer);
        void UnregisterDataSetObserver(DataSetObserver observer);
    }
    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<DataSetObserver> observers = new List<DataSetObserver>();
        public abstract int Count { get; }
        public virtual Java.Lang.Object GetItem(int position) => null;
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void RegisterDataSetObserver(DataSetObserver observer) => observers.Add(observer);
        public void UnregisterDataSetObserver(DataSetObserver observer) => observers.Remove(observer);
        public void NotifyDataSetChanged() { foreach (var o in observers.ToList()) o.OnChanged(); }
        Java.Lang.Object IAdapter.GetItem(int position) => ItemObject(position);
        internal virtual Java.Lang.Object ItemObject(int position) => GetItem(position);
        internal virtual string ItemText(int position, ViewGroup parent) => Rendered(GetView(position, null, parent));
        internal static string Rendered(View v) => v is TextView t ? t.Text : v is ViewGroup g ? string.Join(" | ", g.Children.OfType<TextView>().Select(x => x.Text)) : "";
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => Java.Lang.Object.Wrap(this[position]);
    }

    public class ArrayAdapter<T> : BaseAdapter
    {
        readonly List<T> items;
        readonly Context context;
        readonly int resource;
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
        {
            this.context = context ?? throw new Java.Lang.NullPointerException("context");
            resource = textViewResourceId;
            items = objects?.ToList() ?? new List<T>();
        }
        /// <summary>
        /// The array is copied into a growable list in this stub, so Add and Clear work, unlike
        /// Android, where an adapter built from an array is backed by a fixed-size list and Add
        /// throws UnsupportedOperationException.
        /// </summary>
        public ArrayAdapter(Context context, int textViewResourceId, T[] objects) : this(context, textViewResourceId, (IList<T>)objects) { }
        public override int Count => items.Count;
        public new T GetItem(int position) => items[position];
        public override long GetItemId(int position) => position;
        public void Add(T @object) { items.Add(@object); NotifyDataSetChanged(); }
        public void Clear() { items.Clear(); NotifyDataSetChanged(); }
        /// <summary>
        /// Has an empty body in this stub, so the drop-down resource is never used, unlike Android,
        /// where it sets the layout for the spinner's drop-down rows.
        /// </summary>
        public void SetDropDownViewResource(int resource) { }
        internal override string ItemText(int position, ViewGroup parent) => items[position]?.ToString() ?? "";
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? (resource >= 0x01000000 && resource < 0x02000000 ? new TextView(context) { Id = Android.Resource.Id.Text1 } : Inflater.Inflate(context, resource, parent, false));
            var text = view as TextView ?? throw new Java.Lang.IllegalStateException("ArrayAdapter requires the resource ID to be a TextView");
            text.Text = items[position]?.ToString() ?? "";
            return view;
        }
        internal override Java.Lang.Object ItemObject(int position) => Java.Lang.Object.Wrap(items[position]);
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        internal abstract IAdapter RawAdapter { get; }
        public event EventHandler<ItemClickEventArgs> ItemClick;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        internal bool Listens => ItemSelected != null;
        internal void RaiseSelected(int reported, long id) => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, reported, id));
        public virtual int SelectedItemPosition => -1;
        public Java.Lang.Object SelectedItem => SelectedItemPosition >= 0 ? RawAdapter?.GetItem(SelectedItemPosition) : null;
        /// <summary>
        /// ListView does not override this, so selecting a row in a list has no effect in this
        /// stub, unlike Android, where ListView moves to the given position.
        /// </summary>
        public virtual void SetSelection(int position) { }
        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null) return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; } public View View { get; } public int Position { get; } public long Id { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected AdapterView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public abstract T Adapter { get; set; }
        internal override IAdapter RawAdapter => Adapter;
    }

    public class ListView : AdapterView<IListAdapter>
    {
        IListAdapter adapter;
        readonly DataSetObserver observer;
        bool dirty;
        public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new ActionObserver(() => dirty = true); }
        public override IListAdapter Adapter
        {
            get => adapter;
            // as Android: a new adapter starts with no recycled rows (its views are not the old adapter's)
            set { adapter?.UnregisterDataSetObserver(observer); if (adapter != value) RemoveAllViews(); adapter = value; adapter?.RegisterDataSetObserver(observer); dirty = true; }
        }
        internal override bool LayoutPass()
        {
            if (!dirty) return false;
            dirty = false;
            var old = Children.ToList();
            RemoveAllViews();
            for (int i = 0; i < (adapter?.Count ?? 0); i++)
            {
                var row = adapter.GetView(i, i < old.Count ? old[i] : null, this) ?? throw new Java.Lang.NullPointerException($"{adapter.GetType().Name}.GetView({i}) returned null");
                row.ParentGroup?.RemoveView(row);
                AddChild(row);
            }
            return true;
        }
    }

    public abstract class AbsSpinner : AdapterView<ISpinnerAdapter>
    {
        ISpinnerAdapter adapter;
        readonly DataSetObserver observer;
        internal int Selected = -1, Notified = -2;
        protected AbsSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { observer = new ActionObserver(DataChanged); }
        protected AbsSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { observer = new ActionObserver(DataChanged); }
        public override ISpinnerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                Selected = (RawAdapter?.Count ?? 0) > 0 ? 0 : -1;
                Notified = -2;
            }
        }
        void DataChanged()
        {
            var n = RawAdapter?.Count ?? 0;
            if (Selected >= n) Selected = n - 1;
            if (Selected < 0 && n > 0) Selected = 0;
        }
        public override int SelectedItemPosition => Selected;
        public override void SetSelection(int position) { if (position >= 0 && position < (RawAdapter?.Count ?? 0)) Selected = position; }
        internal virtual int Report(int position) => position;
        internal override bool LayoutPass()
        {
            if (Selected == Notified) return false;
            var p = Notified = Selected;
            if (!Listens || p < 0) return false;
            var id = RawAdapter.GetItemId(p);
            UiThread.Run(() => RaiseSelected(Report(p), id));
            return true;
        }
    }

    public class Spinner : AbsSpinner
    {
        public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        protected Spinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
