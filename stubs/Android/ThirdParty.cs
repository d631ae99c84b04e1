// Stand-in for the third-party Android libraries the app uses: Google Maps (Android.Gms.Maps), com.refractored.PagerSlidingTabStrip, FR.Ganfra.Materialspinner.MaterialSpinner and MPAndroidChart's chart data (MikePhil.Charting.Data, 2.x style). No drawing: they hold their state.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        /// <summary>
        /// Values are stored as given in this stub, whereas the Google Maps LatLng clamps latitude
        /// to -90..90 and wraps longitude into -180..180.
        /// </summary>
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
        /// <summary>
        /// Gives "lat,lng" with up to five decimals, where the library's toString gives the form
        /// "lat/lng: (lat,lng)".
        /// </summary>
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0:0.#####},{1:0.#####}", Latitude, Longitude);
    }

    public class LatLngBounds : Java.Lang.Object
    {
        internal LatLng Southwest, Northeast;
        internal LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
        public sealed class Builder : Java.Lang.Object
        {
            readonly List<LatLng> points = new List<LatLng>();
            public Builder Include(LatLng point) { points.Add(point); return this; }
            public LatLngBounds Build() => points.Count == 0 ? throw new Java.Lang.IllegalStateException("no included points")
                : new LatLngBounds { Southwest = new LatLng(points.Min(p => p.Latitude), points.Min(p => p.Longitude)), Northeast = new LatLng(points.Max(p => p.Latitude), points.Max(p => p.Longitude)) };
        }
    }

    public class MarkerOptions : Java.Lang.Object
    {
        internal LatLng Pos; internal string TitleText, SnippetText;
        public MarkerOptions SetPosition(LatLng position) { Pos = position; return this; }
        public MarkerOptions SetTitle(string title) { TitleText = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { SnippetText = snippet; return this; }
    }

    public class Marker : Java.Lang.Object
    {
        readonly GoogleMap map;
        internal bool InfoShown;
        internal Marker(GoogleMap map, MarkerOptions o)
        {
            this.map = map;
            Position = o.Pos ?? throw new Java.Lang.IllegalArgumentException("latlng cannot be null - a position is required.");
            Title = o.TitleText; Snippet = o.SnippetText;
        }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public LatLng Position { get; set; }
        public void ShowInfoWindow() { foreach (var m in map.Markers) m.InfoShown = false; InfoShown = true; }
    }

    public class CameraPosition : Java.Lang.Object
    {
        internal CameraPosition(LatLng target, float zoom) { Target = target; Zoom = zoom; }
        public LatLng Target { get; set; }
        public float Zoom { get; set; }
    }
}

namespace Android.Gms.Maps
{
    using Android.Gms.Maps.Model;

    public class CameraUpdate : Java.Lang.Object
    {
        internal readonly Func<CameraPosition, CameraPosition> Apply;
        internal CameraUpdate(Func<CameraPosition, CameraPosition> apply) { Apply = apply; }
    }

    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate(c => new CameraPosition(latLng, zoom));
        /// <summary>
        /// Padding is ignored here and zoom is log2(360 / larger span) clamped to 2..21, e.g. a
        /// 1.40625 degree span gives 8; the library fits the bounds to the map's pixel size minus
        /// the padding.
        /// </summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate(c =>
        {
            var span = Math.Max(Math.Max(bounds.Northeast.Latitude - bounds.Southwest.Latitude, bounds.Northeast.Longitude - bounds.Southwest.Longitude), 1e-6);
            return new CameraPosition(bounds.Center, (float)Math.Max(2, Math.Min(21, Math.Log(360 / span, 2))));
        });
    }

    public class GoogleMap : Java.Lang.Object
    {
        internal readonly List<Marker> Markers = new List<Marker>();
        CameraPosition camera = new CameraPosition(new LatLng(0, 0), 2);
        public CameraPosition CameraPosition => new CameraPosition(camera.Target, camera.Zoom);
        public Marker AddMarker(MarkerOptions options) { var m = new Marker(this, options); Markers.Add(m); return m; }
        public void Clear() => Markers.Clear();
        public void MoveCamera(CameraUpdate update) => camera = update.Apply(camera);
        /// <summary>
        /// Jumps at once, like MoveCamera; the library animates the move.
        /// </summary>
        public void AnimateCamera(CameraUpdate update) => camera = update.Apply(camera);
        public event EventHandler<MarkerClickEventArgs> MarkerClick;
        internal void TapMarker(Marker m)
        {
            var e = new MarkerClickEventArgs(MarkerClick != null, m);
            MarkerClick?.Invoke(this, e);
            if (!e.Handled) { m.ShowInfoWindow(); camera = new CameraPosition(m.Position, camera.Zoom); }
        }
        public class MarkerClickEventArgs : EventArgs { public MarkerClickEventArgs(bool handled, Marker marker) { Handled = handled; Marker = marker; } public bool Handled { get; set; } public Marker Marker { get; } }
    }

    public class MapView : FrameLayout
    {
        GoogleMap map;
        public MapView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public GoogleMap Map => map ?? (map = new GoogleMap());
        /// <summary>
        /// These lifecycle calls do nothing in this stub; the real MapView needs them forwarded to
        /// run the map.
        /// </summary>
        public void OnCreate(Bundle savedInstanceState) { }
        public void OnResume() { }
        public void OnPause() { }
        public void OnDestroy() { }
    }
}

namespace com.refractored
{
    public class PagerSlidingTabStrip : FrameLayout
    {
        internal Android.Support.V4.View.ViewPager Pager;
        public PagerSlidingTabStrip(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void SetViewPager(Android.Support.V4.View.ViewPager pager) =>
            Pager = pager?.Adapter != null ? pager : throw new Java.Lang.IllegalStateException("ViewPager does not have adapter instance.");
    }
}

namespace FR.Ganfra.Materialspinner
{
    // A spinner with a hint row: the hint is raw position 0, listeners get position - 1 (the hint is -1), SetSelection takes raw positions.
    public class MaterialSpinner : Spinner
    {
        internal ISpinnerAdapter Inner;
        public MaterialSpinner(Context context) : base(context, null) { }
        public MaterialSpinner(Context context, IAttributeSet attrs) : base(context, attrs) { }
        /// <summary>
        /// defStyleAttr is ignored here, while the library passes it on to style the spinner.
        /// </summary>
        public MaterialSpinner(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        protected MaterialSpinner(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        internal override void Apply(XmlAttrs a) { base.Apply(a); Hint = a.Text("ms_hint") ?? a.Text("hint"); }
        public string Hint { get; set; }
        public override ISpinnerAdapter Adapter
        {
            get => base.Adapter;
            set { Inner = value; base.Adapter = value == null ? null : new HintAdapter(this, value); }
        }
        internal int Offset => Hint != null ? 1 : 0;
        internal override int Report(int position) => position - Offset;

        sealed class HintAdapter : BaseAdapter
        {
            readonly MaterialSpinner owner;
            readonly IAdapter inner;
            internal HintAdapter(MaterialSpinner owner, IAdapter inner) { this.owner = owner; this.inner = inner; inner.RegisterDataSetObserver(new Android.Database.ActionObserver(NotifyDataSetChanged)); }
            public override int Count => inner.Count + owner.Offset;
            public override Java.Lang.Object GetItem(int position) => position < owner.Offset ? (Java.Lang.Object)owner.Hint : inner.GetItem(position - owner.Offset);
            public override long GetItemId(int position) => position < owner.Offset ? -1 : inner.GetItemId(position - owner.Offset);
            public override global::Android.Views.View GetView(int position, global::Android.Views.View convertView, ViewGroup parent) =>
                position < owner.Offset ? new TextView(owner.Context) { Text = owner.Hint } : inner.GetView(position - owner.Offset, null, parent);
        }
    }
}

namespace MikePhil.Charting.Data
{
    public class Entry : Java.Lang.Object
    {
        public Entry(float val, int xIndex) { Val = val; XIndex = xIndex; }
        public float Val { get; set; }
        public int XIndex { get; set; }
    }
}
