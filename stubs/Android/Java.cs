// Stand-in for Xamarin.Android's Java.Lang, Java.IO and Android.Runtime basics (Java objects are plain .NET objects here).
using System;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable { IntPtr Handle { get; } }
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
    [AttributeUsage(AttributeTargets.All)] public sealed class PreserveAttribute : Attribute { public bool AllMembers; public bool Conditional; }
    public static class ResourceIdManager { public static void UpdateIdValues() { } }
}

namespace Java.Lang
{
    public interface ICharSequence : Android.Runtime.IJavaObject { string ToString(); }

    public class Object : Android.Runtime.IJavaObject
    {
        internal object Boxed;
        public Object() { }
        /// <summary>
        /// Both arguments are ignored in this stub, whereas Xamarin.Android binds the new object to
        /// the given JNI handle.
        /// </summary>
        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        /// <summary>
        /// Always IntPtr.Zero in this stub; in Xamarin.Android it is the JNI handle of the Java
        /// peer.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;
        public void Dispose() => Dispose(true);
        protected virtual void Dispose(bool disposing) { }
        public override string ToString() => Boxed != null ? Boxed.ToString() : base.ToString();
        internal static Object Wrap(object value) => value == null ? null : value as Object ?? new Object { Boxed = value };
        public static implicit operator Object(int value) => Wrap(value);
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static explicit operator int(Object value) => value?.Boxed != null ? Convert.ToInt32(value.Boxed) : throw new InvalidCastException("the Java object holds no number");
        public static explicit operator string(Object value) => value?.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;
        public String(string value) { this.value = value ?? ""; }
        public override string ToString() => value;
    }

    public class Exception : System.Exception { public Exception(string message) : base(message) { } }
    public class RuntimeException : Exception { public RuntimeException(string message) : base(message) { } }
    public class IllegalStateException : RuntimeException { public IllegalStateException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string message) : base(message) { } }
    public class NullPointerException : RuntimeException { public NullPointerException(string message) : base(message) { } }
}

namespace Java.IO
{
    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public override string ToString() => Path;
    }
}
