/*
 * Drives the app through its sign-in jobs as a user would: signing in, changing an expired
 * password, accepting policies, recovering a password or user name, opening the policy pages,
 * changing the password from the drawer and logging out. Each test passes text commands to Run or
 * SignIn, inherited from DeviceTest, and checks the screen text they return. Steps within a test
 * build on each other, so later calls often start with "button OK" to close the dialog the step
 * before raised.
 */
using Xunit;

namespace PrineZa.Tests
{
    public class SignInJobsTests : DeviceTest
    {
        [Fact]
        public void ASeededUserSignsInAfterAnEmptyFieldAndAWrongPasswordAreRefused()
        {
            Assert.Contains("Please enter your user name and password.", Run("type input_username anna.berg", "tap btn_login"));
            // Only the password is typed here; the user name typed in the step before is still in
            // its field.
            Assert.Contains("The user name or password is incorrect.", Run("button OK", "type input_password Welcome2!", "tap btn_login"));
            Assert.Contains("== MainActivity", Run("button OK", "type input_password Welcome1!", "tap btn_login"));
        }

        [Fact]
        public void AnExpiredPasswordIsChangedAndTheUserSignedInWithIt()
        {
            Assert.Contains("== PasswordExpiredActivity", SignIn("ben.cole", "OldPass1!"));
            Assert.Contains("You have not entered a new password.", Run("tap btn_change_password"));
            Assert.Contains("must match", Run("button OK", "type input_new_password NewPass2!", "type input_confirm_password NewPass3!", "tap btn_change_password"));
            // Only the confirmation is retyped; NewPass2! stays in the new password field from the
            // mismatch step, so the two now agree.
            Assert.Contains("Your password has been changed.", Run("button OK", "type input_confirm_password NewPass2!", "tap btn_change_password"));
            // Closing the success dialog leads straight to the main screen, signed in with the new
            // password.
            Assert.Contains("== MainActivity", Run("button OK"));
        }

        [Fact]
        public void PoliciesAreAcceptedBeforeTheMainScreenAndNotAskedAgain()
        {
            var policies = SignIn("carla.diaz");
            // Each row reads as index, policy name and its state; Done is refused while any policy
            // is still to accept.
            Assert.Contains("[0] Privacy Policy | To accept", policies);
            Assert.Contains("Please read and accept every policy", Run("menu user_acceptance_done"));
            Assert.Contains("<h1>Privacy Policy</h1>", Run("button OK", "row user_acceptance_list 0"));
            Assert.Contains("[0] Privacy Policy | Accepted", Run("tap user_acceptance_accept"));
            Assert.Contains("== MainActivity", Run("row user_acceptance_list 1", "tap user_acceptance_accept", "menu user_acceptance_done"));

            Run("drawer", "tap nav_users_profile_menu_logout_btn");
            // Signing in again after logout skips the policy list, since both policies were
            // accepted.
            Assert.Contains("== MainActivity", SignIn("carla.diaz"));
        }

        [Fact]
        public void ForgotPasswordAndForgotUsernameReachTheBackend()
        {
            Assert.Contains("Please enter your user name and your e-mail address.", Run("tap forgot_password", "tap buttonForgotPassword"));
            // The user name and the e-mail address belong to different seeded users, so the pair
            // is refused.
            Assert.Contains("No user matches that user name and e-mail address.", Run("button OK",
                "type editTextUserSLEXUserName anna.berg", "type editTextUserEmailAddress ben.cole@example.com", "tap buttonForgotPassword"));
            Assert.Contains("We have sent you an e-mail", Run("button OK", "tap forgot_password",
                "type editTextUserSLEXUserName anna.berg", "type editTextUserEmailAddress anna.berg@example.com", "tap buttonForgotPassword"));
            Assert.Contains("We have sent your user name", Run("button OK", "tap forgot_username",
                "type editTextUserFUEmailAddress carla.diaz@example.com", "tap buttonForgotUsername"));
        }

        [Fact]
        public void ThePrivacyPolicyAndTheTermsShowTheirPages()
        {
            Assert.Contains("url http://www.moving-partner.example/privacy-policy/", Run("tap privacy_policy"));
            Assert.Contains("<h1>Terms and Conditions</h1>", Run("back", "tap terms_and_conditions"));
        }

        [Fact]
        public void ThePasswordIsChangedFromTheDrawerAndSignsInNextTime()
        {
            SignIn();
            // The default sign-in is anna.berg, whose password is Welcome1!; fields typed here
            // keep their values through the dialogs below, so later steps retype only what they
            // change.
            Run("drawer", "tap nav_users_profile_menu_change_password_btn", "type editTextUserOldPassword Welcome1!", "type editTextUserNewPassword Moving2027");
            Assert.Contains("must match", Run("type editTextUserConfirmPassword Moving2028", "tap buttonChangePassword"));
            Assert.Contains("Incorrect password.", Run("button OK", "type editTextUserOldPassword Welcome9!", "type editTextUserConfirmPassword Moving2027", "tap buttonChangePassword"));
            // The new password moving matches its confirmation but is still refused by the
            // password policy.
            Assert.Contains("does not meet all requirements of the password policy", Run("button OK", "type editTextUserOldPassword Welcome1!",
                "type editTextUserNewPassword moving", "type editTextUserConfirmPassword moving", "tap buttonChangePassword"));
            Assert.Contains("Your password has been changed.", Run("button OK", "type editTextUserNewPassword Moving2027", "type editTextUserConfirmPassword Moving2027", "tap buttonChangePassword"));

            Run("button OK", "drawer", "tap nav_users_profile_menu_logout_btn");
            Assert.Contains("== MainActivity", SignIn("anna.berg", "Moving2027"));
        }

        [Fact]
        public void LogOutReturnsToTheLoginWithTheStackCleared()
        {
            SignIn();
            Assert.Contains("== LoginActivity", Run("drawer", "tap nav_users_profile_menu_logout_btn"));
            // With the stack cleared, going back from the login screen closes the app instead of
            // returning to the main screen.
            Assert.Contains("the app is closed", Run("back"));
        }
    }
}
