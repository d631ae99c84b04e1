/*
 * Shows a single policy: its title goes in the action bar and the HTML from GetPolicyAsHtml in a
 * WebView. The accept and decline buttons run AcceptClickedCommand and CancelClickedCommand.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Webkit;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Login
{
    [Activity(Label = "Policy", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class UserAcceptanceDetailsActivity : RBLoadingNavigationActivity<UserAcceptancePolicyDetailsViewModel>
    {
        public UserAcceptanceDetailsActivity() : base(Resource.Layout.UserAcceptanceDetailsLayout) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SupportActionBar.Title = ViewModel.Item.PolicyTitle;
            // A null base URL with text/html and UTF-8 renders the HTML string directly; the
            // history URL is null as well.
            FindViewById<WebView>(Resource.Id.user_acceptance_details_text).LoadDataWithBaseURL(null, ViewModel.GetPolicyAsHtml(), "text/html", "UTF-8", null);
            FindViewById<Button>(Resource.Id.user_acceptance_accept).Click += (a, b) => ViewModel.AcceptClickedCommand.Execute(null);
            FindViewById<Button>(Resource.Id.user_acceptance_decline).Click += (a, b) => ViewModel.CancelClickedCommand.Execute(null);
        }
    }
}
