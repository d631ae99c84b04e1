/*
 * Change-password screen for an expired password. It names the user in the prompt, pre-fills the
 * old password from PasswordExpiredViewModel, and on tap copies all three fields into the view
 * model before running ChangePasswordCommandTappedCommand. Checking that the new and confirm
 * values match is left to the view model.
 */
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using PrineZa.Core.ViewModels;
using PrineZa.Droid.Platform.Views;

namespace PrineZa.Droid.Views.Login
{
    [Activity(Label = "Password Expired", ScreenOrientation = ScreenOrientation.Portrait, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation)]
    public class PasswordExpiredActivity : RBLoadingNavigationActivity<PasswordExpiredViewModel>
    {
        public PasswordExpiredActivity() : base(Resource.Layout.ChangePassword) { }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            FindViewById<TextView>(Resource.Id.change_password_text).Text = string.Format("The password of {0} has expired. Please choose a new one.", ViewModel.Username);
            // Filled once at creation; the user may edit it, and the edited text is what gets
            // sent.
            FindViewById<EditText>(Resource.Id.input_old_password).Text = ViewModel.OldPassword;
            FindViewById<Button>(Resource.Id.btn_change_password).Click += (a, b) =>
            {
                // All three fields are read at tap time, so each holds exactly what was on screen
                // when the command runs.
                ViewModel.OldPassword = FindViewById<EditText>(Resource.Id.input_old_password).Text;
                ViewModel.NewPassword = FindViewById<EditText>(Resource.Id.input_new_password).Text;
                ViewModel.ConfirmPassword = FindViewById<EditText>(Resource.Id.input_confirm_password).Text;
                ViewModel.ChangePasswordCommandTappedCommand.Execute(null);
            };
        }
    }
}
