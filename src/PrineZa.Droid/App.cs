/*
 * Registers the Android application object and lets platform code fetch view models statically by
 * forwarding to SymeFen.App.Locator.
 */
using System;
using Android.App;
using Android.Runtime;

namespace PrineZa.Droid
{
    [Application(Label = "PrineZa")]
    public class App : Application
    {
        /// <summary>
        /// Xamarin.Android needs this handle constructor to wrap the native application object.
        /// </summary>
        public App(IntPtr handle, JniHandleOwnership transfer)
            : base(handle, transfer)
        {
        }

        public static class Locator
        {
            public static T GetViewModel<T>()
            {
                return SymeFen.App.Locator.GetViewModel<T>();
            }
        }
    }
}
