/*
 * Shows the privacy policy page, taking its URL from the view model.
 */
using Android.App;
using Android.Content.PM;
using PrineZa.Core.ViewModels;

namespace PrineZa.Droid.Views.Login
{
    [Activity(Label = "Privacy Policy", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PrivacyPolicyActivity : WebPageActivity<PrivacyPolicyViewModel>
    {
        protected override string Url => ViewModel.Url;

        public override void Finish()
        {
            // Tells the view model before the activity closes, so it can handle the navigation
            // back.
            ViewModel.NavigateBackAfterDismiss.Execute(null);
            base.Finish();
        }
    }
}
