/*
 * Login screen that copies the typed username and password into LoginViewModel only when the login
 * button is tapped, then runs LoginCommand. The four text links each run their own command with no
 * argument. OnResume writes the view model's values back into the fields, so whatever the view
 * model holds reappears each time the screen comes to the front.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Login
{
    /// <summary>
    /// Portrait only; listing ScreenSize and Orientation lets the activity take these changes
    /// without being recreated.
    /// </summary>
    [Activity(Label = "PrineZa", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class LoginActivity : RBLoadingNavigationActivity<LoginViewModel>
    {
        public LoginActivity() : base(Resource.Layout.Login) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            FindViewById<Button>(Resource.Id.btn_login).Click += (a, b) =>
            {
                // The fields are read only at tap time because there is no two-way binding, so the
                // view model is not updated while the user types.
                ViewModel.Username = FindViewById<EditText>(Resource.Id.input_username).Text;
                ViewModel.Password = FindViewById<EditText>(Resource.Id.input_password).Text;
                ViewModel.LoginCommand.Execute(null);
            };
            FindViewById<TextView>(Resource.Id.forgot_password).Click += (a, b) => ViewModel.ForgotPasswordCommand.Execute(null);
            FindViewById<TextView>(Resource.Id.forgot_username).Click += (a, b) => ViewModel.ForgotUsernameCommand.Execute(null);
            FindViewById<TextView>(Resource.Id.privacy_policy).Click += (a, b) => ViewModel.PrivacyPolicyCommand.Execute(null);
            FindViewById<TextView>(Resource.Id.terms_and_conditions).Click += (a, b) => ViewModel.TermsAndConditionsCommand.Execute(null);
        }

        protected override void OnResume()
        {
            base.OnResume();
            // OnResume runs after OnCreate and again on every return to the foreground, replacing
            // any text in the fields.
            FindViewById<EditText>(Resource.Id.input_username).Text = ViewModel.Username;
            FindViewById<EditText>(Resource.Id.input_password).Text = ViewModel.Password;
        }
    }
}
