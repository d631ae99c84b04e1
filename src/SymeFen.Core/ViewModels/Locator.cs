/*
 * Fetches an instance of any type T from MvvmLight's default SimpleIoc container.
 */
using GalaSoft.MvvmLight.Ioc;

namespace SymeFen.App
{
    public static class Locator
    {
        public static T GetViewModel<T>()
        {
            return SimpleIoc.Default.GetInstance<T>();
        }
    }
}
