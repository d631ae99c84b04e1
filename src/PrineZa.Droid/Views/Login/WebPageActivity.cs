/*
 * Base for screens that show one web page. OnCreate sets the action bar title from the view
 * model's Title and loads the URL each subclass supplies through Url.
 */
using Android.OS;
using Android.Webkit;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Login
{
    /// <summary>
    /// A page that shows a web page
    /// </summary>
    public abstract class WebPageActivity<T> : RBNavigationActivity<T> where T : SymeFen.Core.ViewModels.ViewModelBase
    {
        protected WebPageActivity() : base(Resource.Layout.WebView) { }

        protected abstract string Url { get; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Title = ViewModel.Title;
            // Url is read after base.OnCreate, so subclasses can take it from ViewModel.
            FindViewById<WebView>(Resource.Id.webViewDetail).LoadUrl(Url);
        }
    }
}
