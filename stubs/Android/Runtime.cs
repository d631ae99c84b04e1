// Stand-in for the Android runtime underneath Xamarin.Android: the UI thread's looper, the activity manager, the resource table and the layout inflater (internal to the stand-in and its device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace Android.Runtime
{
    // The looper: one thread runs every UI callback; await in handlers comes back here.
    internal sealed class UiThread : SynchronizationContext
    {
        internal static UiThread Main;
        readonly object gate = new object();
        readonly Queue<(SendOrPostCallback d, object s)> queue = new Queue<(SendOrPostCallback, object)>();
        readonly AutoResetEvent signal = new AutoResetEvent(false);
        internal Thread Thread;
        internal int Ops, HttpInFlight;
        long lastActivity = DateTime.UtcNow.Ticks;

        internal static bool IsCurrent => Main != null && Thread.CurrentThread == Main.Thread;
        internal TimeSpan Quiet => TimeSpan.FromTicks(DateTime.UtcNow.Ticks - Interlocked.Read(ref lastActivity));
        internal void Touch() { Interlocked.Exchange(ref lastActivity, DateTime.UtcNow.Ticks); signal.Set(); }

        public override void Post(SendOrPostCallback d, object state) { lock (gate) queue.Enqueue((d, state)); Touch(); }
        internal static void Run(Action a) => Main.Post(_ => a(), null);
        public override void Send(SendOrPostCallback d, object state)
        {
            if (Thread.CurrentThread == Thread) { d(state); return; }
            using (var done = new ManualResetEventSlim())
            {
                System.Exception err = null;
                Post(_ => { try { d(state); } catch (System.Exception e) { err = e; } finally { done.Set(); } }, null);
                done.Wait();
                if (err != null) throw err;
            }
        }
        public override void OperationStarted() => Interlocked.Increment(ref Ops);
        public override void OperationCompleted() { Interlocked.Decrement(ref Ops); Touch(); }
        public override SynchronizationContext CreateCopy() => this;

        internal bool RunOne()
        {
            (SendOrPostCallback d, object s) item;
            lock (gate) { if (queue.Count == 0) return false; item = queue.Dequeue(); }
            // An exception from a posted callback is recorded through AppHost.Crash and the loop
            // goes on, whereas on Android an uncaught exception on the main thread ends the app's
            // process.
            try { item.d(item.s); } catch (System.Exception e) { AppHost.Crash(e); }
            Touch();
            return true;
        }

        internal void Wait(int ms) => signal.WaitOne(ms);
    }

    // The activity manager and the phone's shared state.
    internal static class AppHost
    {
        internal static Assembly App;
        internal static Application Application;
        internal static string DataDir;
        internal static TextWriter Log = TextWriter.Null;
        internal static readonly List<Activity> Stack = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        internal static readonly List<string> Notes = new List<string>();
        internal static readonly List<string> Crashes = new List<string>();
        internal static Activity Top => Stack.Count > 0 ? Stack[Stack.Count - 1] : null;
        internal static readonly Android.OS.IBinder Token = new WindowToken();
        sealed class WindowToken : Java.Lang.Object, Android.OS.IBinder { }

        internal static void Logcat(string tag, string message)
        {
            lock (Log) Log.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {tag}: {message}");
        }

        internal static void Crash(System.Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            Crashes.Add($"{e.GetType().FullName}: {e.Message}");
            Logcat("AndroidRuntime", "FATAL EXCEPTION: " + e);
        }

        internal static void Start(Context from, Intent intent)
        {
            if (intent == null) throw new ArgumentNullException(nameof(intent));
            if (ActivityOf(from) == null && (intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Android.Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag. Is this really what you want?");
            var type = intent.Component?.Type ?? (intent.Component != null ? FindActivityType(intent.Component.ClassName) : null);
            if (type == null)
            {
                if (intent.Component != null)
                    throw new ActivityNotFoundException($"Unable to find explicit activity class {{{intent.Component.ClassName}}}");
                // An intent with no component is not resolved to any other app here; it is only
                // recorded in Notes and the log, whereas Android would start a matching app or
                // throw ActivityNotFoundException.
                var what = intent.Data != null ? "opened URL " + intent.Data : "started " + (intent.Action ?? "intent");
                Notes.Add(what);
                Logcat("ActivityManager", what);
                return;
            }
            if (!typeof(Activity).IsAssignableFrom(type))
                throw new ActivityNotFoundException($"Unable to find explicit activity class {{{type.FullName}}}; have you declared this activity in your AndroidManifest.xml?");
            UiThread.Run(() => Launch(type, intent));
        }

        static Type FindActivityType(string className) =>
            App?.GetTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && (t.FullName == className || className.EndsWith("." + t.Name) || className == t.Name));

        static bool NoHistory(Activity a) => a.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true
                                              || (a.Intent != null && (a.Intent.Flags & ActivityFlags.NoHistory) != 0);

        static void Launch(Type type, Intent intent)
        {
            var flags = intent.Flags;
            var prev = Top;
            var clear = (flags & ActivityFlags.ClearTask) != 0 && (flags & ActivityFlags.NewTask) != 0 ? Stack.ToList() : new List<Activity>();
            Logcat("ActivityManager", "START " + type.FullName + " " + intent.Action + " " + flags);
            if (prev != null && prev.Life == Activity.LifeState.Resumed) Pause(prev);
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            Stack.Add(activity);
            Lifecycle(activity, () => activity.DoCreate());
            if (activity.IsFinishing) { Stack.Remove(activity); Destroy(activity); }
            else
            {
                Lifecycle(activity, activity.DoStart);
                Resume(activity);
            }
            foreach (var c in clear) { Stack.Remove(c); Destroy(c); }
            if (prev != null && Stack.Contains(prev) && prev != Top)
            {
                Stop(prev);
                if (NoHistory(prev)) { Stack.Remove(prev); Destroy(prev); }
            }
        }

        static void Lifecycle(Activity a, Action step)
        {
            // A lifecycle callback that throws is recorded as a crash, and the launch or finish
            // continues with its next step, where Android would end the process.
            try { step(); }
            catch (System.Exception e) { Crash(e); }
        }

        static void Pause(Activity a) => Lifecycle(a, a.DoPause);
        static void Stop(Activity a) { if (a.Life == Activity.LifeState.Paused || a.Life == Activity.LifeState.Started) Lifecycle(a, a.DoStop); }
        static void Resume(Activity a) => Lifecycle(a, a.DoResume);

        static void Destroy(Activity a)
        {
            if (a.Life == Activity.LifeState.Destroyed) return;
            a.finishing = true;
            if (a.Life == Activity.LifeState.Resumed) Pause(a);
            Stop(a);
            Lifecycle(a, a.DoDestroy);
            Dialogs.RemoveAll(d => d.Owner == a);
        }

        internal static void Finish(Activity a)
        {
            if (a.finishing) return;
            a.finishing = true;
            UiThread.Run(() =>
            {
                if (a.Life == Activity.LifeState.Destroyed || a.Life == Activity.LifeState.None) return;
                if (a == Top)
                {
                    Pause(a);
                    Stack.Remove(a);
                    var next = Top;
                    if (next != null)
                    {
                        if (next.Life == Activity.LifeState.Stopped) { Lifecycle(next, next.OnRestart); Lifecycle(next, next.DoStart); }
                        Resume(next);
                    }
                    Destroy(a);
                }
                else { Stack.Remove(a); Destroy(a); }
            });
        }

        internal static void LaunchMain()
        {
            var types = App.GetTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true).ToList();
            if (types.Count == 0) throw new InvalidOperationException("no activity has [Activity(MainLauncher = true)]");
            var intent = new Intent(Intent.ActionMain).AddCategory(Intent.CategoryLauncher).AddFlags(ActivityFlags.NewTask);
            intent.Component = new ComponentName(Application, types[0]);
            UiThread.Run(() => Launch(types[0], intent));
        }

        internal static Activity ActivityOf(Context c)
        {
            while (c != null)
            {
                if (c is Activity a) return a;
                c = (c as ContextWrapper)?.BaseContext;
            }
            return null;
        }

        // A layout pass over what is on the phone's window: pagers populate, lists render, spinners report.
        internal static bool Layout()
        {
            bool did = false;
            var top = Top;
            for (int round = 0; round < 20; round++)
            {
                bool changed = false;
                if (top?.Decor != null && top.Life != Activity.LifeState.Destroyed) changed |= LayoutTree(top.Decor);
                foreach (var d in Dialogs.Where(d => d.Owner == top && d.Content != null).ToList()) changed |= LayoutTree(d.Content);
                if (!changed) break;
                did = true;
            }
            return did;
        }

        static bool LayoutTree(View v)
        {
            if (v.Visibility == ViewStates.Gone) return false;
            bool changed = false;
            try { changed = v.LayoutPass(); } catch (System.Exception e) { Crash(e); }
            if (v is ViewGroup g) foreach (var c in g.Children.ToList()) changed |= LayoutTree(c);
            return changed;
        }
    }

    // Resources: the app's Resource constants by reflection and the XML embedded in the app assembly.
    internal static class Res
    {
        static readonly Dictionary<string, Dictionary<string, int>> byKind = new Dictionary<string, Dictionary<string, int>>();
        static readonly Dictionary<string, Dictionary<int, string>> byValue = new Dictionary<string, Dictionary<int, string>>();
        static Dictionary<string, string> streams;
        static Dictionary<string, XElement> values;

        internal static void Load(Assembly app)
        {
            var res = app.GetType("PrineZa.Droid.Resource") ?? throw new InvalidOperationException("the app has no PrineZa.Droid.Resource");
            foreach (var nested in res.GetNestedTypes())
            {
                var kind = nested.Name.ToLowerInvariant();
                var names = new Dictionary<string, int>();
                var vals = new Dictionary<int, string>();
                foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                {
                    var v = (int)f.GetValue(null);
                    names[f.Name] = v;
                    if (!vals.ContainsKey(v)) vals[v] = f.Name;
                }
                byKind[kind] = names;
                byValue[kind] = vals;
            }
            streams = app.GetManifestResourceNames().ToDictionary(n => n.Replace('\\', '/'), n => n);
        }

        internal static string Name(string kind, int value) =>
            byValue.TryGetValue(kind, out var m) && m.TryGetValue(value, out var n) ? n : null;

        internal static int Value(string kind, string name)
        {
            if (byKind.TryGetValue(kind, out var m) && m.TryGetValue(name, out var v)) return v;
            throw new InflateException($"no resource constant Resource.{char.ToUpper(kind[0]) + kind.Substring(1)}.{name}");
        }

        internal static Stream Open(string logicalName) =>
            streams != null && streams.TryGetValue(logicalName, out var real) ? AppHost.App.GetManifestResourceStream(real) : null;

        internal static IEnumerable<string> StreamNames(string prefix) => streams?.Keys.Where(k => k.StartsWith(prefix)) ?? Enumerable.Empty<string>();

        internal static XElement Xml(string kind, int id)
        {
            var name = Name(kind, id) ?? throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x} is not a {kind}");
            using (var s = Open($"Resources/{kind}/{name}.xml") ?? throw new Android.Content.Res.Resources.NotFoundException($"Resources/{kind}/{name}.xml is not embedded in the app"))
                return XDocument.Load(s).Root;
        }

        static XElement ValueElement(string type, string name)
        {
            if (values == null)
            {
                values = new Dictionary<string, XElement>();
                // Only files directly under Resources/values/ are read, so qualified folders such
                // as values-land or values-de are never chosen, unlike Android, which picks
                // resources by device configuration.
                foreach (var n in StreamNames("Resources/values/"))
                    using (var s = Open(n))
                        foreach (var e in XDocument.Load(s).Root.Elements())
                        {
                            var t = e.Name.LocalName == "item" ? (string)e.Attribute("type") : e.Name.LocalName;
                            if (t == "array" || t == "integer-array") t = "string-array";
                            values[t + "/" + (string)e.Attribute("name")] = e;
                        }
            }
            values.TryGetValue(type + "/" + name, out var el);
            return el;
        }

        static string NameOf(string kind, int id) => Name(kind, id) ?? throw new Android.Content.Res.Resources.NotFoundException($"String resource ID #0x{id:x}");

        internal static string String(int id) => StringNamed(NameOf("string", id));
        internal static string StringNamed(string name)
        {
            var e = ValueElement("string", name) ?? throw new Android.Content.Res.Resources.NotFoundException($"string '{name}' is not in Resources/values");
            return Unescape(e.Value);
        }

        internal static string[] Array(int id)
        {
            var name = NameOf("array", id);
            var e = ValueElement("string-array", name) ?? throw new Android.Content.Res.Resources.NotFoundException($"array '{name}' is not in Resources/values");
            return e.Elements("item").Select(i => Text(Unescape(i.Value))).ToArray();
        }

        internal static Android.Graphics.Color Color(int id) => ColorNamed(NameOf("color", id));
        static Android.Graphics.Color ColorNamed(string name)
        {
            var e = ValueElement("color", name) ?? throw new Android.Content.Res.Resources.NotFoundException($"color '{name}' is not in Resources/values");
            var v = e.Value.Trim();
            return v.StartsWith("@color/") ? ColorNamed(v.Substring(7)) : Android.Graphics.Color.ParseColor(v);
        }

        // A text attribute: literal or @string/x.
        internal static string Text(string raw)
        {
            if (raw == null) return null;
            // Only @string/ references are resolved; any other reference, such as
            // @android:string/ok, is returned as literal text, whereas Android resolves it.
            if (raw.StartsWith("@string/")) return StringNamed(raw.Substring(8));
            return raw.StartsWith("\\@") ? raw.Substring(1) : raw;
        }

        static string Unescape(string s)
        {
            s = s.Trim();
            if (s.Length >= 2 && s[0] == '"' && s[s.Length - 1] == '"') s = s.Substring(1, s.Length - 2);
            else s = System.Text.RegularExpressions.Regex.Replace(s, @"\s+", " ");
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    var c = s[++i];
                    b.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }

        // Java format strings (%s, %1$s, %d, %.2f) applied to arguments.
        internal static string Format(string format, object[] args)
        {
            int next = 0;
            // Only %s, %S, %d, %f, %x and %% are recognised, and only %f uses its precision; width
            // and flags are ignored, %S is not upper-cased and %x prints decimal text, unlike
            // Java's String.format, and other conversions such as %c stay as literal text.
            return System.Text.RegularExpressions.Regex.Replace(format, @"%(?:(\d+)\$)?([-#+ 0,(]*\d*(?:\.(\d+))?)([sdfSx%])", m =>
            {
                if (m.Groups[4].Value == "%") return "%";
                var i = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                // A missing argument prints "null" here, whereas Java's String.format throws
                // MissingFormatArgumentException.
                var a = i < args.Length ? args[i] : null;
                if (a is Java.Lang.Object jo) a = jo.Boxed ?? jo.ToString();
                if (m.Groups[4].Value == "f" && a != null) return Convert.ToDouble(a).ToString("F" + (m.Groups[3].Success ? m.Groups[3].Value : "6"));
                return a?.ToString() ?? "null";
            });
        }
    }

    // The attributes of one layout element.
    internal sealed class XmlAttrs : Java.Lang.Object, Android.Util.IAttributeSet
    {
        internal readonly XElement Element;
        internal XmlAttrs(XElement e) { Element = e; }
        internal string this[string name] => (string)Element.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName.EndsWith("/android"))
                                             ?? (string)Element.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
        internal string Text(string name) => Res.Text(this[name]);
        internal bool? Bool(string name) => this[name] == null ? (bool?)null : this[name] == "true";
        internal int Ref(string name, string kind)
        {
            var v = this[name];
            if (v == null) return 0;
            var i = v.IndexOf('/');
            return Res.Value(kind, v.Substring(i + 1));
        }
        /// <summary>
        /// The namespace argument is ignored here, unlike Android's AttributeSet, which matches
        /// both namespace and name.
        /// </summary>
        public string GetAttributeValue(string namespace_, string name) => this[name];
    }

    internal static class Inflater
    {
        static List<Type> viewTypes;

        internal static View Inflate(Context context, int layout, ViewGroup root, bool attach)
        {
            var xml = Res.Xml("layout", layout);
            if (xml.Name.LocalName == "merge")
            {
                if (root == null || !attach) throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                foreach (var c in xml.Elements()) { var v = Build(context, c, root); if (v != null) root.AddView(v); }
                return root;
            }
            var view = Build(context, xml, root);
            if (root != null && attach) { root.AddView(view); return root; }
            return view;
        }

        internal static View Build(Context context, XElement e, ViewGroup parent)
        {
            var name = e.Name.LocalName;
            var attrs = new XmlAttrs(e);
            // A requestFocus element is dropped here, whereas Android gives focus to its parent
            // view.
            if (name == "requestFocus") return null;
            if (name == "include")
            {
                var layout = attrs.Ref("layout", "layout");
                var inner = Res.Xml("layout", layout);
                var v = Build(context, inner, parent);
                // Only id and visibility are taken from the include element; Android also applies
                // its layout_ attributes to the included root.
                if (attrs["id"] != null) v.Id = attrs.Ref("id", "id");
                if (attrs["visibility"] != null) v.Visibility = ParseVisibility(attrs["visibility"]);
                return v;
            }
            var type = ViewType(name) ?? throw new InflateException($"Binary XML file: Error inflating class {name}");
            View view;
            try
            {
                var ctor = type.GetConstructor(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(Context), typeof(Android.Util.IAttributeSet) }, null);
                if (ctor != null) view = (View)ctor.Invoke(new object[] { context, attrs });
                else
                {
                    // A view type without a (Context, IAttributeSet) constructor is still built
                    // here, from its Context constructor plus Apply, whereas Android's inflater
                    // fails with InflateException.
                    view = (View)Activator.CreateInstance(type, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { context }, null);
                    view.Apply(attrs);
                }
            }
            catch (TargetInvocationException ex) { throw new InflateException($"Binary XML file: Error inflating class {name}: {ex.InnerException?.GetType().Name}: {ex.InnerException?.Message}"); }
            catch (MissingMethodException) { throw new InflateException($"Binary XML file: Error inflating class {name}: no (Context, IAttributeSet) constructor"); }
            if (view is ViewGroup g)
                foreach (var c in e.Elements()) { var child = Build(context, c, g); if (child != null) g.AddChild(child); }
            view.FinishInflate(attrs);
            return view;
        }

        internal static ViewStates ParseVisibility(string v) => v == "gone" ? ViewStates.Gone : v == "invisible" ? ViewStates.Invisible : ViewStates.Visible;

        static Type ViewType(string name)
        {
            if (viewTypes == null)
                viewTypes = typeof(View).Assembly.GetExportedTypes().Concat(AppHost.App?.GetTypes() ?? System.Array.Empty<Type>())
                    .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition).ToList();
            if (name.Contains('.'))
            {
                var full = viewTypes.FirstOrDefault(t => t.FullName == name) ?? viewTypes.FirstOrDefault(t => string.Equals(t.FullName, name, StringComparison.OrdinalIgnoreCase));
                if (full != null) return full;
            }
            var last = name.Substring(name.LastIndexOf('.') + 1);
            foreach (var ns in new[] { "Android.Widget", "Android.Views", "Android.Webkit" })
            {
                // Names are matched case-insensitively, and unqualified names are tried in
                // Android.Widget, Android.Views and Android.Webkit before any view type in the
                // stub's assembly, whereas Android's inflater matches class names exactly.
                var t = viewTypes.FirstOrDefault(x => x.Namespace == ns && string.Equals(x.Name, last, StringComparison.OrdinalIgnoreCase));
                if (t != null) return t;
            }
            return viewTypes.FirstOrDefault(x => x.Assembly == typeof(View).Assembly && string.Equals(x.Name, last, StringComparison.OrdinalIgnoreCase));
        }
    }
}
