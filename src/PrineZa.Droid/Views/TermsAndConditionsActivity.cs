/*
 * Shows the terms and conditions page at the view model's URL, and when the activity finishes it
 * runs the view model's navigate-back command before the normal finish.
 */
using Android.App;
using Android.Content.PM;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Views.Login;

namespace PrineZa.Droid.Views
{
    [Activity(Label = "Terms and Conditions", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class TermsAndConditionsActivity : WebPageActivity<TermsAndConditionsViewModel>
    {
        protected override string Url => ViewModel.Url;

        public override void Finish()
        {
            ViewModel.NavigateBackAfterDismiss.Execute(null);
            base.Finish();
        }
    }
}
