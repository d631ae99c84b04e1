// Stand-in for the phone: boots a fresh copy of the app (its own AssemblyLoadContext, so statics start fresh like a new process) and drives it by text commands.
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Loader;
using System.Threading;

namespace AndroidDevice
{
    public sealed class Device : IDisposable
    {
        static int count;
        static readonly AsyncLocal<TextWriter> consoleTarget = new AsyncLocal<TextWriter>();
        static bool routed;
        readonly Func<string, string> run;
        bool disposed;

        Device(Func<string, string> run, string dataDir) { this.run = run; DataDir = dataDir; }

        // Boots a fresh app: loads it and its dependencies into a new load context, starts the launcher activity, runs until idle.
        public static Device Start()
        {
            var baseDir = AppContext.BaseDirectory;
            lock (consoleTarget)
            {
                if (!routed)
                {
                    Console.SetOut(new RoutingWriter(Console.Out));
                    Console.SetError(new RoutingWriter(Console.Error));
                    routed = true;
                }
            }
            var n = Interlocked.Increment(ref count);
            var dataDir = Path.Combine(Path.GetTempPath(), "prineza-device", $"{Environment.ProcessId}-{n}-{Guid.NewGuid():N}".Substring(0, 24));
            // the app's own files (Environment.SpecialFolder.Personal, empty here, so relative paths) live in the device's folder
            Directory.CreateDirectory(dataDir);
            Directory.SetCurrentDirectory(dataDir);
            var context = new DeviceLoadContext(baseDir, "device-" + n);
            var self = context.LoadFromAssemblyPath(Path.Combine(baseDir, Path.GetFileName(typeof(Device).Assembly.Location)));
            var boot = self.GetType("AndroidDevice.Engine").GetMethod("Boot", BindingFlags.Public | BindingFlags.Static);
            var run = (Func<string, string>)boot.Invoke(null, new object[] { dataDir, consoleTarget });
            var device = new Device(run, dataDir);
            device.Screen = run(Engine.BootCommand);
            return device;
        }

        public string Run(string command)
        {
            if (disposed) throw new ObjectDisposedException(nameof(Device));
            return Screen = run(command ?? "");
        }

        public string Screen { get; private set; }
        public string DataDir { get; }
        public string LogFile => Path.Combine(DataDir, "logcat.txt");

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            run(Engine.ShutdownCommand);
        }

        // The app's Console output goes to its device's logcat (the UI thread and the work it starts carry the target); everything else passes through.
        sealed class RoutingWriter : TextWriter
        {
            readonly TextWriter inner;
            public RoutingWriter(TextWriter inner) { this.inner = inner; }
            TextWriter Out => consoleTarget.Value ?? inner;
            public override System.Text.Encoding Encoding => inner.Encoding;
            public override void Write(char value) => Out.Write(value);
            public override void Write(string value) => Out.Write(value);
            public override void Write(char[] buffer, int index, int count) => Out.Write(buffer, index, count);
            public override void WriteLine(string value) => Out.WriteLine(value);
            public override void WriteLine() => Out.WriteLine();
            public override void Flush() => Out.Flush();
        }

        sealed class DeviceLoadContext : AssemblyLoadContext
        {
            readonly string baseDir;
            public DeviceLoadContext(string baseDir, string name) : base(name) { this.baseDir = baseDir; }
            protected override Assembly Load(AssemblyName name)
            {
                var path = Path.Combine(baseDir, name.Name + ".dll");
                return File.Exists(path) ? LoadFromAssemblyPath(path) : null;
            }
        }
    }
}
