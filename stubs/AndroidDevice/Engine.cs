// Stand-in for the phone's system side, running inside the app's load context: the UI thread's loop, the typed commands (a user's touches) and the text screen.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.Design.Widget;
using AppCompat = Android.Support.V7.App.AppCompatActivity;
using Stopwatch = System.Diagnostics.Stopwatch;

namespace AndroidDevice
{
    /// <summary>
    /// Unlike a phone, where touches arrive on their own, each typed command is queued to the one
    /// UI thread's loop, run there, and answered only after that thread goes quiet, with the screen
    /// sent back as text.
    /// </summary>
    public static class Engine
    {
        internal const string BootCommand = "\u0001boot", ShutdownCommand = "\u0001shutdown";
        static readonly TimeSpan Limit = TimeSpan.FromSeconds(20);
        static readonly BlockingCollection<(string cmd, TaskCompletionSource<string> done)> jobs = new BlockingCollection<(string, TaskCompletionSource<string>)>();
        static UiThread ui;
        static volatile bool stopping;

        // Called through reflection from Device, inside the fresh load context; only strings cross back.
        public static Func<string, string> Boot(string dataDir, AsyncLocal<TextWriter> consoleTarget)
        {
            Directory.CreateDirectory(dataDir);
            var log = TextWriter.Synchronized(new StreamWriter(Path.Combine(dataDir, "logcat.txt")) { AutoFlush = true });
            AppHost.DataDir = dataDir;
            AppHost.Log = log;
            ui = UiThread.Main = new UiThread();
            var ready = new ManualResetEventSlim();
            ui.Thread = new Thread(() =>
            {
                consoleTarget.Value = log;
                SynchronizationContext.SetSynchronizationContext(ui);
                ready.Set();
                Loop();
            }) { IsBackground = true, Name = "main (UI)" };
            ui.Thread.Start();
            ready.Wait();
            return command =>
            {
                if (stopping) return "device is off";
                var done = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
                jobs.Add((command, done));
                ui.Touch();
                // Waits 60 s and then answers with an error text while the app keeps running,
                // where Android shows its not-responding dialog after about 5 s of unhandled
                // input.
                return done.Task.Wait(TimeSpan.FromSeconds(60)) ? done.Task.Result : "device error: the app is not responding (its UI thread has been busy or blocked for 60 s)";
            };
        }

        static void Loop()
        {
            while (!stopping)
            {
                if (ui.RunOne() || AppHost.Layout()) continue;
                if (!jobs.TryTake(out var job)) { ui.Wait(20); continue; }
                string result;
                try { result = Command(job.cmd); } catch (Exception e) { result = "device error: " + e; }
                job.done.SetResult(result);
            }
        }

        static string Command(string line)
        {
            if (line == ShutdownCommand) { stopping = true; return ""; }
            string error = null;
            var sw = Stopwatch.StartNew();
            try { if (line == BootCommand) BootApp(); else Execute(line.Trim()); }
            catch (DeviceError e) { error = "error: " + e.Message; }
            catch (Exception e) { AppHost.Crash(e); }
            if (error == null) PumpUntilIdle();
            AppHost.Logcat("device", $"'{line.Replace("\u0001", "")}' took {sw.ElapsedMilliseconds} ms");
            return (error == null ? "" : error + "\n") + Render();
        }

        static void BootApp()
        {
            var app = AssemblyLoadContext.GetLoadContext(typeof(Engine).Assembly).LoadFromAssemblyName(new AssemblyName("PrineZa.Droid"));
            AppHost.App = app;
            Res.Load(app);
            var types = app.GetTypes().Where(t => typeof(Application).IsAssignableFrom(t) && !t.IsAbstract).ToList();
            var type = types.FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null) ?? (types.Count == 1 ? types[0] : null);
            var ctor = type?.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(IntPtr), typeof(JniHandleOwnership) }, null);
            // The (IntPtr, JniHandleOwnership) constructor receives IntPtr.Zero here, where
            // Xamarin.Android passes a live Java handle.
            AppHost.Application = type == null ? new Application()
                : (Application)(ctor != null ? ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer }) : Activator.CreateInstance(type, true));
            AppHost.Logcat("device", "boot " + AppHost.Application.GetType().FullName);
            AppHost.Application.OnCreate();
            AppHost.LaunchMain();
        }

        // Runs the UI thread until nothing is queued, no network call is pending, no background continuation waits for a worker
        // and no async handler still runs (or one waits on the user's answer to a dialog).
        static void PumpUntilIdle()
        {
            var sw = Stopwatch.StartNew();
            while (true)
            {
                if (ui.RunOne() || AppHost.Layout()) continue;
                if (ThreadPool.PendingWorkItemCount > 0) { ui.Touch(); Thread.Sleep(2); }
                var quiet = ui.Quiet.TotalMilliseconds;
                if (ui.HttpInFlight <= 0 && quiet > 60
                    && (ui.Ops <= 0 || TopDialogs.Any(d => !(d is ProgressDialog)) || quiet > 1500)) break;
                if (sw.Elapsed > Limit) { AppHost.Notes.Add($"device: still busy after {Limit.TotalSeconds} s"); break; }
                ui.Wait(10);
            }
        }

        static List<Dialog> TopDialogs => AppHost.Dialogs.Where(d => d.Owner == AppHost.Top).ToList();
        sealed class DeviceError : Exception { public DeviceError(string m) : base(m) { } }

        // ---- commands ----

        static void Execute(string line)
        {
            var (cmd, rest) = Split(line);
            var (id, arg) = Split(rest);
            switch (cmd)
            {
                case "screen": case "wait": return;
                case "tap": Tap(Find(Need(id, "tap ID"))); return;
                case "type":
                {
                    var e = Find(Need(id, "type ID TEXT")) as EditText ?? throw new DeviceError($"'{id}' is not an EditText");
                    Enabled(e);
                    e.RequestFocus();
                    e.Text = arg;
                    return;
                }
                case "done":
                {
                    var e = Find(Need(id, "done ID")) as TextView ?? throw new DeviceError($"'{id}' is not an EditText");
                    e.OnEditorAction(e.ImeOptions == 0 ? Android.Views.InputMethods.ImeAction.Done : e.ImeOptions);
                    return;
                }
                case "pick":
                {
                    var s = Find(Need(id, "pick ID N")) as AbsSpinner ?? throw new DeviceError($"'{id}' is not a spinner");
                    Enabled(s);
                    var offset = (s as FR.Ganfra.Materialspinner.MaterialSpinner)?.Offset ?? 0;
                    var n = Number(arg, "pick ID N");
                    var count = (s.RawAdapter?.Count ?? 0) - offset;
                    if (n < 0 || n >= count) throw new DeviceError($"'{id}' has {count} items (0..{count - 1})");
                    s.SetSelection(n + offset);
                    return;
                }
                case "row":
                {
                    var list = Find(Need(id, "row ID N [SUBID]")) as ListView ?? throw new DeviceError($"'{id}' is not a list");
                    var (num, sub) = Split(arg);
                    var n = Number(num, "row ID N [SUBID]");
                    if (n < 0 || n >= list.Children.Count) throw new DeviceError($"'{id}' shows {list.Children.Count} rows");
                    var row = list.Children[n];
                    if (sub.Length == 0) { list.PerformItemClick(row, n, list.Adapter.GetItemId(n)); return; }
                    var subId = IdValue(sub);
                    Tap(Visible(row).FirstOrDefault(x => x.Id == subId) ?? throw new DeviceError($"row {n} of '{id}' shows no '{sub}'"));
                    return;
                }
                case "menu": Menu(Need(id, "menu ID")); return;
                case "page":
                {
                    var v = Find(Need(id, "page ID N"));
                    var pager = v as ViewPager ?? (v as com.refractored.PagerSlidingTabStrip)?.Pager ?? throw new DeviceError($"'{id}' is not a pager");
                    var n = Number(arg, "page ID N");
                    if (n < 0 || n >= (pager.Adapter?.Count ?? 0)) throw new DeviceError($"'{id}' has {pager.Adapter?.Count ?? 0} pages");
                    pager.SetCurrentItem(n, true);
                    return;
                }
                case "marker":
                {
                    var title = Need(rest, "marker TITLE");
                    var maps = AppHost.Top?.Decor == null ? new Android.Gms.Maps.GoogleMap[0] : Visible(AppHost.Top.Decor).OfType<Android.Gms.Maps.MapView>().Select(m => m.Map).ToArray();
                    var hit = maps.SelectMany(m => m.Markers.Select(k => (m, k))).FirstOrDefault(x => string.Equals(x.k.Title, title, StringComparison.OrdinalIgnoreCase));
                    if (hit.k == null) throw new DeviceError($"no marker '{title}' on a visible map");
                    hit.m.TapMarker(hit.k);
                    return;
                }
                case "date":
                {
                    var picker = TopDialogs.OfType<DatePickerDialog>().LastOrDefault() ?? throw new DeviceError("no date picker is open");
                    if (!DateTime.TryParseExact(rest, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out var d)) throw new DeviceError("usage: date YYYY-MM-DD");
                    // Android's DatePicker months run 0 to 11, so a parsed month of 3 is set as 2;
                    // Press(-1) then presses the positive button at once, where on a phone the
                    // user sets the date and taps OK as two steps.
                    picker.UpdateDate(d.Year, d.Month - 1, d.Day);
                    picker.Press(-1);
                    return;
                }
                case "button":
                {
                    var text = Need(rest, "button TEXT");
                    var dialog = TopDialogs.LastOrDefault() ?? throw new DeviceError("no dialog is open");
                    var b = dialog.Alert.Buttons.FirstOrDefault(x => string.Equals(x.Text?.Trim(), text, StringComparison.OrdinalIgnoreCase));
                    if (b.Text == null) throw new DeviceError($"the dialog has no button '{text}'");
                    dialog.Press(b.Which);
                    return;
                }
                case "refresh": (Find(Need(id, "refresh ID")) as SwipeRefreshLayout ?? throw new DeviceError($"'{id}' is not a SwipeRefreshLayout")).UserRefresh(); return;
                case "drawer": (All(Top().Decor).OfType<DrawerLayout>().FirstOrDefault() ?? throw new DeviceError("this screen has no drawer")).Move(true); return;
                case "back":
                {
                    var dialog = TopDialogs.LastOrDefault();
                    if (dialog == null) Top().OnBackPressed();
                    else if (dialog.Cancelable) dialog.Cancel();
                    else AppHost.Notes.Add("(the dialog cannot be cancelled)");
                    return;
                }
                default: throw new DeviceError($"unknown command '{cmd}' (tap, type, pick, row, menu, page, marker, date, button, drawer, back, screen; also done, refresh, wait)");
            }
        }

        static (string, string) Split(string s)
        {
            var i = s.IndexOf(' ');
            return i < 0 ? (s, "") : (s.Substring(0, i), s.Substring(i + 1).Trim());
        }
        static string Need(string s, string usage) => string.IsNullOrWhiteSpace(s) ? throw new DeviceError("usage: " + usage) : s.Trim();
        static int Number(string s, string usage) => int.TryParse(s, out var n) ? n : throw new DeviceError("usage: " + usage);
        static void Enabled(View v) { if (!v.Enabled) throw new DeviceError($"'{IdName(v.Id)}' is disabled"); }
        static Activity Top() => AppHost.Top ?? throw new DeviceError("the app is closed");

        static int IdValue(string name)
        {
            try { return Res.Value("id", name); }
            catch (InflateException) { throw new DeviceError($"unknown id '{name}' (not a Resource.Id constant)"); }
        }

        static View Find(string name)
        {
            var id = IdValue(name);
            var dialog = TopDialogs.LastOrDefault();
            if (dialog != null)
                return (dialog.Content == null ? null : Visible(dialog.Content).FirstOrDefault(v => v.Id == id))
                    ?? throw new DeviceError($"a dialog is open and shows no '{name}': use 'button TEXT' or 'back'");
            var decor = Top().Decor ?? throw new DeviceError("the activity shows no layout");
            return Visible(decor).FirstOrDefault(v => v.Id == id)
                ?? throw new DeviceError($"no visible view '{name}' on this screen" + (All(decor).Any(v => v.Id == id) ? $" (it is hidden, or in a list row: use 'row LIST N {name}')" : ""));
        }

        // As Android: a tap on a focusable EditText that has no focus only focuses it; the next tap clicks.
        static void Tap(View v)
        {
            Enabled(v);
            // A tap on a SwipeRefreshLayout starts its refresh here, where Android refreshes only
            // on a pull-down swipe.
            if (v is SwipeRefreshLayout s) s.UserRefresh();
            else if (v is AbsSpinner) throw new DeviceError("a spinner: use 'pick ID N'");
            else if (v is EditText e && e.Focusable && e.FocusableInTouchMode && !e.IsFocused) e.RequestFocus();
            else v.PerformClick();
        }

        static void Menu(string name)
        {
            var a = Top();
            if (name == "home")
            {
                if (a is AppCompat c && c.Toolbar?.NavAction != null) c.Toolbar.NavAction();
                else if (a is AppCompat c2) c2.HomeSelected();
                else a.OnOptionsItemSelected(new Android.Views.Menu(a).Add(0, Android.Resource.Id.Home, "home"));
                return;
            }
            var id = IdValue(name);
            var item = OptionsMenu(a).Items.FirstOrDefault(i => i.ItemId == id && i.IsVisible);
            if (item != null)
            {
                if (!item.Enabled) throw new DeviceError($"menu item '{name}' is disabled");
                if (!a.OnOptionsItemSelected(item)) a.FragmentItemSelected(item);
                return;
            }
            var nav = All(a.Decor).OfType<NavigationView>().Select(n => (n, i: n.NavMenu.Items.FirstOrDefault(i => i.ItemId == id && i.IsVisible))).FirstOrDefault(x => x.i != null);
            if (nav.i == null) throw new DeviceError($"no menu item '{name}' on this screen");
            nav.n.Select(nav.i);
        }

        static Android.Views.Menu OptionsMenu(Activity a)
        {
            var m = new Android.Views.Menu(a);
            try { a.OnCreateOptionsMenu(m); a.CreateFragmentMenus(m, a.MenuInflater); } catch (Exception e) { AppHost.Crash(e); }
            return m;
        }

        // What a user can see: visible views, a pager's current page, the drawer only when open; list rows are reached through 'row'.
        static IEnumerable<View> Visible(View v)
        {
            if (v.Visibility != ViewStates.Visible) yield break;
            yield return v;
            var children = v is ViewPager p ? (p.CurrentPage == null ? new View[0] : new[] { p.CurrentPage })
                : v is DrawerLayout d ? d.Children.Where(c => c != d.Drawer || d.Open)
                : v is ListView ? new View[0] : (v as ViewGroup)?.Children ?? new List<View>();
            foreach (var c in children.ToList()) foreach (var x in Visible(c)) yield return x;
        }
        static IEnumerable<View> All(View v) =>
            v == null ? Enumerable.Empty<View>() : new[] { v }.Concat(((v as ViewGroup)?.Children ?? new List<View>()).ToList().SelectMany(All));

        // ---- the screen ----

        static string Render()
        {
            var sb = new StringBuilder();
            var a = AppHost.Top;
            if (a == null) sb.AppendLine("== (home screen: the app is closed) ==");
            else
            {
                var c = a as AppCompat;
                var title = c != null ? c.SupportActionBar.Title : a.Title;
                sb.AppendLine($"== {a.GetType().Name}{(string.IsNullOrEmpty(title) ? "" : ": " + title)} =={(c?.Toolbar?.NavAction != null || c?.SupportActionBar.HomeAsUp == true ? " [home]" : "")}");
                var menu = OptionsMenu(a).Items.Where(i => i.IsVisible).ToList();
                if (menu.Count > 0) sb.AppendLine("menu: " + string.Join(", ", menu.Select(i => $"{IdName(i.ItemId)} {Q(i.Title)}")));
                if (a.Decor != null) RenderView(a.Decor, sb, "");
                foreach (var d in TopDialogs) RenderDialog(d, sb);
            }
            foreach (var n in AppHost.Notes) sb.AppendLine(n);
            foreach (var c in AppHost.Crashes) sb.AppendLine("app crashed: " + c);
            AppHost.Notes.Clear();
            AppHost.Crashes.Clear();
            return sb.ToString().TrimEnd();
        }

        static string IdName(int id) => id == 0 ? "-" : Res.Name("id", id) ?? "#" + id;
        static string Q(string s) => "\"" + (s ?? "").Replace("\r", "").Replace("\n", "\\n") + "\"";
        static string Num(float f) => f.ToString("0.##", CultureInfo.InvariantCulture);

        static void RenderView(View v, StringBuilder sb, string ind)
        {
            if (v.Visibility != ViewStates.Visible) return;
            var id = IdName(v.Id);
            var head = $"{ind}{id} {v.GetType().Name}";
            var off = v.Enabled ? "" : " (disabled)";
            void Line(string rest) => sb.AppendLine(head + rest + off);
            void Children(IEnumerable<View> cs, string i) { foreach (var c in cs.ToList()) RenderView(c, sb, i); }
            switch (v)
            {
                case DrawerLayout d:
                    Line($" (drawer {(d.Open ? "open" : "closed")})");
                    Children(d.Children.Where(c => c != d.Drawer), ind);
                    if (d.Open && d.Drawer != null) { sb.AppendLine(ind + "drawer:"); RenderView(d.Drawer, sb, ind + "  "); }
                    return;
                case ViewPager p:
                    var titles = Titles(p);
                    Line($" page {p.CurrentItem}{(titles.Length > p.CurrentItem ? " " + Q(titles[p.CurrentItem]) : "")} of {p.Adapter?.Count ?? 0}");
                    if (p.CurrentPage != null) RenderView(p.CurrentPage, sb, ind);
                    return;
                case com.refractored.PagerSlidingTabStrip t:
                    Line(": " + string.Join(" | ", Titles(t.Pager).Select((x, i) => i == t.Pager?.CurrentItem ? "[" + x + "]" : x)));
                    return;
                case ListView l:
                    Line($" {l.Children.Count} rows");
                    for (int i = 0; i < l.Children.Count; i++) sb.AppendLine($"{ind}  [{i}] {RowText(l.Children[i])}");
                    return;
                case AbsSpinner s:
                    var ms = s as FR.Ganfra.Materialspinner.MaterialSpinner;
                    var adapter = ms != null ? ms.Inner : s.RawAdapter;
                    var items = Enumerable.Range(0, adapter?.Count ?? 0).Select(i => adapter is BaseAdapter b ? b.ItemText(i, s) : BaseAdapter.Rendered(adapter.GetView(i, null, s))).ToList();
                    var sel = s.Selected - (ms?.Offset ?? 0);
                    Line($" selected {(sel >= 0 && sel < items.Count ? Q(items[sel]) : "none")} of [{string.Join(", ", items)}]{(ms?.Hint != null ? " hint " + Q(ms.Hint) : "")}");
                    return;
                case Android.Webkit.WebView w:
                    Line((w.Url != null && !w.Url.StartsWith("data:") ? " url " + w.Url : "") + (w.Html != null ? " html " + Q(Collapse(w.Html, 300)) : w.Url == null ? " (blank)" : ""));
                    return;
                case Android.Gms.Maps.MapView m:
                    var cam = m.Map.CameraPosition;
                    Line($" at {cam.Target} zoom {Num(cam.Zoom)} markers: " + (m.Map.Markers.Count == 0 ? "none"
                        : string.Join(", ", m.Map.Markers.Select(k => Q(k.Title) + (k.Snippet != null ? " (" + k.Snippet + ")" : "") + (k.InfoShown ? " [info shown]" : "")))));
                    return;
                case NavigationView n:
                    Children(n.Children, ind);
                    Line(" items: " + string.Join(", ", n.NavMenu.Items.Where(i => i.IsVisible).Select(i => $"{IdName(i.ItemId)} {Q(i.Title)}{(i.IsChecked ? "*" : "")}")));
                    return;
                case CompoundButton cb:
                    Line($" [{(cb.Checked ? "x" : " ")}]{(cb.Text.Length > 0 ? " " + Q(cb.Text) : "")}");
                    return;
                case EditText e:
                    var til = e.ParentGroup as TextInputLayout;
                    var hint = e.Hint ?? til?.Hint;
                    Line($" {Q(e.Password ? new string('*', e.Text.Length) : e.Text)}{(hint != null ? " hint " + Q(hint) : "")}{(til?.Error != null ? " error " + Q(til.Error) : "")}");
                    return;
                case TextView tv:
                    if (v.Id != 0 || tv.Text.Length > 0) Line(" " + Q(tv.Text));
                    return;
                case RatingBar r:
                    Line($" {Num(r.Rating)} of {r.NumStars}");
                    return;
                case SwipeRefreshLayout srl:
                    if (srl.Refreshing) Line(" (refreshing)");
                    Children(srl.Children, ind);
                    return;
                case ViewGroup g:
                    if (v.Id != 0 && v.HasClick) Line(" (tappable)");
                    Children(g.Children, ind);
                    return;
                default:
                    if (v.Id != 0) Line(v.HasClick ? " (tappable)" : "");
                    return;
            }
        }

        static string[] Titles(ViewPager p) => p?.Adapter == null ? new string[0] : Enumerable.Range(0, p.Adapter.Count).Select(i => p.Adapter.GetPageTitle(i) ?? "").ToArray();

        static string RowText(View row) => string.Join(" | ", Visible(row).Select(v =>
            v is CompoundButton cb ? $"[{(cb.Checked ? "x" : " ")}]{(cb.Text.Length > 0 ? " " + cb.Text : "")}"
            : v is TextView t ? t.Text.Replace("\n", "\\n") : v is RatingBar r ? "rating " + Num(r.Rating) : "").Where(s => s.Length > 0));

        static void RenderDialog(Dialog d, StringBuilder sb)
        {
            var a = d.Alert;
            if (d is ProgressDialog) { sb.AppendLine($"-- progress: {Q(a.Message)} --"); return; }
            if (d is DatePickerDialog dp) sb.AppendLine($"-- date picker: {dp.DatePicker.Year:0000}-{dp.DatePicker.Month + 1:00}-{dp.DatePicker.DayOfMonth:00} --");
            else sb.AppendLine($"-- dialog{(a.Title != null ? ": " + Q(a.Title) : "")} --");
            if (!string.IsNullOrEmpty(a.Message)) sb.AppendLine(a.Message);
            if (d.Content != null) RenderView(d.Content, sb, "  ");
            // -3, -2 and -1 are Android's neutral, negative and positive button values, so the
            // buttons are listed in that order whatever order the app added them in.
            var order = new[] { -3, -2, -1 };
            if (a.Buttons.Count > 0) sb.AppendLine("buttons: " + string.Join(" ", a.Buttons.OrderBy(b => Array.IndexOf(order, b.Which)).Select(b => "[" + b.Text + "]")));
        }

        static string Collapse(string s, int max)
        {
            s = System.Text.RegularExpressions.Regex.Replace(s, @"\s+", " ").Trim();
            return s.Length <= max ? s : s.Substring(0, max) + "...";
        }
    }
}
